/*
 * Fetches point rules changed since the last sync from the central API and stores each one in
 * BF_PointRule together with its per-product-type rows in BF_PointRulePtype. SaveData maps every
 * rule and calls Save, which opens its own connection and transaction for each rule. Save puts
 * that transaction into the currentTransaction field before calling the private helpers, which
 * read the field rather than taking it as a parameter, so they work only when called from inside
 * Save.
 */
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
   public class PointRuleBiz: CommonEntitySyncBiz<GetPointsRuleResponse>
   {
       /// <summary>
       /// Transaction of the Save call in progress, read by GetExistsEntity, DeleteRulePtype and
       /// InserRulePtype.
       /// </summary>
       private IDbTransaction currentTransaction;

       public PointRuleBiz(string companyId,string userToken):base(companyId,userToken)
       {
       }

       public override SyncType GetSyncType
       {
           get { return SyncType.PointsRule; }
       }

       public override WelreraResult<GetPointsRuleResponse> QueryNeedSyncData(Core.Entity.SyncCurrentStatusEntity syncStatusEntity)
       {
           var request = new GetPointsRuleRequest{
              LastSyncTime=syncStatusEntity.LastSyncTime.ToGmtTimestampDelay()
           };
           var result = ClientExcute(request, userToken);
           return result;
       }

       public override bool SaveData(GetPointsRuleResponse result, bool isFullSync)
       {
           if (result == null) return false;
           // A null or empty rule list writes nothing and still returns true; only a null response
           // returns false.
           if (result.PointRuleList!=null&&result.PointRuleList.Any())
           {
   
               foreach (var item in result.PointRuleList)
               {
                   var rule=new PointRuleEntity{
                    CostMoney=   item.CommonUsedTotal,
                    CostPoints=  item.UsedIntegralTotal,
                    GetMoney=    item.DeductionTotal,
                    GetPoints=   item.CommonIntegralTotal,
                    ModifiedTime= item.ModifiedTime,
                    CompanyID=   this.companyId,
                    UseRole=     item.Valid,
                    ID=          item.Id.ToString(),
                    CardTypeId=  item.CardTypeId.ToString()

                   };
                   // Each rule commits on its own, so a failure on a later rule leaves earlier
                   // rules saved.
                   Save(rule, isFullSync, item.PointsPtypeRuleEntities);
               }

           }
           return true;
       }

       public void Save(PointRuleEntity pointRule, bool isFullSync,IList<PointsPtypeRuleEntity> pTypeList)
       {
           using (var conn = DbCreator.GetOpenConn())
           {
               var transaction = conn.BeginTransaction();
               currentTransaction = transaction;
               PointRuleEntity rule = GetExistsEntity(conn, pointRule.ID);
               // A rule not yet stored is inserted together with its product-type rows.
               if (rule == null)
               {
                   
                   conn.Insert<PointRuleEntity>(pointRule, transaction);
                   InserRulePtype(conn, pTypeList, pointRule.ID);
               }
               else
               {
                   // An existing rule is replaced only when the incoming ModifiedTime is strictly
                   // later; isFullSync is not consulted, so equal or older rules are left as they
                   // are and the transaction commits with no writes.
                   if (rule!=null&&pointRule.ModifiedTime>rule.ModifiedTime)
	               {
                       pointRule.ID = rule.ID;
                       // Old product-type rows are deleted first so the rule ends up with exactly
                       // the incoming set.
                       DeleteRulePtype(conn, rule.ID);
                       InserRulePtype(conn, pTypeList,pointRule.ID);
		               conn.Update<PointRuleEntity>(pointRule, transaction);
	               }
               }
               // Commits whether the rule was inserted, updated or left unchanged.
               transaction.Commit();
           }
       
       }
       private PointRuleEntity GetExistsEntity(IDbConnection conn,string id)
       {
           var sql = @"select Id,ModifiedTime from BF_PointRule where companyid=@companyid and id=@id";

           return conn.QueryFirstOrDefault<PointRuleEntity>(sql,new{companyid=companyId,id=id},currentTransaction);
       }

       private void DeleteRulePtype(IDbConnection conn,string ruleId)
       {
           var sql = @"delete from BF_PointRulePtype where companyid=@companyid and RuleId=@ruleid";
           conn.Execute(sql,new {companyid=this.companyId,ruleid=ruleId},currentTransaction);
       }

       private void InserRulePtype(IDbConnection conn, IList<PointsPtypeRuleEntity> pTypeList,string ruleId)
       {
           // Each product-type entry gets a fresh local ID, while its server product type ID is
           // kept as a string.
           foreach (var item in pTypeList)
           {
               var entity = new PointRulePtypeEntity
               {
                   ID = Cuid.NewCuid(),
                   PtypeId=item.PTypeId.ToString(),
                   RuleId=ruleId,
                   UsedTotal=item.UsedTotal,
                   IntegralTotal=item.IntegralTotal,
                   CompanyID=this.companyId
               };

               conn.Insert<PointRulePtypeEntity>(entity, currentTransaction);
           }
       }
   }
}
