namespace ComPos.SteelYards
{
    /// <summary>
    /// 电子秤的接口
    /// </summary>
    public interface ISteelYard
    {
        /// <summary>
        /// 设备的配置
        /// </summary>
        ComConfig config { get; set; }

        /// <summary>
        /// 电子称的类型
        /// </summary>
        SteelTypeEnmu SteelType { get; }

        /// <summary>
        /// 获取称重的重量
        /// </summary>
        /// <returns></returns>
        decimal GetSteelWeight();
        /// <summary>
        /// Accumulated weight total; may throw NotSupportedException.
        /// </summary>
        decimal GetSteelTotal();

        /// <summary>
        /// Type-specific value; the parser implementation needs a value that casts to
        /// SteelTypeEnmu.
        /// </summary>
        object param { get; set; }
        bool SetPrice(decimal price);

        /// <summary>
        /// Opens the device using config, which must be set first.
        /// </summary>
        void Init();

        /// <summary>
        /// Closes the device; Init must run again before further use.
        /// </summary>
        void Destory();
    }
}
