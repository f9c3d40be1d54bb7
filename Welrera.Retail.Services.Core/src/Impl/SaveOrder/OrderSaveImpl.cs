/*
 * Saves a retail order (sale, return or draft) to the local database first and then, when the
 * server is reachable, pushes it to the cloud. Save first compares a rebuild flag with the
 * company's config value, and when the two disagree it asks the UI to log out instead of saving.
 * The local write runs in one transaction that rejects duplicate ids, replaces an old draft,
 * inserts header, details, payments and combos, bumps the daily number counter and logs an
 * operator event. Drafts are then uploaded synchronously, while sales and returns are uploaded on
 * a background task that Save does not wait for.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Common;
using PromotionPlanEntity = Welrera.Retail.Entity.PromotionPlanEntity;

namespace Welrera.Retail.Services.Core.Impl.SaveOrder
{
    /// <summary>
    /// The only instance state is VipNumberId, which is handed to RetailBillDraftBiz for draft
    /// uploads and for draft number updates.
    /// </summary>
    public class OrderSaveImpl : IStorage<OrderShowEntity>
    {
        /// <summary>
        /// Set by the caller before Save; it is read only when a RetailBillDraftBiz is constructed,
        /// and may be null.
        /// </summary>
        private string vipNumberId;
        public string VipNumberId
        {
            set { vipNumberId = value; }
            get { return vipNumberId; }
        }

        /// <summary>
        /// 离线保存
        /// </summary>
        /// <param name="orderShow"></param>
        /// <param name="needUpload"></param>
        /// <returns></returns>
        private bool OfflineSave(OrderShowEntity orderShow, bool needUpload)
        {
            // One connection and one transaction cover every step below; any exception, including
            // the validation throws, rolls everything back and makes the method return false
            // instead of throwing.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                IDbTransaction transaction = conn.BeginTransaction();
                try
                {
                    OrderEntity order = orderShow;
                    // The duplicate check runs before anything is written, so saving the same ID
                    // twice fails without touching the existing row.
                    bool haveOrder = CheckHaveOrder(order.ID, conn, order.CompanyID);
                    if (haveOrder)
                    {
                        throw new Exception("单据已经存在:" + order.ID);
                    }

                    // When a sale order replaces a draft (OldOrderId set), the draft's rows are
                    // removed inside this transaction, so a later failure restores them; returns
                    // never delete anything here.
                    if (!string.IsNullOrEmpty(order.OldOrderId) && order.OrderType == (int)EnumOrderType.SaleOrder)
                    {
                        DeleteOrder(order.OldOrderId, conn, order.CompanyID);
                    }

                    // With needUpload true, as Save passes it, UploadStatus stays as the caller
                    // set it; with false the order is stamped as already uploaded at the current
                    // local time.
                    if (!needUpload)
                    {
                        order.UploadStatus = (int)OrderShowUploadStatus.Uploaded;
                        order.UploadTime = DateTime.Now;
                    }
                    // The header is inserted before details are validated, and the check below
                    // relies on the rollback to undo this insert when it fails.
                    conn.Insert<OrderEntity>(order);


                    //订单编号
                    if (orderShow.NeedUpdateNum)
                        UpdateMaxNumber(conn, orderShow.CompanyID, orderShow.OrderType);

                    // Rejects an order with no detail lines, and a non-draft order with no
                    // payments unless its SettleTotal is 0. Example: a non-draft with SettleTotal
                    // 25 and no payments throws; the same order with SettleTotal 0, or saved as a
                    // draft, passes.
                    if (orderShow.OrderDetails.Count == 0 || (orderShow.OrderPayments.Count == 0 && order.SettleTotal != 0 && !orderShow.IsDraft))
                    {
                        throw new Exception("商品明细为空或支付金额有异常：" + orderShow.ID);
                    }

                    //更新单据详情，组合
                    conn.Insert(orderShow.OrderDetails);
                    conn.Insert(orderShow.OrderPayments);
                    conn.Insert(orderShow.OrderCombos);

                    // Exactly one operator log entry at most: the draft flag wins over the order
                    // type, and order types other than sale or return get no entry.
                    if (order.IsDraft)
                    {
                        OperatorEventLogHelper.WriteOperatoEventLog("新增零售挂单单据", OperatorEventLogEnum.Draft, conn);
                    }
                    else if (order.OrderType == (int)EnumOrderType.SaleOrder)
                    {
                        OperatorEventLogHelper.WriteOperatoEventLog("新增零售开单单据", OperatorEventLogEnum.Sale, conn);
                    }
                    else if ((EnumOrderType)order.OrderType == EnumOrderType.SaleReturn)
                    {
                        OperatorEventLogHelper.WriteOperatoEventLog("新增零售退货单据", OperatorEventLogEnum.SalesRefund, conn);
                    }

                    transaction.Commit();

                    return true;
                }
                catch (Exception ex)
                {
                    // The error is logged and swallowed, so callers see only false and cannot tell
                    // a duplicate id from a validation failure.
                    transaction.Rollback();
                    Loger.WriteErrorLog(ex.Message, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Keeps one counter per company, order type and day in BF_SysNumber. The first order of a
        /// day inserts a row with CurNumber 1, and each later one adds 1; for example, the third
        /// sale order today leaves CurNumber 3 with prefix LS-.
        /// </summary>
        private void UpdateMaxNumber(IDbConnection conn, string companyId, int orderType)
        {
            // Parsing the short date string drops the time of day. Its ToString() form is the
            // TodayStr key, so the lookup and the insert must format it the same way to hit the
            // same row.
            DateTime dt = DateTime.Parse(DateTime.Now.ToShortDateString());
            string sql = "SELECT * from BF_SysNumber where companyId=@companyid and TypeID=@ordertype and TodayStr=@nowDate limit 1";
            var sysnumse = conn.QueryFirstOrDefault<SysNumberEntity>(sql, new { companyid = companyId, ordertype = orderType, nowDate = dt.ToString() });
            if (sysnumse != null)
            {
                sysnumse.CurNumber += 1;
                conn.Update(sysnumse);
            }
            else
            {
                SysNumberEntity number = new SysNumberEntity();
                number.ID = Cuid.NewCuid();
                number.TypeID = orderType;
                number.CompanyID = companyId;
                number.TodayStr = dt.ToString();
                number.CurNumber = 1;
                // Every order type other than SaleOrder gets the LT- prefix.
                number.Prefix = orderType == (int)EnumOrderType.SaleOrder ? "LS-" : "LT-";
                conn.Insert(number);
            }
        }


        /// <summary>
        /// Uploads one order, grouped under its CreatorId, through OrderAddBiz. Exceptions do not
        /// escape: they become an AllFailed response carrying the order's LocalNumber and the
        /// message, so the caller can pass any result on to UpdateData.
        /// </summary>
        private AddOrdersResponse OnlineSave(OrderShowEntity order)
        {
            AddOrdersResponse response = new AddOrdersResponse();
            try
            {
                OrderAddBiz biz = new OrderAddBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID, null);

                var datas = new List<SyncUploadDataEntity<OrderShowEntity>>();
                datas.Add(new SyncUploadDataEntity<OrderShowEntity>() { ETypeID = order.CreatorId, Data = new List<OrderShowEntity> { order } });

                response = biz.SaveData(datas);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("保存订单失败", ex);
                response = new AddOrdersResponse()
                {
                    ResultType = SyncResultType.AllFailed,
                    FailedList = new List<SyncOrderFailedEntity>() { 
                        new SyncOrderFailedEntity(){
                            FailedType = 1,
                            LocalNumber = order.LocalNumber,
                            SyncMessage = ex.Message
                        }
                    }
                };
            }
            return response;
        }

        /// <summary>
        /// Returns true only if the local save committed and, for a draft uploaded while online,
        /// the draft upload also returned a response; a false from the rebuild checks means nothing
        /// was written.
        /// </summary>
        public bool Save(OrderShowEntity orderShowEntity)
        {

            SysConfigBiz sysbiz = new SysConfigBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
            // An empty rebuildflag skips both checks below, and saving goes ahead.
            string rebuildflag = sysbiz.GetRebuildFalg();

            var sysconstant = sysbiz.GetConfigRebuildflag(CurrentAuthHelper.CurrentUser.CompanyID);
            //系统重建了，需要重登陆
            if (!string.IsNullOrEmpty(rebuildflag) && sysconstant != null && rebuildflag != sysconstant.ConfigValue)
            {
                //通知登陆
                PluginMessage message = new PluginMessage
                {
                    Message = "loginoutflag",
                    UniqueMark = "UserExitPlugin"
                };
                // Sends a DataBaseRebuild message addressed to UserExitPlugin; the order is
                // dropped here, not queued.
                MessagerManager.SendMessage(new MainMessage { Sender = message, Type = MessageType.DataBaseRebuild });
                return false;
            }
            // Same notification when the flag is set but the company has no config row at all.
            if (!string.IsNullOrEmpty(rebuildflag) && sysconstant == null)
            {
                //通知登陆
                PluginMessage message = new PluginMessage
                {
                    Message = "loginoutflag",
                    UniqueMark = "UserExitPlugin"
                };
                MessagerManager.SendMessage(new MainMessage { Sender = message, Type = MessageType.DataBaseRebuild });
                return false;
            }


            // The local copy is committed before any online step, so it remains even if every
            // upload below fails.
            bool ok = OfflineSave(orderShowEntity, true);
            // When offline, or after a failed local save, nothing is uploaded and the local result
            // is returned as is.
            if (ok && ClientUtils.ServerConnected())
            {
                if (orderShowEntity.IsDraft)
                {

                    // Drafts are uploaded synchronously, so an upload failure can change the
                    // returned result.
                    RetailBillDraftBiz biz = new RetailBillDraftBiz(CurrentAuthHelper.CurrentUser.CompanyID, orderShowEntity.CreatorId, VipNumberId);
                    var respose = OnlineSaveRetailBillDraft(biz, orderShowEntity);
                    // A null response (no biz, or an exception during SaveData) makes the result
                    // false even though the local draft is already committed.
                    if (respose != null)
                    {
                        biz.UpdateData(respose, orderShowEntity);
                    }
                    else
                    {
                        ok = false;
                    }

                }
                else
                {
                    //开单,退货，异步上传数据
                    Task.Factory.StartNew(() =>
                    {
                        // This runs on a thread-pool task that is not awaited, so Save returns
                        // before the upload finishes. Errors here are only logged and never change
                        // Save's result, and CurrentAuthHelper is read when the task runs.
                        try
                        {
                            OrderAddBiz biz = new OrderAddBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID, null);
                            Loger.WriteErrorLog(string.Format("结算保存，单据编号：{0}，抵扣积分：{1}，积分抵扣金额：{2}，储值消费：{3}，赠送积分：{4}", orderShowEntity.LocalNumber, orderShowEntity.IntegralExchange, orderShowEntity.IntegralAmount, orderShowEntity.VipcardAmount, orderShowEntity.BonusPoints));

                            AddOrdersResponse respose = OnlineSave(orderShowEntity);
                            // Either the server's response or the AllFailed response built by
                            // OnlineSave is passed to UpdateData.
                            biz.UpdateData(respose);

                            //更新挂单单号
                            RetailBillDraftBiz drafBiz = new RetailBillDraftBiz(CurrentAuthHelper.CurrentUser.CompanyID, orderShowEntity.CreatorId, VipNumberId);
                            // Runs only after UpdateData returns; if either call throws, the catch
                            // below skips this step.
                            drafBiz.UpdateVchCode(orderShowEntity);
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteErrorLog("异步结算同步订单异常:", ex);
                        }
                    });
                }

            }

            return ok;
        }



        #region 辅助方法

        /// <summary>
        /// 更新单据保存标志
        /// </summary>
        /// <param name="orderShow"></param>
        private void UpadteSavingFlag(OrderShowEntity orderShow)
        {
            // Clears IsLocalSaving on the non-draft order row matching the id and company; draft
            // rows are left unchanged.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var sql = "update BF_Orders set IsLocalSaving=0 where id=@orderid and companyid=@companyid and IsDraft=0";
                conn.Execute(sql, new { orderid = orderShow.ID, companyid = orderShow.CompanyID });
            }
        }


        /// <summary>
        /// 在线保存挂单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private NewSaveRetailBillDrafResponse OnlineSaveRetailBillDraft(RetailBillDraftBiz biz, OrderShowEntity order)
        {
            // Returns null when biz is null or SaveData throws, and Save treats null as a failed
            // draft upload.
            NewSaveRetailBillDrafResponse response = null;

            if (biz == null)
            {
                return response;
            }

            try
            {
                var datas = new List<SyncUploadDataEntity<OrderShowEntity>>();
                datas.Add(new SyncUploadDataEntity<OrderShowEntity>() { ETypeID = order.CreatorId, Data = new List<OrderShowEntity> { order } });

                response = biz.SaveData(datas);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("保存订单失败", ex);
            }
            return response;
        }

        /// <summary>
        /// 是否有该单据
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="conn"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public bool CheckHaveOrder(string orderId, IDbConnection conn, string companyId)
        {
            // Uses the caller's connection, so the check sees the same database the following
            // insert writes to.
            var sql = "select * FROM BF_Orders where id=@id and companyId=@companyid;";
            var order = conn.QueryFirstOrDefault<OrderEntity>(sql, new { id = orderId, companyid = companyId });
            if (order != null) return true;
            else return false;
        }

        /// <summary>
        /// 是否有微信开单记录
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="userCode"></param>
        /// <param name="conn"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public bool CheckHaveWxOrder(string orderId, string userCode, IDbConnection conn, string companyId)
        {
            // An empty or null userCode returns false without querying.
            if (string.IsNullOrEmpty(userCode))
            {
                return false;
            }

            // Matches on company and wxordercode only.
            var sql = "select * FROM BF_Orders where companyId=@companyid and wxordercode = @wxordercode;";
            var order = conn.QueryFirstOrDefault<OrderEntity>(sql, new
            {
                id = orderId,
                companyid = companyId,
                wxordercode = userCode
            });

            if (order != null) return true;
            else return false;

        }

        /// <summary>
        /// 删除挂单
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="conn"></param>
        /// <param name="companyId"></param>
        private void DeleteOrder(string orderId, IDbConnection conn, string companyId)
        {
            // The header row is deleted only while it is still a draft, whereas detail and combo
            // rows are deleted by OrderID alone; payment rows are left as they are.
            var sql = @"delete FROM BF_Orders where id=@id and IsDraft=1 and companyId=@companyid;
                                     delete from BF_OrderDetail where OrderID=@id and companyId=@companyid;
                                     delete from BF_OrderCombos where OrderID=@id and companyId=@companyid;
                                      ";
            conn.Execute(sql, new { id = orderId, companyid = companyId });
        }

        /// <summary>
        /// 获取促销原因
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public List<PromotionPlanEntity> GetPromoPlanModel(ulong ID)
        {
            // Opens its own connection and filters by the signed-in user's company; returns an
            // empty list when no plan matches.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {

                string query1 = "SELECT * from BF_PromotionPlan as p where p.Vchcode ==@Vchcode  and companyId=@companyid";

                return conn.Query<PromotionPlanEntity>(query1, new { companyid = CurrentAuthHelper.CurrentUser.CompanyID, Vchcode = ID }).ToList();
            }

        }

        #endregion
    }
}
