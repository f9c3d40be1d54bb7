/*
 * Wraps four transfer order operations around the sync biz classes: listing orders, listing one
 * order's lines, saving an order and confirming one. Each method first checks the server
 * connection. It then builds a new SyncFactory and a biz object seeded with the factory's company
 * id, and runs it through SyncData with isFullSync false. Failed checks and caught exceptions
 * become a logged null or false. The two queries read the downloaded rows back from the biz and
 * number them, while save and confirm report failure text through errMsg. Nothing is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common;

namespace Welrera.Retail.Services.Core.Biz
{
    public class AllotOrderManagerBiz
    {
        public AllotOrderManagerBiz()
        {

        }

        /// <summary>
        /// 获取调拨单
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DlyndxEntity> GetAllotOrders(DateTime? startTime, DateTime? endTime, int status = 0, string orderNumber = null)
        {
            // Offline returns null before any factory or biz is built, the same value used for
            // every other failure here.
            if (!Utils.ClientUtils.ServerConnected())
            {
                Loger.WriteErrorLog("调拨单---获取订单通数据时网络未连接！");
                return null;
            }

            // With no start time given, unaudited orders (status 0) look back three months and any
            // other status looks back seven days.
            if (startTime == null && status == 0)
            {
                startTime = DateTime.Now.AddMonths(-3);
            }
            else if (startTime == null && status != 0)
            {
                startTime = DateTime.Now.AddDays(-7);
            }

            // The end time defaults on its own, so a caller who passes only a start time gets a
            // window ending now.
            if (endTime == null)
            {
                endTime = DateTime.Now;
            }

            // Starts as an empty list, so a successful sync that collected no rows returns empty
            // rather than null, leaving null to mean failure.
            List<DlyndxEntity> lstAllotOrders = new List<DlyndxEntity>();

            try
            {
                AllotOrderDownloadBiz biz = null;

                var synFactory = new SyncFactory();
                // Only non-zero statuses get a page callback; its condition matches page 5 when
                // more than 5 pages exist.
                if (status == 0)
                {
                    biz = new AllotOrderDownloadBiz(synFactory.companyId, synFactory.authToken);
                }
                else
                {
                    // The callback only reassigns its own parameter, so it cannot change the
                    // caller's page index.
                    biz = new AllotOrderDownloadBiz(synFactory.companyId, synFactory.authToken, (currentIndex, totalPage) =>
                    {
                        if (currentIndex == 5 && totalPage > 5)
                        {
                            currentIndex = 100000;

                        }
                    });
                }

                biz.request = new CentralApiSdk.Request.QueryAllotOrderRequest();
                biz.request.OrderNumber = orderNumber;
                // .Value cannot throw here because both times were given defaults above.
                biz.request.StartTime = startTime.Value;
                biz.request.EndTime = endTime.Value;
                biz.request.AuditState = status;
                biz.request.StordId = Common.Business.CurrentAuthHelper.CurrentUser.StoreID;

                // The second argument false is passed as isFullSync.
                SyncResultEntity result = synFactory.SyncData(biz, false);
                // A failed sync returns null and drops any rows collected before the failure.
                if (!result.IsSuccessed)
                {
                    Loger.WriteErrorLog("调拨单--调用接口获取数据出错，错误 ：" + result.ResMessage);
                    return null;
                }

                // Index is one-based and follows download order, so the first order gets 1.
                if (biz.lstEntities != null)
                {
                    // The biz's own list is returned, so the Index values are written onto the
                    // same objects it holds; three orders come back numbered 1, 2 and 3.
                    lstAllotOrders = biz.lstEntities;
                    for (int i = 0; i < lstAllotOrders.Count; i++)
                    {
                        lstAllotOrders[i].Index = i + 1;
                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try, from creating the factory to numbering the rows,
                // is logged and yields null.
                Loger.WriteErrorLog("调拨单--调用接口获取调拨单数据出错", ex);
                return null;
            }

            return lstAllotOrders;
        }


        /// <summary>
        /// 获取调拨详单
        /// </summary>
        /// <param name="vchCode"></param>
        /// <returns></returns>
        public List<DlyTransEntity> GetAllotDetailOrders(string vchCode)
        {
            if (!Utils.ClientUtils.ServerConnected())
            {
                Loger.WriteErrorLog("调拨单---获取订单通数据时网络未连接！");
                return null;
            }

            // Checked before a factory is built, so a null or empty code sends no request.
            if (string.IsNullOrEmpty(vchCode))
            {
                Loger.WriteErrorLog("调拨单--查询明细单出错，VchCode为空！");
                return null;
            }


            List<DlyTransEntity> lstAllotDetailOrders = null;

            try
            {
                var synFactory = new SyncFactory();
                AllotOrderDetailDownloadBiz biz = new AllotOrderDetailDownloadBiz(synFactory.companyId, synFactory.authToken);
                biz.request = new CentralApiSdk.Request.QueryAllotOrderDetailRequest();
                biz.request.vchCode = vchCode;

                SyncResultEntity result = synFactory.SyncData(biz, false);
                if (!result.IsSuccessed)
                {
                    Loger.WriteErrorLog("调拨单--调用接口出错，错误：" + result.ResMessage);
                    return null;
                }

                lstAllotDetailOrders = biz.lstEntities;
                // lstEntities is still null when the detail biz never saved a page or cleared the
                // list on a failed response; both are logged here as empty data. An empty list, by
                // contrast, passes through and is returned as is.
                if (lstAllotDetailOrders == null)
                {
                    Loger.WriteErrorLog("调拨单--调用接口获取数据为空！");
                    return null;
                }

                for (int i = 0; i < lstAllotDetailOrders.Count; i++)
                {
                    // Each property whose id is "0" is cleared independently of the others.
                    if (lstAllotDetailOrders[i].Prop1ID == "0")
                        lstAllotDetailOrders[i].Prop1ID = null;
                    if (lstAllotDetailOrders[i].Prop2ID == "0")
                        lstAllotDetailOrders[i].Prop2ID = null;
                    if (lstAllotDetailOrders[i].Prop3ID == "0")
                        lstAllotDetailOrders[i].Prop3ID = null;
                    // For example, a first line with Prop1ID "0" and Prop2ID "5" leaves with
                    // Prop1ID null, Prop2ID "5" and Index 1.
                    lstAllotDetailOrders[i].Index = i + 1;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("调拨单--调用接口出错", ex);
                return null;
            }

            return lstAllotDetailOrders;
        }

        /// <summary>
        /// 保存调拨
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool SaveAllotOrder(DlyndxEntity entity, out string errMsg)
        {
            // errMsg stays empty on success; as an out parameter it is set before any return.
            errMsg = string.Empty;

            if (!Utils.ClientUtils.ServerConnected())
            {
                // Only this failure branch sets errMsg; the null-entity branch returns false with
                // errMsg still empty.
                errMsg = "离线不支持调拨管理";
                Loger.WriteErrorLog("调拨单---获取订单通数据时网络未连接！");
                return false;
            }

            if (entity == null)
            {
                Loger.WriteErrorLog("调拨单--保存数据出错，实体为空！");
                return false;
            }

            try
            {
                var synFactory = new SyncFactory();
                // AllotOrderSyncBiz takes only the company id and looks up the token itself from
                // the current user's ID while uploading.
                AllotOrderSyncBiz biz = new AllotOrderSyncBiz(synFactory.companyId);
                biz.AllotEntity = entity;

                SyncResultEntity result = synFactory.SyncData(biz, false);
                if (!result.IsSuccessed)
                {
                    // The caller gets the message formatted by FormartErrorMsg, while the log
                    // keeps the raw text.
                    errMsg = Common.Utils.ErrorMessageUtils.FormartErrorMsg(result.ResMessage);
                    Loger.WriteErrorLog(result.ResMessage);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // A caught exception's message goes into errMsg without that formatting.
                errMsg = ex.Message;
                Loger.WriteErrorLog("调拨单出错", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 确认调拨单
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool ConfirmAllotOrder(DlyndxEntity entity, out string errMsg)
        {
            errMsg = string.Empty;
            // A lost connection returns false with an empty errMsg, so callers cannot tell it
            // apart from a null entity by message.
            if (!Utils.ClientUtils.ServerConnected())
            {
                Loger.WriteErrorLog("调拨单---获取订单通数据时网络未连接！");
                return false;
            }

            // Checked only after the connection, so a null entity while offline is logged as the
            // offline case.
            if (entity == null)
            {
                Loger.WriteErrorLog("调拨单--确认数据出错，实体为空！");
                return false;
            }

            try
            {
                var synFactory = new SyncFactory();
                // The token is passed as null here, unlike the download paths, which pass the
                // factory's auth token.
                AllotOrderConfirmBiz biz = new AllotOrderConfirmBiz(synFactory.companyId, null);
                biz.AllotEntity = entity;

                SyncResultEntity result = synFactory.SyncData(biz, false);
                if (!result.IsSuccessed)
                {
                    // Same split as saving: formatted text for the caller, raw message in the log.
                    errMsg = Common.Utils.ErrorMessageUtils.FormartErrorMsg(result.ResMessage);
                    Loger.WriteErrorLog("调拨单--调用接口确认订单出错，错误 ：" + result.ResMessage);
                    return false;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                Loger.WriteErrorLog("调拨单--调用接口确认订单出错", ex);
                return false;
            }
            // True only when SyncData reported success and nothing was thrown.
            return true;
        }
    }
}
