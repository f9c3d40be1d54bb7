/*
 * Handles member stored-value recharge. The caller sets request, then QueryNeedSyncData sends it
 * and keeps the reply in respone, marking the result as an error when the reply is missing or not
 * fully successful. SaveData only keeps the reply and writes nothing locally. The class also
 * writes recharge payment rows to the local database and reads them back for a work id, along with
 * each row's payment type name. HandleF2fPay rewrites that name for payment types mapped to
 * face-to-face pay.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk.Domain;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 会员储值.
    /// </summary>
    public class CustomerRechargeBiz : CommonEntitySyncBiz<VipMemberRechargeResponse>
    {
        public CustomerRechargeBiz(string companyId, string userToken)
            : base(companyId, userToken)
        {
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.CustomerRecharge; }
        }

        public VipMemberRechargeResponse respone { get; set; }


        public VipMemberRechargeRequest request { get; set; }
        public override CentralApiSdk.WelreraResult<VipMemberRechargeResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            // Without a request set by the caller there is nothing to send, so null is returned.
            if (this.request == null)
            {
                return null;
            }

            var response = ClientExcute(request, this.userToken);
            // A null result becomes a synthetic error with code 404, so the caller always receives
            // an object.
            if (response == null)
            {
                response = new CentralApiSdk.WelreraResult<VipMemberRechargeResponse>();
                response.IsError = true;
                response.ErrorMessage = "未请求到数据,返回数据为空.";
                response.ErrorCode = 404;
            }

            this.respone = response.Response;
            var user = response.Response;
            // Any ResultType other than AllSuccessed turns the result into an error carrying the
            // body's own error_msg and error_code; a synthesized 404 result has no body, so
            // respone is left null.
            if (user != null && respone.ResultType != CentralApiSdk.Domain.SyncResultType.AllSuccessed)
            {
                response.IsError = true;
                response.ErrorMessage = user.error_msg;
                response.ErrorCode = user.error_code;
            }

            return response;
        }

        /// <summary>
        /// 保存远程数据至本地数据
        /// </summary>
        /// <param name="result">响应数据</param>
        /// <param name="isFullSync">是否全量更新</param>
        public override bool SaveData(VipMemberRechargeResponse result, bool isFullSync)
        {
            // Nothing is written to the database here; the response is only kept in respone for
            // the caller.
            this.respone = result;
            return true;
        }
        /// <summary>
        /// 新增储值充值订单
        /// </summary>
        /// <returns></returns>
        public bool AddRechargeOrder(RechargePaymentEntity rechargePaymentEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // The connection is opened before this check, and a null entity returns false
                // without inserting anything.
                if (rechargePaymentEntity == null)
                    return false;
                // Returns true when Dapper.Contrib's Insert returns a positive value.
                return conn.Insert(rechargePaymentEntity) > 0;
            }
        }

        /// <summary>
        /// 查询当前订单的支付方式
        /// </summary>
        /// <param name="workId"></param>
        /// <returns></returns>
        public List<RechargePaymentEntity> GetRechargePaymentEntitiesList(string workId)
        {
            // PT.CompanyID is tested in the WHERE clause, so a payment row comes back only when a
            // payment type of the same company matches it; rows without one are dropped instead of
            // being returned with a null ATypeName.
            string sql = @"SELECT RP.ID,
                                   RP.CompanyID,
                                   RP.WorkID,
                                   RP.PaymentTypeID,
                                   RP.Total,
                                   RP.AccountCode,
                                   RP.CreatDate,
                                   RP.RechargeType,
                                   RP.RechargeSerialNumber,
                                   PT.FullName as ATypeName
                                   FROM BF_RechargePayment RP left join BF_PaymentType PT on RP.PaymentTypeID=PT.ID where RP.WorkID=@workID and RP.CompanyID=@companyID 
                                   and PT.CompanyID=@companyID;";
            List<RechargePaymentEntity> result = null;
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                result = conn.Query<RechargePaymentEntity>(sql, new { workID = workId, companyID = this.companyId }).ToList();
            }
            return result;
        }
        /// <summary>
        /// 付款方式替换
        /// </summary>
        private void HandleF2fPay(List<RechargePaymentEntity> res)
        {
            // With no payment rows there is nothing to rename, so the mapping table is not read.
            if (res == null || !res.Any())
            {
                return;
            }
            //查询对应关系
            string sql = @"SELECT Id,
                                       AtypeId,
                                       TenantValue,
                                       TenantName,
                                       CompanyID
                                       FROM BF_AtypeF2fPay where CompanyID=@companyID;";
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                List<AtypeF2fPayEntity> apInfoList = conn.Query<AtypeF2fPayEntity>(sql, new { companyID = this.companyId }).ToList();
                if (apInfoList == null || !apInfoList.Any())
                {
                    return;
                }
                foreach (var item in apInfoList)
                {
                    // Find returns only the first payment row with the mapped type id, so any
                    // further rows with the same type keep their joined name.
                    var model = res.Find(m => m.PaymentTypeID == item.AtypeId);
                    // A tenant name of alipay shows 支付宝, and any other tenant name shows 微信支付.
                    if (model != null)
                    {
                        //支付宝还是微信
                        model.ATypeName = item.TenantName == "alipay" ? "支付宝" : "微信支付";
                    }
                }
            }

        }
    }
}
