/*
 * Replaces one company's payment types and reverse-scan payment settings with the lists returned
 * by the central API. QueryNeedSyncData requests data for the current user's store. SaveData maps
 * both lists into local entities. Save deletes the company's existing rows and inserts the new
 * ones within a single transaction, rather than merging by ID or time. GetPaymentTypeEntity reads
 * one stored payment type by company and ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Business;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using CentralApiSdk;
using Welrera.Retail.Services.Core.Entity;
using System.Data;
using Welrera.Retail.Common.Utils;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class PaymentTypeBiz : CommonEntitySyncBiz<PaymentTypesResponse>
    {

        public PaymentTypeBiz(string companyId, string userToken) : base(companyId, userToken)
        {

        }
        public override SyncType GetSyncType
        {
            get { return SyncType.PaymetType; }
        }
        public override WelreraResult<PaymentTypesResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            PaymentTypesRequest request = new PaymentTypesRequest
            {
                StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID),
                LastSyncTime = 0,
            };
            var result = ClientExcute(request, userToken);

            return result;
        }

        public override bool SaveData(PaymentTypesResponse result, bool isFullSync)
        {

            // A null response writes nothing and returns false.
            if (result == null)
            {
                return false;
            }
            //结算方式实体
            var paymentList = new List<PaymentTypeEntity>();
            //反向扫码实体
            var f2FPays = new List<AtypeF2fPayEntity>();


            //赋值结算方式实体
            if (result.PaymentTypeList != null && result.PaymentTypeList.Count != 0)
            {
                // A null or empty payment list leaves paymentList empty, and Save then keeps the
                // stored payment types.
                result.PaymentTypeList.ToList().ForEach(item =>
                {
                    paymentList.Add(new PaymentTypeEntity
                    {

                        Comment = item.Comment,
                        FullName = item.FullName,
                        ID = item.ID.ToString(),
                        ModifiedTime = item.ModifiedTime != null ? item.ModifiedTime.Value : DateTime.MinValue,
                        Name = item.Name,
                        CompanyID = companyId,
                        UserCode = item.UserCode,
                        Deleted = item.Deleted,
                        IsStop = item.IsStop,
                        CurrencyId = item.CurrencyId.ToString(),
                        IsShow = item.Show,
                        RowIndex = item.RowIndex
                    });
                });
            }

            //赋值反扫码实体
            if (result.Atypef2fPayList != null && result.Atypef2fPayList.Count != 0)
            {
                // Each reverse-scan row is copied with its IDs converted to strings and this biz's
                // company ID.
                foreach (var item in result.Atypef2fPayList)
                {
                    var f2FPay = new AtypeF2fPayEntity();
                    f2FPay.ID = item.ID.ToString();
                    f2FPay.AtypeId = item.AtypeId.ToString();
                    f2FPay.TenantName = item.TenantName;
                    f2FPay.TenantValue = item.TenantValue;
                    f2FPay.CompanyID = companyId;
                    f2FPay.IsUnionPay = item.IsUnionPay;
                    f2FPays.Add(f2FPay);
                }
            }

            Save(paymentList, isFullSync, f2FPays);
            return true;

        }



        #region 保存数据

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="paymentTypes">结算方式实体</param>
        /// <param name="isFullSync">是否全量同步</param>
        /// <param name="f2FPays">反扫实体</param>
        public void Save(List<PaymentTypeEntity> paymentTypes, bool isFullSync, List<AtypeF2fPayEntity> f2FPays)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // One transaction covers the deletes and inserts for both tables, so a failure
                // rolls back all of them.
                var tran = conn.BeginTransaction();
                try
                {
                    // Payment types are replaced only when rows arrived. In that case every row of
                    // the company is deleted and the new list is inserted.
                    if (paymentTypes != null && paymentTypes.Any())
                    {
                        //删除之前的数据
                        DeleteExistPaymentType(conn, tran);
                        //保存
                        conn.Insert(paymentTypes, tran);
                    }
                    //反扫数据
                    if (isFullSync)
                    {
                        DeleteExistF2fPay(conn, tran);
                    }
                    //保存反扫数据
                    if (f2FPays != null && f2FPays.Any())
                    {
                        // When reverse-scan rows arrived they replace the company's existing ones.
                        // On a full sync this delete runs after the one above and finds those rows
                        // already gone.
                        DeleteExistF2fPay(conn, tran);
                        conn.Insert(f2FPays, tran);
                    }
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback undoes both tables' changes before the exception is rethrown.
                    tran.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 获取结算方式
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        private List<PaymentTypeEntity> GetExistsList(IDbConnection conn)
        {
            // Selects only id and modifiedtime of the company's payment types.
            var sql = "select id,modifiedtime from BF_PaymentType where companyid=@companyid";
            List<PaymentTypeEntity> res = conn.Query<PaymentTypeEntity>(sql, new { companyid = companyId }).ToList();
            return res;
        }
        /// <summary>
        /// 删除反扫数据
        /// </summary>
        /// <param name="conn"></param>
        private void DeleteExistF2fPay(IDbConnection conn, IDbTransaction tran)
        {
            // Removes all of the company's reverse-scan rows, whatever payment type they belong
            // to.
            var sql = "delete from BF_AtypeF2fPay where companyid=@companyid ";
            conn.Execute(sql, new { companyid = companyId }, tran);
        }
        /// <summary>
        /// 删除结算方式
        /// </summary>
        /// <param name="conn"></param>
        private void DeleteExistPaymentType(IDbConnection conn, IDbTransaction tran)
        {
            var sql = "delete from BF_PaymentType where companyid=@companyid ";
            conn.Execute(sql, new { companyid = companyId }, tran);
        }
        #endregion

        /// <summary>
        /// 根据Id获取结算方式实体
        /// </summary>
        /// <param name="atypeid"></param>
        /// <returns></returns>
        public PaymentTypeEntity GetPaymentTypeEntity(string atypeid)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {              
                // Filters by both company and ID. QueryFirstOrDefault gives null when no row
                // matches.
                var sql = "select * from BF_PaymentType where companyid=@companyid and id=@atypeid";
                PaymentTypeEntity res = conn.QueryFirstOrDefault<PaymentTypeEntity>(sql, new { companyid = companyId,atypeid = atypeid });
                return res;
            }
        }
    }
}
