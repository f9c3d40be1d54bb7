/*
 * Replaces the local barcode-scale product table with the server's copy, 30 rows per page.
 * QueryNeedSyncDataByPager fetches a page and, for page 1 with a non-null response, deletes every
 * existing row. SaveData then maps each page's items to local entities and inserts them. Deletion
 * and each page's insert run in separate transactions, so a failure on a later page leaves the
 * table holding only the pages saved so far.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 条码秤商品关联表下载数据
    /// </summary>
    public class BarCodeScalePtypesBiz: CommonListPagerSyncBiz<GetBarCodePtypeResponse>
    {
        /// <summary>
        /// 获取同步数据类型
        /// </summary>
        public override SyncType GetSyncType
        {
            get { return SyncType.Ptype; }
        }

        /// <summary>
        /// 单页条数
        /// </summary>
        protected override int QueryPageSize
        {
            get { return 30; }
        }


        public BarCodeScalePtypesBiz(string companyId, string userToken, Action<int, int> callback
          )
            : base(companyId, userToken, callback)
        {

        }

        /// <summary>
        /// 设置总记录数
        /// </summary>
        protected override int SetTotalRecords(GetBarCodePtypeResponse result)
        {
            return result.TotalResults;
        }


        /// <summary>
        /// 根据分页查询获取记录
        /// </summary>
        /// <param name="syncStatusEntity">同步日志实体</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="pageSize">每页记录大小</param>
        public override WelreraResult<GetBarCodePtypeResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            GetBarCodePtypeRequest request = new GetBarCodePtypeRequest();
            request.PageSize = pageSize;
            request.PageNo = pageIndex;

            // Fetching first means a failed first call, or one with a null response, leaves the
            // current rows in place; only a non-null first-page response triggers the wipe.
            var result = this.ClientExcute(request, userToken);

            //首页数据
            if (pageIndex == 1 && result != null && result.Response != null)
            {
                //收到首页数据后再删除现有数据
                DeleteAll();
            }

            // Only page 1 can trigger deletion; later pages are returned unchanged for SaveData to
            // insert.
            return result;
        }

        /// <summary>
        /// 将下载的数据进行保存
        /// </summary>
        /// <param name="result">接口返回的数据</param>
        public override bool SaveData(CentralApiSdk.Response.GetBarCodePtypeResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }

            // A page that reports no total records saves nothing and returns false. The table
            // stays empty, since it was already cleared when page 1 arrived.
            if (result.TotalResults <= 0)
            {
                return false;
            }

            // Rows keep the server's ID and are stamped with this instance's companyId.
            var newdata = GetBarCodeScalePtypesEntities(result);
            Save(newdata);

            return true;
        }


        /// <summary>
        /// 获取本地实体
        /// </summary>
        private List<Welrera.Retail.Entity.BarCodeScalePtypesEntity> GetBarCodeScalePtypesEntities(CentralApiSdk.Response.GetBarCodePtypeResponse result)
        {
            if (result == null)  return null;

            Welrera.Retail.Entity.BarCodeScalePtypesEntity bcspe = null;
            List<Welrera.Retail.Entity.BarCodeScalePtypesEntity> lstBCSPEs = new List<Welrera.Retail.Entity.BarCodeScalePtypesEntity>();
            // Creates one new entity per server item, in server order. An empty BarCodeScaleEntity
            // collection produces an empty list, which Save still passes to Insert.
            result.BarCodeScaleEntity.ToList().ForEach(m =>
            {
                bcspe = new Welrera.Retail.Entity.BarCodeScalePtypesEntity();
                bcspe.ID = m.ID;
                bcspe.CompanyId = companyId;
                bcspe.PtypeId = m.PtypeId;
                bcspe.Price = m.Price;
                bcspe.InnerCode = m.InnerCode;
                bcspe.UserCode = m.UserCode;
                bcspe.Weight = m.Weight;
                bcspe.DepNo= m.DepNo;

                lstBCSPEs.Add(bcspe);
            });

            return lstBCSPEs;
        }

        private void DeleteAll()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // The whole clear runs in one transaction, and on failure it rolls back and
                // rethrows, so the table is either fully emptied or left untouched.
                var tran = conn.BeginTransaction();
                try
                {
                    conn.DeleteAll<Welrera.Retail.Entity.BarCodeScalePtypesEntity>(tran);

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
            }
        }

        private void Save(List<Welrera.Retail.Entity.BarCodeScalePtypesEntity> result)
        {
            // A null list, as produced for a null response, is skipped without opening a
            // connection.
            if (result == null)
            {
                return;
            }
            using (var conn = DbCreator.GetOpenConn())
            {
                var tran = conn.BeginTransaction();
                try
                {
                    // Dapper.Contrib inserts the list item by item inside the transaction, so a
                    // failure on any row rolls back the whole page.
                    conn.Insert(result, tran);

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
            }
        }
    }
}
