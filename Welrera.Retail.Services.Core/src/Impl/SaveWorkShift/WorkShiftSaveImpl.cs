/*
 * Sends a work shift record to the server when the client is connected, wrapping it in a one-item
 * upload batch grouped by the shift's ETypeID and passing the result to
 * WorkShiftAddBiz.UpdateData. Save returns true in every case, including when the server is
 * unreachable and nothing is sent. A separate helper inserts the shift into the local database,
 * marking it Uploading with no upload time or Uploaded depending on its flag.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;

namespace Welrera.Retail.Services.Core.Impl.SaveWorkShift
{
    public class WorkShiftSaveImpl : IStorage<WorkShiftsEntity>
    {
        private bool OfflineSave(WorkShiftsEntity request, bool needUpload)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                if (needUpload)
                {
                    request.UploadStatus = (int)WorkShiftUploadStatus.Uploading;
                    request.UploadTime = null;
                }
                else
                {
                    request.UploadStatus = (int)WorkShiftUploadStatus.Uploaded;
                }

                // Reports success when Insert returns a value above 0.
                return conn.Insert(request) > 0;
            }
        }

        private WorkShiftResponse OnlineSave(WorkShiftsEntity request)
        {
            WorkShiftAddBiz biz = new WorkShiftAddBiz(request.CompanyID, request.ETypeID, null);

            WorkShiftResponse response = new WorkShiftResponse();
            try
            {

                var datas = new List<SyncUploadDataEntity<WorkShiftsEntity>>() { new SyncUploadDataEntity<WorkShiftsEntity> { ETypeID = request.ETypeID, Data = new List<WorkShiftsEntity> { request } } };

                response = biz.SaveData(datas);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("班次保存失败,已暂存到本地:", ex);
                response = new WorkShiftResponse()
                {
                    ResultType = CentralApiSdk.Domain.SyncResultType.AllFailed,
                    FailedList = new List<SyncWorkShiftFailedEntity>() { 
                        new SyncWorkShiftFailedEntity(){
                            FailedType = 1,
                            LocalID = ulong.Parse( request.ID),
                            SyncMessage = ex.Message
                        }
                    }
                };
            }
            return response;
        }

        public bool Save(WorkShiftsEntity Request)
        {
            //存云端
            if (ClientUtils.ServerConnected())
            {
                // OnlineSave turns upload exceptions into an AllFailed response, so UpdateData
                // receives a response either way.
                WorkShiftAddBiz opBiz = new WorkShiftAddBiz(Request.CompanyID, Request.ETypeID, null);

                WorkShiftResponse response = OnlineSave(Request);
                opBiz.UpdateData(response);

            }

            return true;
        }




    }
}
