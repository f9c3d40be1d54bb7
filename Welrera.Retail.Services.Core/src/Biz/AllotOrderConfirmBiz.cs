/*
 * Sends one allot order confirmation to the central API as a single upload batch. A caller sets
 * AllotEntity first. QueryNeedSyncData then wraps it in one upload item tagged with the current
 * user's ID. SaveData sends each item's entity with auth data fetched for that ID, and turns a
 * missing result, an error or an unsuccessful response into an exception. UpdateData does nothing,
 * so nothing is written back locally after the confirmation.
 */
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class AllotOrderConfirmBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<DlyndxEntity>>, ConfirmAllotOrderResponse>
    {
        /// <summary>
        /// Must be set before the sync runs, since QueryNeedSyncData puts it into the single item
        /// it builds even when it is null.
        /// </summary>
        public DlyndxEntity AllotEntity { get; set; }

        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.ConfirmAllotOrder;
            }
        }

        public AllotOrderConfirmBiz(string companyId, Action<int, int> action = null)
            : base(companyId, action)
        {

        }


        /// <summary>
        /// Reports one page, matching the one-item list that QueryNeedSyncData returns.
        /// </summary>
        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            return 1;
        }

        /// <summary>
        /// 查询需要同步的数据
        /// </summary>
        /// <returns></returns>
        public override List<SyncUploadDataEntity<DlyndxEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            List<SyncUploadDataEntity<DlyndxEntity>> list = new List<SyncUploadDataEntity<DlyndxEntity>>();

            SyncUploadDataEntity<DlyndxEntity> da = new SyncUploadDataEntity<DlyndxEntity>();
            da.ETypeID = CurrentAuthHelper.CurrentUser.UserID;

            da.Data = new List<DlyndxEntity>();
            da.Data.Add(AllotEntity);

            list.Add(da);

            return list;
        }

        public override ConfirmAllotOrderResponse SaveData(List<SyncUploadDataEntity<DlyndxEntity>> uploadDatas)
        {
            ConfirmAllotOrderResponse rsponse = new ConfirmAllotOrderResponse();
            ConfirmAllotOrderRequest request = new ConfirmAllotOrderRequest();
            try
            {
                WelreraResult<ConfirmAllotOrderResponse> welreraRst = null;
                foreach (var item in uploadDatas)
                {
                    // Each entity overwrites SaveEntity, so the request carries the last entity of
                    // the item's Data, which is AllotEntity for the list built above.
                    item.Data.ForEach(x => {
                        request.SaveEntity = x;
                    });
                    userToken = GetAuthData(item.ETypeID);
                    welreraRst = ClientExcute(request, userToken);
                }
                // Only the result of the last item is checked here, and an empty input leaves it
                // null and raises this error.
                if (welreraRst == null)
                {
                    throw new Exception("接口返回的Response为空");
                }

                if (welreraRst.IsError)
                {
                    throw new Exception(welreraRst.ErrorMessage);
                }
                rsponse = welreraRst.Response;
                // A null Response passes this check and is returned as null.
                if (rsponse!=null&&!rsponse.IsSuccess)
                {
                    throw new Exception(rsponse.ErrorMsg);
                }

            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message text, so callers lose
                // the original exception type.
                throw new Exception(ex.Message);
            }
            return rsponse;
        }

        public override void UpdateData(ConfirmAllotOrderResponse result)
        {
          
        }
    }
}
