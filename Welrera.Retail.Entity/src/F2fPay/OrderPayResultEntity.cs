namespace Welrera.Retail.Entity.F2fPay
{
    /// <summary>
    /// 请求付款的返回Result实体
    /// </summary>
    public class OrderPayResultEntity
    {
        /// <summary>
        /// 请求类型
        /// <para>Cancel:取消</para>
        /// <para>Payment：付款</para>
        /// <para>Refund:退款</para>
        /// <para>Query：查询</para>
        /// </summary>
        public string ApiType{ get; set; }
        /// <summary>
        /// 请求是否失败
        /// </summary>
        public bool IsError { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 返回编码 报错的原因查询方法
        /// 请求参考URL:https://doc.open.alipay.com/docs/doc.htm?docType=1&articleId=104731&docId=102326
        /// </summary>
        public string ErrorCode { get; set; }
        /// <summary>
        /// 请求生成的路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 交易单号
        /// </summary>
        public string TransOrderId { get; set; }
    }
}
