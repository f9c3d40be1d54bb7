namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Store or warehouse record. Opening and closing times are kept as strings, not as DateTime
    /// values.
    /// </summary>
    public class Store : WelreraObject
    {
        /// <summary>
        /// Store id; other types such as bills and orders refer to it through their store id
        /// fields.
        /// </summary>
        public ulong id { set; get; }

        /// <summary>
        /// 店仓编码
        /// </summary>
        public string storeCode { set; get; }

        /// <summary>
        /// 门店仓库名称
        /// </summary>
        public string storeName { set; get; }

        /// <summary>
        /// 门店仓库类型
        /// </summary>
        public string storeType { set; get; }

        /// <summary>
        /// 开始营业时间
        /// </summary>
        public string startTime { set; get; }

        /// <summary>
        /// 结束营业时间
        /// </summary>
        public string endTime { set; get; }

        /// <summary>
        /// 店仓负责人
        /// </summary>
        public ulong managerId { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string storeDescr { set; get; }

        /// <summary>
        /// 店仓状态
        /// </summary>
        public string storeStatus { set; get; }

        /// <summary>
        /// 保管员姓名
        /// </summary>
        public string keeperName { set; get; }

        /// <summary>
        /// 店仓经营范围
        /// </summary>
        public string region { set; get; }

        /// <summary>
        /// 省
        /// </summary>
        public string province { set; get; }

        /// <summary>
        /// 市
        /// </summary>
        public string city { set; get; }

        /// <summary>
        /// 区
        /// </summary>
        public string area { set; get; }

        /// <summary>
        /// 镇
        /// </summary>
        public string town { set; get; }

        /// <summary>
        /// 详细地址
        /// </summary>
        public string detailAddress { set; get; }

        /// <summary>
        /// 国编
        /// </summary>
        public string countryCode { set; get; }

        /// <summary>
        /// 电话
        /// </summary>
        public string tel { set; get; }

        /// <summary>
        /// 手机
        /// </summary>
        public string mobile { set; get; }

        /// <summary>
        /// 传真
        /// </summary>
        public string fax { set; get; }

        /// <summary>
        /// 邮编
        /// </summary>
        public string zipCode { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { set; get; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool deleted { set; get; }
    }
}
