namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Buyer and receiver details of an online-shop order.
    /// </summary>
    public class EShopBuyerEntity : WelreraObject
    {
        /// <summary>
        /// 租户Id
        /// </summary>
        public ulong Profileid { get; set; }

        /// <summary>
        /// 支付账号
        /// </summary>
        public string CustomerPayAccount { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string CustomerEmail { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string CustomerShopAccount { get; set; }

        /// <summary>
        /// 收货人
        /// </summary>
        public string CustomerReceiver { get; set; }

        /// <summary>
        /// 省
        /// </summary>
        public string CustomerReceiverProvince { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string CustomerReceiverCity { get; set; }

        /// <summary>
        /// 区
        /// </summary>
        public string CustomerReceiverDistrict { get; set; }

        /// <summary>
        /// 收货人地址
        /// </summary>
        public string CustomerReceiverAddress { get; set; }

        /// <summary>
        /// 收货人电话
        /// </summary>
        public string CustomerReceiverPhone { get; set; }

        /// <summary>
        /// 收货人移动电话
        /// </summary>
        public string CustomerReceiverMobile { get; set; }

        /// <summary>
        /// 收货人身份证号
        /// </summary>
        public string IdCard { get; set; }


        /// <summary>
        /// 收货人详细地址
        /// </summary>
        public string CustomerAllAddress { get; set; }

        /// <summary>
        /// 收货人邮编
        /// </summary>
        public string CustomerReceiverZipcode { get; set; }
    }
}
