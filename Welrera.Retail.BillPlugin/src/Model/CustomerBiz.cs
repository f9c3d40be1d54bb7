/*
 * Looks up member (customer) records for the signed-in user's company. Most queries go through
 * CustomerDB, and one card-number query runs directly through Dapper. The company ID is read once
 * in the constructor and reused by every call, so an instance keeps serving the company that was
 * current when it was created. GetEntityById also copies the point rules that CustomerDB loaded
 * into vipPointRules, so that field only holds data after that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Entity;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Common.Business;
using CentralApiSdk;
using CentralApiSdk.Response;
using Dapper;

namespace Welrera.Retail.BillPlugin.Model
{
    /// <summary>
    /// 会员信息
    /// </summary>
    public class CustomerBiz
    {
        private String companyId;

        //会员积分规则
        public WelreraResult<GetMemberPointsPulesResponse> vipPointRules = new WelreraResult<GetMemberPointsPulesResponse>();
      
        public CustomerBiz()
        {
            companyId = CurrentAuthHelper.CurrentUser.CompanyID;
        }

        public List<CustomerEntity> GetEntities(string key,Welrera.Retail.Entity.Enum.VipSeachTypeEnum searchType)
        {
            // Null or blank keys become an empty string and other keys are trimmed, e.g. "  1380 "
            // becomes "1380", before the query runs.
            if (String.IsNullOrWhiteSpace(key))
                key = "";
            else
                key = key.Trim();

            CustomerDB customerDB = new CustomerDB();
            return customerDB.GetEntities(companyId, key, searchType);
        }

        /// <summary>
        /// 根据本地会员ID获取对应门店名称
        /// </summary>
        /// <param name="localId"></param>
        /// <returns></returns>
        public string GetVipStoreNames(string localId)
        {
            return new CustomerDB().GetVipmemberStoreNames(companyId, localId);
        }

        /// <summary>
        /// 根据本地会员id 获取会员对应门店ID列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetVipStoreIds(string localId)
        {
            return new CustomerDB().GetVipmemberStoreIDs(companyId, localId);
        }

        /// <summary>
        /// 根据会员卡号或手机号取会员信息 wpf销售界面使用，通过手机号查询会员信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<CustomerEntity> GetEntityByPhone(string key)
        {
            if (String.IsNullOrWhiteSpace(key))
                key = "";
            else
                key = key.Trim();

            CustomerDB customerDB = new CustomerDB();
            // The trimmed key is passed to CustomerDB.GetEntityByCardNum after the same
            // normalization GetEntities applies.
            return customerDB.GetEntityByCardNum(companyId, key);
        }

        /// <summary>
        /// 根据会员ID取会员信息
        /// </summary>
        /// <param name="memeberId"></param>
        /// <returns></returns>
        public CustomerEntity GetEntityById(string memeberId, bool allowOffLine = true, string usercardid=null)
        {
            var db = new CustomerDB();
            CustomerEntity memberModel =  db.GetEntityById(memeberId, allowOffLine, usercardid);
            // Copied from the same CustomerDB instance that ran the lookup, replacing whatever an
            // earlier call left here.
            vipPointRules = db.vipPointRules;

            return memberModel;
        }

        /// <summary>
        /// 通过会员编号获取会员对象
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public CustomerEntity GetLocalVipByNumber(string number)
        {
            try
            {
                // The left join keeps customers whose CardTypeID has no BF_CardType row. The
                // company filter and limit 1 allow at most one row, and QueryFirstOrDefault yields
                // null when none matches.
                string sql = @"select CanDeposit,CanIntegral,BF_Customer.* from BF_Customer Left Join BF_CardType on BF_Customer.CardTypeID=BF_CardType.CardTypeID where BF_Customer.companyId=@companyid and BF_Customer.CardNumber=@number limit 1";
                using (var conn = Welrera.Retail.Common.Utils.DbCreator.GetOpenConn())
                {
                    return conn.QueryFirstOrDefault<CustomerEntity>(sql, new { companyid = companyId, number = number });
                }
            }
            catch (Exception ex)
            {
                Common.Loger.WriteErrorLog(ex.Message, ex);
                // A bare throw keeps the original exception and stack trace for callers after the
                // message is logged.
                throw;
            }
        }
    }
}
