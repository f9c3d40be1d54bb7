/*
 * Queries, adds, modifies and deletes purchase-goods orders for the current store through the
 * central API client, and bumps a local daily order counter after a successful add. The
 * constructor captures the client, store ID and auth token once, and every call reuses them. The
 * list query throws on failure, while add, modify and delete log the error and return it as a
 * string taken from the shared rstMsg field.
 */
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using System.Data;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Dapper;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    public class QueryPurchaseGoods
    {

        private IWelreraClient client;

        /// <summary>
        /// Converted from the current user's StoreID at construction, so this instance does not see
        /// later changes to the user.
        /// </summary>
        ulong storeid = 0;

        /// <summary>
        /// Shared by all calls, so when a response is null, add, modify and delete return the text
        /// left by an earlier call, or an empty string.
        /// </summary>
        string rstMsg = string.Empty;

        private string userToken = string.Empty;

        public QueryPurchaseGoods()
        {
             client = ClientUtils.CreateClient();
             storeid = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);

             userToken = CurrentAuthHelper.CurrentUser.AuthToken;
        }
        public List<PurchaseGoodsEntity> QueryPurchaseGoodsList(string number, int auditOver, int orderOver, DateTime startTime, DateTime endTime)
        {
            List<PurchaseGoodsEntity> pgList = new List<PurchaseGoodsEntity>();
            try
            {
                GetPurchaseGoodsInfoRequest GetPGRequest = new GetPurchaseGoodsInfoRequest();
                GetPGRequest.AuditOver = auditOver;
                GetPGRequest.Number = number;
                GetPGRequest.OrderOver = orderOver;
                GetPGRequest.StartTime = startTime;
                GetPGRequest.EndTime = endTime;
                GetPGRequest.StoreId = storeid;
                GetPGRequest.Vchtype = (int)VchTypes.RetailPurchaseGoods;

                // Status true returns the API list, Status false throws, and a null result or
                // response returns the empty list.
                var rst = client.Execute(GetPGRequest, userToken);
                if (rst != null && rst.Response != null && rst.Response.Status)
                {
                    pgList = rst.Response.PGoodsList;
                }

                if (rst != null && rst.Response != null && !rst.Response.Status)
                {
                    // This throw is caught below, so the caller gets the prefixed message: for a
                    // ResultMsg of "X", the text is the query prefix followed by "X".
                    throw new Exception(rst.Response.ResultMsg);
                }
                return pgList;
            }
            catch (Exception ex)
            {
                rstMsg = "要货单查询异常：" + ex.Message;
                throw new Exception(rstMsg);
            }
        }

        public string AddPurchaseGoods(PurchaseGoodsEntity pgEntity)
        {
            try
            {
                AddPurchaseGoodsInfoRequest addPGReq = new AddPurchaseGoodsInfoRequest();
                addPGReq.storeId = storeid;
                addPGReq.pgEntity = pgEntity;
                var rst = client.Execute(addPGReq, userToken);

                // The counter is bumped only when Status is true, and a database failure inside it
                // is caught below and returned as the add's error even though the API reported
                // success.
                if (rst != null && rst.Response != null && rst.Response.Status)
                {
                    //更新本地单据号
                    UpdateMaxNumber(CurrentAuthHelper.CurrentUser.CompanyID, 62);
                }

                //从响应中获取信息
                if (rst != null && rst.Response != null)
                {
                    rstMsg = rst.Response.ResultMsg;
                    // When IsError is set, the client's ErrorMessage replaces ResultMsg.
                    if (rst.IsError) rstMsg = rst.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become the returned text instead of propagating to the caller.
                Loger.WriteErrorLog("新增要货单异常:", ex);
                rstMsg = "新增要货单异常：" + ex.Message;
            }
            return rstMsg;
        }

        public string ModifyPurchaseGoods(PurchaseGoodsEntity pgEntity)
        {
            try
            {
                ModifyPurchaseGoodsInfoRequest ctrl = new ModifyPurchaseGoodsInfoRequest();
                ctrl.storeId = storeid;
                ctrl.pgEntity = pgEntity;

                // Unlike add, a successful modify leaves the local order counter untouched.
                var rst = client.Execute(ctrl, userToken);

                    //从响应中获取信息
                if (rst != null && rst.Response != null)
                {
                    rstMsg = rst.Response.ResultMsg;
                    if (rst.IsError) rstMsg = rst.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("修改要货单异常:", ex);
                rstMsg = "修改要货单异常：" + ex.Message;
            }

            return rstMsg;
        }

        public string DeletePurchaseGoods(ulong vchcode)
        {
            try
            {
                DeletePurchaseGoodsInfoRequest dpgRequest = new DeletePurchaseGoodsInfoRequest();
                dpgRequest.StoreId = storeid;
                dpgRequest.Vchcode = vchcode;

                var rst = client.Execute(dpgRequest, userToken);

                //从响应中获取信息
                if (rst != null && rst.Response != null)
                {
                    rstMsg = rst.Response.ResultMsg;
                    if (rst.IsError) rstMsg = rst.ErrorMessage;
                }
            }
            catch (Exception ex)
            {

                // As with add and modify, the error is logged and returned as text rather than
                // rethrown.
                Loger.WriteErrorLog("要货单删除异常:", ex);
                rstMsg = "要货单删除异常:" + ex.Message;
            }
            return rstMsg;
        }

        /// <summary>
        /// 更新单据号
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="orderType"></param>
        private void UpdateMaxNumber(string companyId, int orderType)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Round-trips through the short date string to drop the time of day, so every call
                // on one day uses the same date. The parse follows the current culture.
                DateTime Now = DateTime.Parse(DateTime.Now.ToShortDateString());
                string sql = "SELECT * from BF_SysNumber where companyId=@companyid and TypeID=@ordertype and TodayStr=@nowDate limit 1";
                // Looks up at most one counter row for this company, order type and day.
                SysNumberEntity sysNumberEntity = conn.QueryFirstOrDefault<SysNumberEntity>(sql, new { companyid = companyId, ordertype = orderType, nowDate = Now });
                if (sysNumberEntity != null)
                {
                    // An existing row for the day is incremented and written back, so a CurNumber
                    // of 1 becomes 2.
                    sysNumberEntity.CurNumber++;
                    conn.Update(sysNumberEntity);
                }
                else
                {
                    // With no row found, a new one starts at CurNumber 1 with a fresh Cuid ID and
                    // the YHD- prefix, and TodayStr stores the date through ToString.
                    sysNumberEntity = new SysNumberEntity();
                    sysNumberEntity.ID = Cuid.NewCuid();
                    sysNumberEntity.TypeID = orderType;
                    sysNumberEntity.CompanyID = companyId;
                    sysNumberEntity.TodayStr = Now.ToString();
                    sysNumberEntity.CurNumber = 1;
                    sysNumberEntity.Prefix = "YHD-";
                    conn.Insert(sysNumberEntity);
                }
            }
        }
       
    }

}
