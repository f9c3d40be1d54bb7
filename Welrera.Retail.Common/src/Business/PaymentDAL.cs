/*
 * Lists and looks up the payment types of one company that the logged-in cashier may use; the
 * company is fixed at construction. The two payment-type queries exclude IDs listed in
 * BF_baseinfo_forbid for CurrentAuthHelper.CurrentUser.UserID, so a user must be logged in before
 * they run. Errors are logged and rethrown to the caller.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Common.Business
{
    public class PaymentDAL
    {
        /// <summary>
        /// Set once by the constructor and used as the company filter in every query; null is not
        /// checked.
        /// </summary>
        private string companyId;

        public PaymentDAL(string cid)
        {
            companyId = cid;
        }

        /// <summary>
        /// 带返回参数
        /// </summary>
        /// <returns></returns>
        public IList<PaymentShowEntity> GetPayments(string filter)
        {

            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Besides the forbid list, the query keeps only types with currency '0' that
                    // are undeleted, not stopped and shown. It also leaves out one fixed full-name
                    // literal and orders the rows by rowindex.
                    string sql = @"SELECT p.*,p.FullName as PaymentName from BF_PaymentType as p
	                           WHERE p.companyId=@companyid  And p.currencyid == '0' and p.Deleted=0 and p.IsStop=0 and p.IsShow=1 and (p.fullname like @filterstr or p.name like @filterstr or p.usercode like @filterstr) and p.fullname<>'会员储值' 
                    and id not in (select  xtypeid from BF_baseinfo_forbid where companyid = @companyid and etypeid = @etypeid)
                    order by p.rowindex";
                    // The converted filter serves as a single LIKE pattern matched against full
                    // name, short name and user code together.
                    filter = StringUtils.GetLikeStr(filter);
                    var data = conn.Query<PaymentShowEntity>(sql, new
                    {
                        companyid = companyId,
                        filterstr = filter,
                        etypeid = CurrentAuthHelper.CurrentUser.UserID
                    });
                    return data.ToList();
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw ex;
            }
        }

        /// <summary>
        /// 余额查询
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public PaymentShowEntity GetPaymentByName(string filter)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Matches the name exactly. Unlike GetPayments, it does not require IsStop=0
                    // or IsShow=1, so a stopped or hidden type can still be returned; null when
                    // nothing matches.
                    string sql = @"SELECT p.*,p.FullName as PaymentName from BF_PaymentType as p
	                           WHERE p.companyId=@companyid  And currencyid == '0' and Deleted=0 and (p.fullname =@filterstr or p.name=@filterstr) 
                            and id not in (select  xtypeid from BF_baseinfo_forbid where companyid = @companyid and etypeid = @etypeid)";
                    var data = conn.QueryFirstOrDefault<PaymentShowEntity>(sql, new
                    {
                        companyid = companyId,
                        filterstr = filter,
                        etypeid = CurrentAuthHelper.CurrentUser.UserID
                    });
                    return data;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw ex;
            }
        }

        /// <summary>
        /// 根据公司ID获取当前支付方式的二维码
        /// </summary>
        /// <returns></returns>
        public IList<AtypeF2fPayEntity> GetF2FPayEntities()
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Returns every face-to-face payment row of the company, with no per-user
                    // forbid filter.
                    string sql = @"SELECT * from BF_AtypeF2fPay WHERE companyId=@companyid ";
                    var data = conn.Query<AtypeF2fPayEntity>(sql, new
                    {
                        companyid = companyId
                    });
                    return data.ToList();
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw ex;
            }
        }
    }
}
