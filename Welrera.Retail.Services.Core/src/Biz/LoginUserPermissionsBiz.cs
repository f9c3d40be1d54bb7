/*
 * Pulls the current user permissions from the central API and replaces the company's local
 * BF_LoginuserPermissions rows with them. QueryNeedSyncData sends a request stamped from the
 * current time, and SaveData maps each returned item to an entity with string ids and the company
 * id. DoSaveData deletes the company's old rows and inserts the new ones inside one transaction.
 */
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    public class LoginUserPermissionsBiz : CommonEntitySyncBiz<UserPermissionsResponse>
    {
        public LoginUserPermissionsBiz(string companyId, string userToken) : base(companyId, userToken)
        { 
        }
        public override SyncType GetSyncType
        {
            get { return SyncType.LoginUserPermissions; }
        }
        public override WelreraResult<UserPermissionsResponse> QueryNeedSyncData(Entity.SyncCurrentStatusEntity syncStatusEntity)
        {
            UserPermissionsRequest request = new UserPermissionsRequest();
             request.LastSyncTime = TimeHelper.ToGmtTimestampDelay(DateTime.Now);
            var ret = this.ClientExcute(request, userToken);
            return ret;
        }
        public override bool SaveData(UserPermissionsResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }
            // An empty or missing list returns false and leaves the stored permissions as they
            // are.
            if (result.UserPermissionsList == null || result.UserPermissionsList.Count==0)
            {
                return false;
            }
            List<LoginuserPermissionsEntity> entities = new List<LoginuserPermissionsEntity>();
            result.UserPermissionsList.ToList().ForEach(item =>
            {
                entities.Add(new LoginuserPermissionsEntity
                {
                    Id=item.Id.ToString(),
                    EtypeId=item.ETypeId.ToString(),
                    Permissions=item.Permissions,
                    CompanyId = companyId
                });
            });
            DoSaveData(entities);
            return true;
        }
        private void DoSaveData(List<LoginuserPermissionsEntity> cardTypes)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Delete and insert share one transaction, so a failed insert rolls back and the
                // old permissions remain; the exception is rethrown.
                IDbTransaction transaction = conn.BeginTransaction();

                try
                {
                    // An empty cardTypes list deletes nothing and commits an empty transaction.
                    if (cardTypes.Any())
                    {
                        string sql = @"delete from BF_LoginuserPermissions where CompanyId=@cpId";
                        conn.Execute(sql, new { cpId = companyId });
                        conn.Insert(cardTypes);
                    }
                    transaction.Commit();//提交事务  
                }
                catch (Exception ex)
                {
                    transaction.Rollback();//回滚事务  
                    throw ex;
                }
            }
        }
    }
}
