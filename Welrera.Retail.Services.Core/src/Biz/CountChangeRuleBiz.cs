/*
 * Keeps a local copy of one company's count-change rule in sync with the central API.
 * QueryNeedSyncData asks for rule data changed since the stored last sync time. SaveData maps the
 * response onto a CountChangeRuleEntity stamped with this company's ID. Save then either inserts
 * it or overwrites the row that GetExistsEntity finds for the company in BF_CountChangeRule.
 */
using System;
using System.Linq;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System.Data;

namespace Welrera.Retail.Services.Core.Biz
{
    public class CountChangeRuleBiz : CommonEntitySyncBiz<RetailRuleResponse>
    {
        public CountChangeRuleBiz
( string companyId, string userToken) : base(companyId, userToken)
        {

        }

        public override SyncType GetSyncType
        {
            get { return SyncType.CountChangeRule; }
        }
        public override WelreraResult<RetailRuleResponse> QueryNeedSyncData(Services.Core.Entity.SyncCurrentStatusEntity syncStatusEntity)
        {
            var request = new RetailRuleRequest {
             LastSyncTime=TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime) 
            };
            return ClientExcute(request, userToken);
        }


        public void Save(CountChangeRuleEntity changeRule)
        {
            // Each save opens its own connection, which is disposed when the using block ends.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var existsEntity = GetExistsEntity(conn);
                // With no row for the company, the rule gets a fresh Cuid as its key and is
                // inserted.
                if (existsEntity == null)
                {
                    changeRule.ID = Cuid.NewCuid();
                    conn.Insert(changeRule);
                }
                else if (existsEntity != null && changeRule.ModifiedTime >= existsEntity.ModifiedTime)
                {
                    changeRule.ID = existsEntity.ID;
                    conn.Update(changeRule);
                }
            }
        }

        public override bool SaveData(RetailRuleResponse result,bool isFullSync)
        {
            // A null response writes nothing and reports false.
            if (result == null) return false; 
            
            var changeRule = new CountChangeRuleEntity();
            changeRule.HoldNum = result.HoldNum;
            changeRule.CompanyID = companyId;
            changeRule.RuleType = result.RuleType;
            // A missing time becomes DateTime.MinValue. Such a rule can still be inserted, but it
            // only overwrites a row whose own time is also MinValue.
            changeRule.ModifiedTime =result.ModifiedTime==null?DateTime.MinValue:result.ModifiedTime.Value;

            Save(changeRule);
            return true;
        }

        private PointRuleEntity GetExistsEntity(IDbConnection conn)
        {
            // Only Id and ModifiedTime are selected, which is all Save needs for the time check
            // and for reusing the ID.
            var sql = "select Id,ModifiedTime from BF_CountChangeRule where companyid=@companyid";
            var res = conn.QueryFirstOrDefault<PointRuleEntity>(sql, new { companyid = companyId });
            return res;
        }
    }
}
