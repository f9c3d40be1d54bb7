/*
 * Saves and edits member records local-first. Each write goes to the local database flagged for
 * upload, and when the server is reachable the same record is also sent online. After an online
 * save, the sync result is passed to the business class's UpdateData, and an online edit does the
 * same when it succeeds. A member's store links live in a separate table: they are inserted with a
 * new record and replaced on edit. Save never reports failure through its return value, while Edit
 * throws when the server rejects the change.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using Dapper.Contrib.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;

namespace Welrera.Retail.Services.Core.Impl.SaveCustomer
{
    public class CustomerSaveImpl : IStorage<CustomerEntity>
    {

        /// <summary>
        /// Sets the upload flag, then writes the store links and the customer row on one
        /// connection. Returns true when the insert reports a positive result.
        /// </summary>
        private bool OfflineSave(CustomerEntity request , bool needUpload)
        {


            using (var conn = DbCreator.GetOpenConn())
            {
                if (needUpload)
                {
                    request.NeedUpload = true;
                    request.UploadTime = null;
                }
                else
                {
                    request.NeedUpload = false;
                }
                InsertVipStores(request,conn);
                return conn.Insert(request) > 0;
                
            }
        }

        private bool OfflineEdit(CustomerEntity request, bool needUpload)
        {
            using (var conn = DbCreator.GetOpenConn())
            {

                if (needUpload)
                {
                    request.NeedUpload = true;
                    request.UploadTime = null;
                }
                else
                {
                    request.NeedUpload = false;
                }
                // Store links are replaced, not merged: all rows for this local id are deleted and
                // then rebuilt from StoreIds.
                var result = conn.Update(request);

                var biz = new CustomerBiz(request.CompanyID, null, null);
                var ids = new List<string>();
                ids.Add(request.ID);
                biz.DeleteVipStoresByLocalIds(conn, ids);
                InsertVipStores(request, conn);

                return result;
            }
        }

        /// <summary>
        /// Sends the single record as a one-item upload batch under its creator. Exceptions not
        /// about a token become an AllFailed response carrying the record's ID, so the caller
        /// always gets a response. ulong.Parse throws if the local ID is not numeric.
        /// </summary>
        private CentralApiSdk.Response.AddVipMembersResponse OnlineSave(CustomerEntity request)
        {
            var customerAddBiz = new CustomerAddBiz(CurrentAuthHelper.CurrentUser.CompanyID, null);

            var result = new CentralApiSdk.Response.AddVipMembersResponse();
            try
            {

                var list = new List<SyncUploadDataEntity<CustomerEntity>>
                    {
                        new SyncUploadDataEntity<CustomerEntity>()
                        {
                            ETypeID = request.CreatorID,
                            Data=new List<CustomerEntity>(){request}
                        }
                    };
                result = customerAddBiz.SaveData(list);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("token"))
                {
                    // The last open popup window is closed before the token error is raised.
                    PopWindowHelperNew.CloseLastWindow();
                    throw new Exception("会员访问失败，请稍后重试");
                }
                Loger.WriteErrorLog("保存会员出错,已暂存到本地", ex);
                result = new AddVipMembersResponse
                {
                    ResultType = SyncResultType.AllFailed,
                    FailedList = new List<SyncCustomerFailedEntity>() { new SyncCustomerFailedEntity() {
                            FailedType=1,
                            ID= ulong.Parse(request.ID),
                            SyncMessage=ex.Message
                        } }
                };
            }
            return result;

        }


        /// <summary>
        /// 保存客户（新增）
        /// </summary>
        /// <param name="Request"></param>
        /// <returns></returns>
        public bool Save(CustomerEntity Request)
        {

            // The local write comes first, so the record is kept and flagged for upload even if
            // the online save fails or throws.
            OfflineSave(Request,true);


            if (ClientUtils.ServerConnected())
            {

                var customerAddBiz = new CustomerAddBiz(CurrentAuthHelper.CurrentUser.CompanyID, null);


                var addvipResult = OnlineSave(Request);

                // The result goes to UpdateData whether the online save succeeded or failed.
                customerAddBiz.UpdateData(addvipResult);

                if (addvipResult.ResultType == SyncResultType.AllSuccessed)
                {
                    return true;
                }
                var error = "请稍后重试！";
                if (addvipResult.FailedList.Any())
                {
                    error = addvipResult.FailedList.First().SyncMessage;

                }

                // A failed online save is only logged. Save still returns true, and the local
                // record stays flagged for upload.
                Loger.WriteErrorLog("在线新增会员失败：" + error);


            }
            return true;


        }

        /// <summary>
        /// Like Save, this writes locally first. The online update runs only when connected and
        /// when the record has a CustomerID other than "0", so records never created on the server
        /// stay local. The first rejection is thrown as an exception after the local edit has
        /// already been stored.
        /// </summary>
        public bool Edit(CustomerEntity entity)
        {
            OfflineEdit(entity, true);

            if (ClientUtils.ServerConnected() && !string.IsNullOrWhiteSpace(entity.CustomerID) && entity.CustomerID != "0")
            {

                var customerEditBiz = new CustomerEditBiz(CurrentAuthHelper.CurrentUser.CompanyID, entity.CreatorID, null);
                var modifyvipResult = OnlineEdit(entity);
                if (modifyvipResult.FailedInfo.Count > 0)
                {
                    var failed = modifyvipResult.FailedInfo[0];
                    throw new Exception(failed.SyncMessage);
                }
                else
                {
                    customerEditBiz.UpdateData(modifyvipResult);
                }

            }

            return true;
        }



        /// <summary>
        /// Writes one link row per store id, each with a new id, the server-side customer id and
        /// the local record id, inserted in pages. Nothing is written when StoreIds is null or
        /// empty.
        /// </summary>
        private void InsertVipStores(CustomerEntity request,IDbConnection conn)
        {
            //客户保存时添加店仓对应关系
            var storeEntities = new List<VipCardStoreEntity>();
            if (request.StoreIds != null && request.StoreIds.Any())
            {
                foreach (ulong storeId in request.StoreIds)
                {
                    var item = new VipCardStoreEntity
                    {
                        Id = Cuid.NewCuid(),
                        StoreId = storeId,
                        CompanyId = request.CompanyID,
                        VipCardId = request.CustomerID,
                        LocalCusId = request.ID
                    };
                    storeEntities.Add(item);
                }
            }
            if (storeEntities.Any())
            {
                DbHelper.PageInsert(storeEntities,conn);
            }
        }

        /// <summary>
        /// Works like OnlineSave but for edits. Token failures are rethrown with the user-facing
        /// message, and other exceptions become an AllFailed response whose FailedInfo holds the
        /// message, which makes Edit throw it.
        /// </summary>
        private CentralApiSdk.Response.ModifyVipMembersResponse OnlineEdit(CustomerEntity request) {
            var customerEditBiz = new CustomerEditBiz(CurrentAuthHelper.CurrentUser.CompanyID, request.CreatorID, null);

            var result = new CentralApiSdk.Response.ModifyVipMembersResponse();
            try
            {

                var list = new List<SyncUploadDataEntity<CustomerEntity>>
                    {
                        new SyncUploadDataEntity<CustomerEntity>()
                        {
                            ETypeID = request.CreatorID,
                            Data=new List<CustomerEntity>(){request}
                        }
                    };
                result = customerEditBiz.SaveData(list);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("token")) throw new Exception("会员访问失败，请稍后重试");
                Loger.WriteErrorLog("更新会员出错,已暂存到本地",ex);
                result = new ModifyVipMembersResponse
                {
                    ResultType = SyncResultType.AllFailed,
                    FailedInfo = new List<SyncCustomerFailedEntity>() { new SyncCustomerFailedEntity() {
                            FailedType=1,
                            ID= ulong.Parse(request.ID),
                            SyncMessage=ex.Message
                        } }
                };
            }
            return result;
        }


      
    }
}
