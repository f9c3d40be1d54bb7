/*
 * Uploads locally stored work shifts and their cash in/out records to the central service, and
 * records the outcome back in the local tables. QueryNeedSyncData reads at most ten pending shifts
 * (workstatus=1, UploadStatus=0, retrycount<5) and groups them by employee id. SaveData sends each
 * group under that group's own token and merges the per-group results. UpdateData then marks
 * shifts uploaded or bumps their retry count, so repeated failures drop out of the pending filter
 * after five attempts. The remaining public methods read and write the single cashbox money row,
 * add pre-store fee records, and load a shift by id.
 */
namespace Welrera.Retail.Services.Core.Biz
{
    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Utils;
    using Welrera.Retail.Entity;
    using Welrera.Retail.Services.Core.Entity;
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
    using System.Threading;

    /// <summary>
    /// The generic arguments tie the types together: QueryNeedSyncData returns the per-employee
    /// groups that SaveData takes, and the WorkShiftResponse that SaveData returns is what
    /// UpdateData consumes.
    /// </summary>
    public class WorkShiftAddBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<WorkShiftsEntity>>, WorkShiftResponse>
    {
        /// <summary>
        /// When non-blank, its trimmed value replaces every shift's own ETypeID as the grouping
        /// key, so the whole batch is sent under this one user's token.
        /// </summary>
        private string loginUserId;

        /// <summary>
        /// Leaves loginUserId null, so QueryNeedSyncData groups shifts by each shift's own ETypeID.
        /// </summary>
        public WorkShiftAddBiz(string companyId, Action<int, int> callback = null)
            : base(companyId, callback)
        {
        }

        public WorkShiftAddBiz(string companyId, string loginUserId, Action<int, int> callback = null)
            : this(companyId, callback)
        {
            this.loginUserId = loginUserId;
        }

        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.WorkShiftAdd;
            }
        }

        /// <summary>
        /// Builds one request per group and calls the service once per group, collecting failed
        /// entries and succeeded ids across all groups. Local ids, employee, POS and store ids are
        /// parsed with ulong.Parse, so a non-numeric value throws and stops the whole batch. A
        /// group whose response has a null Response ends up in neither list, so UpdateData neither
        /// marks it uploaded nor raises its retry count.
        /// </summary>
        public override WorkShiftResponse SaveData(List<SyncUploadDataEntity<WorkShiftsEntity>> uploadGroupData)
        {
            var request = new WorkShiftRequest();
            var workShiftResult = new WorkShiftResponse();
            List<SyncWorkShiftFailedEntity> ret = new List<SyncWorkShiftFailedEntity>();
            List<ulong> ok = new List<ulong>();
            List<WorkShiftRequestEntity> workShiftList = new List<WorkShiftRequestEntity>();
            WelreraResult<WorkShiftResponse> response;
            foreach (var uploadgp in uploadGroupData)
            {
                // A fresh list per group keeps one group's shifts out of the next group's request,
                // even though the same request object is reused.
                workShiftList = new List<WorkShiftRequestEntity>();
                uploadgp.Data.ForEach(item =>
                {
                    // A shift with no EndTime is sent with an empty string, while StartTime is
                    // always converted with ToString.
                    workShiftList.Add(new WorkShiftRequestEntity()
                    {
                        LocalID = ulong.Parse(item.ID),
                        EndTime = item.EndTime?.ToString() ?? string.Empty,
                        ETypeID = ulong.Parse(item.ETypeID),
                        POSID = ulong.Parse(item.POSId),
                        ReturnCount = item.ReturnCount,
                        ReturnTotal = item.ReturnTotal,
                        SaleCount = item.SaleCount,
                        SaleTotal = item.SaleTotal,
                        ChangeTotal = item.ChangeTotal,
                        ChangeCount = item.ChangeCount,
                        IniCash = item.IniCash,
                        InCash = item.InCash,
                        OutCash = item.OutCash,
                        StartTime = item.StartTime.ToString(),
                        StoreID = ulong.Parse(item.StoreID),
                        lstCashEntities = GetCashEntities(item.cashEntities)
                    });
                });
                // The token is fetched for the group's key, which is either the shift's employee
                // id or the trimmed loginUserId.
                userToken = GetAuthData(uploadgp.ETypeID);
                request.WorkShifts = workShiftList;

                response = ClientExcute(request, userToken);
                if (response.Response != null && response.Response.FailedList != null && response.Response.FailedList.Count > 0)
                {
                    ret.AddRange(response.Response.FailedList);
                }
                if (response.Response != null && response.Response.SuccessedIds != null && response.Response.SuccessedIds.Count > 0)
                {
                    ok.AddRange(response.Response.SuccessedIds);
                }

                // The two-second pause follows every group, the last one included, once there are
                // two or more groups; a single group is sent with no pause.
                if (uploadGroupData.Count > 1)
                {
                    Thread.Sleep(2000);
                }
            }

            // Any failed id marks the whole batch as PartSuccessed, even if most succeeded.
            workShiftResult.ResultType = ret.Count > 0 ? SyncResultType.PartSuccessed : SyncResultType.AllSuccessed;
            workShiftResult.FailedList = ret;
            workShiftResult.SuccessedIds = ok;

            return workShiftResult;
        }

        /// <summary>
        /// Maps local cash records to the SDK type; a null list gives an empty list, and each
        /// WorkShiftID must parse as ulong.
        /// </summary>
        private List<CentralApiSdk.Domain.WorkShiftInOutCashEntity> GetCashEntities(List<Welrera.Retail.Entity.WorkShiftInOutCashEntity> lstCashs)
        {
            CentralApiSdk.Domain.WorkShiftInOutCashEntity cashEntity = null;
            List<CentralApiSdk.Domain.WorkShiftInOutCashEntity> lstEntity = new List<CentralApiSdk.Domain.WorkShiftInOutCashEntity>();
            if (lstCashs == null)
                return lstEntity;
            foreach (var item in lstCashs)
            {
                cashEntity = new CentralApiSdk.Domain.WorkShiftInOutCashEntity();
                cashEntity.InOutTime = item.InOutTime;
                cashEntity.Cash = item.Cash;
                cashEntity.Type = item.Type;
                cashEntity.WorkShiftId = ulong.Parse(item.WorkShiftID);
                lstEntity.Add(cashEntity);
            }
            return lstEntity;
        }


        /// <summary>
        /// Ordering by retrycount and then StartTime sends the least-retried, oldest shifts first.
        /// Each returned shift then costs one extra query to load its cash records.
        /// </summary>
        private List<WorkShiftsEntity> GetNeedUploadData(IDbConnection conn, int size)
        {
            List<WorkShiftsEntity> datas = new List<WorkShiftsEntity>();
            string sql_needupload_data = "select * from BF_WorkShifts where companyid=@companyid and workstatus=1 and UploadStatus=0 and retrycount<5 order by retrycount asc,StartTime asc limit @size";
            datas = conn.Query<WorkShiftsEntity>(sql_needupload_data, new { companyid = companyId, size = size }).ToList();
            //此交班记录所有的现金存取记录
            if (datas != null)
            {
                foreach (var item in datas)
                {
                    item.cashEntities = this.GetCashEntities(conn, item.ID);
                }
            }
            return datas;
        }

        /// <summary>
        /// Loads every cash record of the shift for this company, whatever that record's own upload
        /// status.
        /// </summary>
        private List<Welrera.Retail.Entity.WorkShiftInOutCashEntity> GetCashEntities(IDbConnection conn, string id)
        {
            List<Welrera.Retail.Entity.WorkShiftInOutCashEntity> lstResult = new List<Welrera.Retail.Entity.WorkShiftInOutCashEntity>();
            string sql_needupload_data = "SELECT * FROM BF_WorkShift_InOutCash where CompanyID=@CompanyID and WorkShiftID=@WorkShiftID;";
            lstResult = conn.Query<Welrera.Retail.Entity.WorkShiftInOutCashEntity>(sql_needupload_data, new { CompanyID = companyId, WorkShiftID = id }).ToList();
            return lstResult;

        }

        /// <summary>
        /// Uses the same filter as GetNeedUploadData; the two must stay in step, or the count and
        /// the batch will disagree.
        /// </summary>
        private int GetNeedUploadCount(IDbConnection conn)
        {
            string sqlCount = "select count(1) qty from BF_WorkShifts where companyid=@companyid and workstatus=1 and  UploadStatus=0 and retrycount<5 ";
            int count = conn.ExecuteScalar<int>(sqlCount, new { companyid = companyId });
            return count;
        }


        /// <summary>
        /// Sorts response ids into two sets. Example: failures {LocalID 7, FailedType 2} and
        /// {LocalID 8, FailedType 1} with SuccessedIds [9] give uploaded = 7 and 9, and retry = 8.
        /// </summary>
        public override void UpdateData(WorkShiftResponse result)
        {
            //失败重试
            List<string> retryIds = new List<string>();
            //成功直接修改状态
            List<string> uploadedList = new List<string>();
            if (result.FailedList != null && result.FailedList.Count > 0)
            {
                result.FailedList.ToList().ForEach(item =>
                {
                    if (item.FailedType == 2)//1：表示比较失败  2：表示交易id重复
                    {
                        uploadedList.Add(item.LocalID.ToString());
                    }
                    else
                    {
                        retryIds.Add(item.LocalID.ToString());
                    }
                });
            }
            if (result.SuccessedIds != null && result.SuccessedIds.Count > 0)
            {
                result.SuccessedIds.ForEach((id) =>
                {
                    uploadedList.Add(id.ToString());
                });
            }
            // Both updates share one connection, and no transaction is opened around them.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                //重试的修改回去
                if (retryIds.Count > 0)
                {
                    UpdateRetryCount(conn, companyId, retryIds);
                }
                //修改成功
                if (uploadedList.Count > 0)
                {
                    UpdateWorkShiftUploaded(conn, uploadedList);
                }
            }
        }

        /// <summary>
        /// Dapper runs each statement once per element of the parameter list, so every shift id
        /// gets its own update. The format-and-parse round trip cuts UploadTime to whole seconds.
        /// The second statement marks the cash records of those same shifts, keeping them in step
        /// with their parent shift.
        /// </summary>
        private void UpdateWorkShiftUploaded(IDbConnection conn, IList<string> shiftIds)
        {
            //更新到成功状态
            string sql_workShift = "update BF_WorkShifts set UploadStatus=@UploadStatus,UploadTime=@UploadTime where companyid=@companyid and id=@id;";
            List<object> sqlParams = new List<object>();
            shiftIds.ToList().ForEach(item =>
            {
                sqlParams.Add(new
                {
                    UploadStatus = (int)WorkShiftUploadStatus.Uploaded,
                    UploadTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                    companyid = companyId,
                    id = item
                });
            });
            conn.Execute(sql_workShift, sqlParams);
            sql_workShift = "update BF_WorkShift_InOutCash set UploadStatus=@UploadStatus,UploadTime=@UploadTime where companyid=@companyid and WorkShiftID=@id;";
            sqlParams = new List<object>();
            shiftIds.ToList().ForEach(item =>
            {
                sqlParams.Add(new
                {
                    UploadStatus = (int)WorkShiftUploadStatus.Uploaded,
                    UploadTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                    companyid = companyId,
                    id = item
                });
            });
            conn.Execute(sql_workShift, sqlParams);
        }

        /// <summary>
        /// If row id=1 exists, money is added to GlobalMoney by an update with no WHERE clause,
        /// which touches every row of the table. Otherwise row 1 is inserted with money as the
        /// starting amount.
        /// </summary>
        public void UpdateGlobalMoney(decimal money)
        {
            using (var localConn = DbCreator.GetOpenConn())
            {
                string sql = string.Format("select ID from BF_CashboxInMoney where id=1;");
                object value = localConn.ExecuteScalar(sql);
                if (value != null)
                {
                    sql = "update BF_CashboxInMoney set GlobalMoney=GlobalMoney+@money;";
                    localConn.Execute(sql, new { money });
                }
                else
                {
                    sql = "insert into BF_CashboxInMoney  (id,GlobalMoney) values (1,@money);";
                    localConn.Execute(sql, new { money });
                }
            }
        }
        //保存钱箱更换员工
        public void UpdateGlobalMoney(string workID)
        {
            // Sets WorkID on every row and inserts nothing, so nothing changes when the table is
            // still empty.
            using (var localConn = DbCreator.GetOpenConn())
            {
                string sql = "update BF_CashboxInMoney set WorkID=@workID;";
                localConn.Execute(sql, new { workID });
            }
        }

        /// <summary>
        /// Stores one fee record with a new Cuid, the current user's WorkId and the local time,
        /// through the Dapper.Contrib Insert.
        /// </summary>
        public void InsertStoreFee(decimal total)
        {
            PreStoreFeeEntity entity = new PreStoreFeeEntity();
            entity.ID = Cuid.NewCuid();
            entity.CompanyID = companyId;
            entity.WorkID = CurrentAuthHelper.CurrentUser.WorkId;
            entity.Total = total;
            entity.CreateTime = DateTime.Now;

            using (var localConn = DbCreator.GetOpenConn())
            {
                localConn.Insert(entity);
            }
        }

        /// <summary>
        /// When row 1 is missing, the method returns an in-memory default (GlobalMoney 0, WorkID
        /// "0") that is not saved to the database.
        /// </summary>
        public CashboxInMoney GetGlobalMoney()
        {
            using (var localConn = DbCreator.GetOpenConn())
            {
                string sql = string.Format("select * from BF_CashboxInMoney where id=@id;");
                CashboxInMoney cm = localConn.Query<CashboxInMoney>(sql, new { id = 1 }).FirstOrDefault();
                if (cm == null)
                    cm = new CashboxInMoney { ID = 1, GlobalMoney = 0M, WorkID = "0" };
                return cm;
            }
        }

        private static void UpdateRetryCount(IDbConnection conn, string companyid, List<string> ids)
        {
            string updateSql = "update BF_WorkShifts set retrycount=retrycount+1 where companyid=@companyid and id in @ids";
            conn.Execute(updateSql, new { companyid, ids });
            updateSql = "update BF_WorkShift_Inoutcash set retrycount=retrycount+1 where companyid=@companyid and WorkShiftID in @ids";
            conn.Execute(updateSql, new { companyid, ids });
        }

        /// <summary>
        /// Divides by ten, which matches the batch size of QueryNeedSyncData. Integer division
        /// gives 0 → 1, 25 → 3 and 20 → 3.
        /// </summary>
        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                return GetNeedUploadCount(conn) / 10 + 1;
            }
        }

        /// <param name="syncStatusEntity"></param>
        /// <returns>为null则不用上传</returns>
        public override List<SyncUploadDataEntity<WorkShiftsEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            List<WorkShiftsEntity> datas;
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                if (this.GetNeedUploadCount(conn) == 0)
                {
                    return null;
                }
                datas = GetNeedUploadData(conn, 10);
                var groupData = new List<SyncUploadDataEntity<WorkShiftsEntity>>();
                datas.ForEach(item =>
                {
                    // Shifts are grouped by employee, or all under loginUserId when it is set, so
                    // each group is sent with that group's own credentials.
                    var uploadData = groupData.Find(m => m.ETypeID.Equals(string.IsNullOrWhiteSpace(loginUserId) ? item.ETypeID : loginUserId.Trim()));
                    // The first shift seen for a key creates that key's group, so groups appear in
                    // the order of the query's sort.
                    if (uploadData == null)
                    {
                        uploadData = new SyncUploadDataEntity<WorkShiftsEntity>();
                        groupData.Add(uploadData);
                        //暂时方案，为记录上传的工号代表的用户编号，等级的交班结账工号，要写到交班记录上
                        uploadData.ETypeID = string.IsNullOrWhiteSpace(loginUserId) ? item.ETypeID : loginUserId.Trim();
                        uploadData.Data = new List<WorkShiftsEntity>();
                    }
                    uploadData.Data.Add(item);
                });
                return groupData;
            }
        }

        /// <summary>
        /// Applies the same pending filter as the upload batch, so a shift past five retries does
        /// not count.
        /// </summary>
        public bool ExistsNotUploaded()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                return this.GetNeedUploadCount(conn) > 0;
            }
        }

        /// <summary>
        /// Returns the full pending count, which can exceed the ten shifts sent in one batch.
        /// </summary>
        public int ExistsNotUploadedCount()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                return this.GetNeedUploadCount(conn);
            }
        }

        public WorkShiftsEntity GetWorkShiftsEntityById(string id)
        {
            return this.GetById(id);
        }

        /// <summary>
        /// Dapper's QueryFirst throws when no row matches, so an unknown id raises an exception
        /// instead of returning null.
        /// </summary>
        private WorkShiftsEntity GetById(string id)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql_query_data = "select * from BF_WorkShifts where companyid=@companyid and id=@id";
                var entity = conn.QueryFirst<WorkShiftsEntity>(sql_query_data, new { companyid = companyId, id });
                return entity;
            }
        }
    }
}
