/*
 * Fetches one page of a chosen kind of base information. XType picks the kind, and PageNo and
 * PageSize pick the slice.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getforbidinfo
    /// remark:获取信息-价格
    /// </summary>
    public class GetForbidInfoRequest : BaseWelreraRequest<GetForbidInfoResponse>
    {
        /// <summary>
        /// 信息类型 0.全部 1.供应商 2.门店 3.价格类型 4.标签、批次 5.商品 6.会员卡类型 7.科目
        /// </summary>
        public int XType { get; set; }

        /// <summary>
        /// 分页数
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// XType is not checked against its 0 to 7 range, so any integer is sent.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // With XType 0 all kinds are requested; with 6, only card types, going by the
            // property's listed values.
            parameters.Add("xtype", XType);
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getforbidinfo";
        }

    }
}
