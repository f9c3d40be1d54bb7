/*
 * Pulls employee records from the central API page by page, thirty at a time, starting from the
 * last sync time, and merges them into the local BF_Employee table. QueryNeedSyncDataByPager
 * fetches a page and SaveData maps its records to EmployeeEntity rows. Save then chooses between
 * insert and update for each record and writes both sets in one transaction. GetById reads a
 * single stored employee.
 */
using CentralApiSdk.Response;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using System;
using System.Linq;
using System.Collections.Generic;
using CentralApiSdk.Domain;
using System.Data;
using Dapper;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Services.Core.Biz
{
    public class EmployeeBiz : CommonListPagerSyncBiz<EmployeeInfoResponse>
    {
        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.Employee;
            }
        }

        protected override int QueryPageSize
        {
            get
            {
                return 30;
            }
        }

        /// <summary>
        /// The total record count used for paging comes straight from the response's TotalResults.
        /// </summary>
        protected override int SetTotalRecords(EmployeeInfoResponse result)
        {
            return result.TotalResults;
        }


        public EmployeeBiz(string companyId, string userToken, Action<int, int> callback)
            : base(companyId, userToken, callback) { }

        public override CentralApiSdk.WelreraResult<EmployeeInfoResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            CentralApiSdk.Request.EmployeeInfoRequest customerInfo = new CentralApiSdk.Request.EmployeeInfoRequest();
            // Only employees changed since the stored LastSyncTime are requested; the time is
            // converted with ToGmtTimestampDelay before it is sent.
            customerInfo.LastSyncTime = syncStatusEntity.LastSyncTime.ToGmtTimestampDelay();
            customerInfo.PageSize = pageSize;
            customerInfo.PageNo = pageIndex;

            var result = ClientExcute(customerInfo, userToken);
            return result;
        }

        public override bool SaveData(EmployeeInfoResponse result, bool isFullSync)
        {
            // Returns false for a null response or an empty page, and true once a non-empty page
            // has been written.
            if (result == null)
            {
                return false;
            }
            if (result.Employees == null || result.Employees.Count == 0)
            {
                return false;
            }

            List<EmployeeEntity> customerList = new List<EmployeeEntity>();
            result.Employees.ToList().ForEach(employee =>
            {
                // Deleted and IsStop become true only for the value 1; the ids and the store id
                // are kept as strings, and every row is stamped with this company's id.
                customerList.Add(new EmployeeEntity()
                {
                    ID = employee.ID.ToString(),
                    Deleted = employee.Deleted == 1 ? true : false,
                    FullName = employee.FullName,
                    IsStop = employee.IsStop == 1 ? true : false,
                    Name = employee.Name,
                    NamePy = employee.NamePy,
                    UserCode = employee.UserCode,
                    ModifiedTime = employee.ModifiedTime,
                    CompanyID = companyId,
                    StoreId = employee.StoreId.ToString(),
                    IsPtypeLimit = employee.IsPtypeLimit,
                    IsBtypeLimit = employee.IsBtypeLimit
                });
            });
            Save(customerList, isFullSync);
            return true;
        }


        public void Save(List<EmployeeEntity> customers, bool isFullSync)
        {
            IEnumerable<string> customerIDs = customers.Select(m => m.ID);
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                List<EmployeeEntity> updateList = new List<EmployeeEntity>();
                List<EmployeeEntity> insertList = new List<EmployeeEntity>();
                // Only Id and ModifiedTime are loaded for existing rows, which is all the
                // comparison below reads.
                List<EmployeeEntity> existsList = GetExistsList(conn, customerIDs);

                customers.ForEach(remoteCustomer =>
                {
                    var localCustomer = existsList.Find(item => item.ID.Equals(remoteCustomer.ID));

                    #region 本地不存在
                    if (localCustomer == null)
                    {
                        insertList.Add(remoteCustomer);
                    }
                    #endregion

                    #region 服务端有数据，并且是最新数据时
                    else
                    {
                        // In an incremental sync a stored row is replaced only when the remote
                        // ModifiedTime is strictly later, so equal times are skipped; a full sync
                        // overwrites every stored row that came back.
                        bool flag1 = false;
                        if (!isFullSync)
                        {
                            flag1 = remoteCustomer.ModifiedTime > localCustomer.ModifiedTime;
                        }
                        else flag1 = true;
                        if (flag1)
                        {
                            updateList.Add(remoteCustomer);
                        }
                    }
                    #endregion
                });

                // Updates run before inserts, and any failure rolls back both and rethrows to the
                // caller.
                var tran = conn.BeginTransaction();
                try
                {
                    if (updateList.Any())
                    {
                        conn.Update(updateList);
                    }
                    if (insertList.Any())
                    {
                        conn.Insert(insertList);
                    }
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
            }
        }

        private List<EmployeeEntity> GetExistsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            const string SQL = @"select Id,ModifiedTime from BF_Employee where companyid=@companyid and id in @ids";
            return conn.Query<EmployeeEntity>(SQL, new { companyid = this.companyId, ids = cusids }).ToList();
        }

        public EmployeeEntity GetById(string id)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                const string SQL = @"select * from BF_Employee where companyid=@companyid and id=@id";
                // QueryFirst throws when no row matches, so an unknown id raises an exception
                // instead of returning null.
                return conn.QueryFirst<EmployeeEntity>(SQL, new { companyid = this.companyId, id = id });
            }
        }
    }
}
