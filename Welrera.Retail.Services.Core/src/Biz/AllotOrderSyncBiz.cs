/*
 * Uploads a single allot order, held in AllotEntity, to the central API. QueryNeedSyncData wraps
 * that entity in one upload item tagged with the current user's ID. SaveData sends each item with
 * a token obtained for that ID, and turns a null, errored or unsuccessful result into an
 * exception. AllotEntity must be set before the sync runs, and UpdateData writes nothing back
 * afterwards.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 调拨单上传业务逻辑
    /// </summary>
    public class AllotOrderSyncBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<CentralApiSdk.Domain.DlyndxEntity>>, AddAllotOrderResponse>
    {
        public DlyndxEntity AllotEntity { get; set; }

        public string errMsg = string.Empty;

        public AllotOrderSyncBiz(string companyId, Action<int, int> action = null)
            : base(companyId, action)
        {
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.AddAllotOrder; }
        }

        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            //每次调用单笔订单的
            return 1;
        }

        /// <summary>
        /// ETypeID is later passed to GetAuthData in SaveData, so it decides which user's token
        /// accompanies the upload.
        /// </summary>
        public override List<SyncUploadDataEntity<CentralApiSdk.Domain.DlyndxEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            List<SyncUploadDataEntity<DlyndxEntity>> lstSyncDatas = new List<SyncUploadDataEntity<DlyndxEntity>>();

            var item = new SyncUploadDataEntity<DlyndxEntity>();
            item.ETypeID = Common.Business.CurrentAuthHelper.CurrentUser.UserID;
            item.Data = new List<DlyndxEntity>();
            item.Data.Add(AllotEntity);
            lstSyncDatas.Add(item);

            return lstSyncDatas;
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="uploadDatas"></param>
        public override AddAllotOrderResponse SaveData(List<SyncUploadDataEntity<DlyndxEntity>> uploadDatas)
        {
            AddAllotOrderResponse response = new AddAllotOrderResponse();
            AddAllotOrderRequest request = new AddAllotOrderRequest();
            try
            {
                WelreraResult<AddAllotOrderResponse> result = null;
                // One request object is shared across items, and SaveEntity is overwritten for
                // each entity, so each call sends the last entity of its item. result keeps only
                // the last item's reply. An empty list leaves result null and reaches the
                // exception below.
                foreach (var item in uploadDatas)
                {
                    item.Data.ForEach(m =>
                    {
                        request.SaveEntity = m;
                    });

                    // The token is stored in the inherited userToken field, so it remains set on
                    // this instance after the method returns.
                    userToken = GetAuthData(item.ETypeID);
                    result = this.ClientExcute(request, userToken);
                }

              


                if (result == null)
                {
                    throw new Exception("接口返回的Response为空");
                }

                if (result.IsError)
                {
                    throw new Exception(result.ErrorMessage);
                }

                response = result.Response;
                if (response != null && !response.IsSuccess)
                {
                    throw new Exception(response.ErrorMsg);
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a new Exception carrying only the message, so callers see the text
                // but not the original exception type or stack.
                throw new Exception(ex.Message);
            }
            return response;
        }

        public override void UpdateData(AddAllotOrderResponse result)
        {

        }
    }
}
