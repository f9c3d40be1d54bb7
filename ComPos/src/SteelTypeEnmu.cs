namespace ComPos
{
    /// <summary>
    /// 电子称的类型
    /// </summary>
    public enum SteelTypeEnmu
    {
        /// <summary>
        /// 东江
        /// </summary>
        DJ = 1,

        /// <summary>
        /// 东江
        /// </summary>
        DJLow = 100
    }
}
