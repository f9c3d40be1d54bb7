/*
 * Uploads locally saved draft orders to the server and records the voucher codes it returns.
 * QueryNeedSyncData reads drafts with UploadStatus=0 and groups them by creator. SaveData sends
 * one request per group and collects the successful bills into uploadOrders. UpdateData then pairs
 * each order with its bill by position, so it must run after SaveData on the same instance. The
 * two-argument UpdateData records the server code for one order saved online. UpdateVchCode tells
 * the server that a draft has become a bill, either inline or on a background task.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 零售挂单（暂存单）上传：离线挂单由同步补传，结算后通知服务端挂单已制单
    /// </summary>
    public class RetailBillDraftBiz : CommEntityUploadBiz<List<SyncUploadDataEntity<OrderShowEntity>>, NewSaveRetailBillDrafResponse>
    {
        private string loginUserId;
        private string vipNumberId;
        /// <summary>
        /// Stays false unless the four-argument constructor is used.
        /// </summary>
        private bool isAsync;
        /// <summary>
        /// 本次上传成功的挂单，顺序与返回的SuccessedBills一致
        /// </summary>
        private List<OrderShowEntity> uploadOrders = new List<OrderShowEntity>();

        public RetailBillDraftBiz(string companyId, string loginUserId)
            : base(companyId)
        {
            this.loginUserId = loginUserId;
        }

        /// <summary>
        /// vipNumberId becomes VipCardID on every draft this instance builds. When it is null or
        /// non-numeric, it becomes 0.
        /// </summary>
        public RetailBillDraftBiz(string companyId, string loginUserId, string vipNumberId)
            : this(companyId, loginUserId)
        {
            this.vipNumberId = vipNumberId;
        }

        /// <summary>
        /// isAsync为true时UpdateVchCode在后台任务中执行
        /// </summary>
        public RetailBillDraftBiz(string companyId, string loginUserId, string vipNumberId, bool isAsync)
            : this(companyId, loginUserId, vipNumberId)
        {
            this.isAsync = isAsync;
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.BillAdd; }
        }

        /// <summary>
        /// All pending drafts are handled in a single pass, so the sync always sees exactly one
        /// page.
        /// </summary>
        public override int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity)
        {
            return 1;
        }

        /// <summary>
        /// 未上传的挂单，按制单人分组；没有时返回null
        /// </summary>
        public override List<SyncUploadDataEntity<OrderShowEntity>> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Ordering by CreateTime keeps each creator's drafts in creation order within its
                // group.
                string sql = "select * from BF_Orders where companyid=@companyid and UploadStatus=0 and isdraft=1 order by CreateTime asc";
                var orderList = conn.Query<OrderShowEntity>(sql, new { companyid = companyId }).ToList();
                if (orderList.Count == 0)
                {
                    return null;
                }
                var groupData = new List<SyncUploadDataEntity<OrderShowEntity>>();
                orderList.ForEach(order =>
                {
                    // Each draft loads its details, combos and work shift with separate queries on
                    // the one open connection. A missing shift leaves WorkShift null.
                    order.OrderDetails = conn.Query<OrderDetailEntity>("select * from BF_OrderDetail where companyid=@companyid and orderid=@orderid", new { companyid = companyId, orderid = order.ID }).ToList();
                    order.OrderCombos = conn.Query<OrderCombosEntity>("select * from BF_OrderCombos where companyid=@companyid and orderid=@orderid", new { companyid = companyId, orderid = order.ID }).ToList();
                    order.WorkShift = conn.QueryFirstOrDefault<WorkShiftsEntity>("select * from BF_WorkShifts where companyid=@companyid and id=@id", new { companyid = companyId, id = order.WorkID });
                    // Groups are keyed by CreatorId. For example, drafts from creators A, B, A
                    // give two groups: A holds the first and third drafts, B holds the second.
                    var dataEntity = groupData.Find(m => m.ETypeID == order.CreatorId);
                    if (dataEntity == null)
                    {
                        dataEntity = new SyncUploadDataEntity<OrderShowEntity> { ETypeID = order.CreatorId, Data = new List<OrderShowEntity>() };
                        groupData.Add(dataEntity);
                    }
                    dataEntity.Data.Add(order);
                });
                return groupData;
            }
        }

        /// <summary>
        /// 每组一次请求（central.order.newsaveretailbilldraf），用制单人的token
        /// </summary>
        public override NewSaveRetailBillDrafResponse SaveData(List<SyncUploadDataEntity<OrderShowEntity>> groupData)
        {
            // Starts from an empty list, so a result exists even when no group succeeds.
            // TotalResults becomes the success count summed over all groups.
            var response = new NewSaveRetailBillDrafResponse { SuccessedBills = new List<DraftBillEntity>() };
            // Cleared so that a reused instance does not pair bills with drafts from an earlier
            // run.
            uploadOrders.Clear();
            foreach (var item in groupData)
            {
                var request = new NewSaveRetailBillDrafRequest
                {
                    BillDraftLst = item.Data.Select(BuildDraftEntity).ToList(),
                    PageNo = 1,
                    PageSize = item.Data.Count
                };
                // Each group is sent with the auth data looked up by the group's creator ID.
                var result = ClientExcute(request, GetAuthData(item.ETypeID));
                if (result.Response != null && result.Response.SuccessedBills != null)
                {
                    response.SuccessedBills.AddRange(result.Response.SuccessedBills);
                    // Drafts are recorded by position. With 3 drafts and 2 returned bills, the
                    // first two drafts are paired with those bills. The third keeps UploadStatus=0
                    // and is read again by the next sync.
                    uploadOrders.AddRange(item.Data.Take(result.Response.SuccessedBills.Count));
                }
            }
            response.TotalResults = response.SuccessedBills.Count;
            return response;
        }

        public override void UpdateData(NewSaveRetailBillDrafResponse result)
        {
            // Bounding the loop by both counts stops the index from running past the shorter list.
            for (int i = 0; i < result.SuccessedBills.Count && i < uploadOrders.Count; i++)
            {
                UpdateDraft(uploadOrders[i], result.SuccessedBills[i]);
            }
        }

        /// <summary>
        /// 在线挂单保存后，记下服务端单据编号并标记已上传
        /// </summary>
        public void UpdateData(NewSaveRetailBillDrafResponse result, OrderShowEntity order)
        {
            // Only the first returned bill is used, and it is matched to the given order.
            if (result.SuccessedBills != null && result.SuccessedBills.Count > 0)
            {
                UpdateDraft(order, result.SuccessedBills[0]);
            }
        }

        /// <summary>
        /// 挂单结算后，通知服务端该单据编号的挂单已制单；编号为空或非数字时不请求
        /// </summary>
        public void UpdateVchCode(OrderShowEntity order)
        {
            ulong vchCode;
            // TryParse fails on null, empty or non-numeric codes, and a parsed 0 is also skipped,
            // so no request is sent in those cases.
            if (!ulong.TryParse(order.VchCode, out vchCode) || vchCode == 0)
            {
                return;
            }
            var request = new UpdateRetailBillDrafRequest
            {
                VchCodeList = new List<ulong> { vchCode },
                IsCreatedBill = true,
                PageNo = 1,
                PageSize = 1
            };
            // A new client is created for each call instead of reusing the base class's client.
            var client = Utils.ClientUtils.CreateClient();
            // The token is read here on the calling thread, before any background task starts. The
            // response is not inspected in either branch.
            string token = CurrentAuthHelper.CurrentUser.AuthToken;
            if (isAsync)
            {
                Task.Factory.StartNew(() => client.Execute(request, token));
            }
            else
            {
                client.Execute(request, token);
            }
        }

        private void UpdateDraft(OrderShowEntity order, DraftBillEntity bill)
        {
            // Also sets the code on the in-memory order, so the caller sees the server's code
            // without reloading the order.
            order.VchCode = bill.VchCode.ToString();
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Marks the row as uploaded and stamps it with local time. The row is matched by
                // both ID and company.
                string sql = "update BF_Orders set VchCode=@vchcode,UploadStatus=1,UploadTime=@uploadTime where id=@id and companyid=@companyid";
                conn.Execute(sql, new { vchcode = order.VchCode, uploadTime = DateTime.Now, id = order.ID, companyid = order.CompanyID });
            }
        }

        private RetailBillDrafEntity BuildDraftEntity(OrderShowEntity order)
        {
            // ID fields pass through ToULong, so null or non-numeric IDs become 0. A missing work
            // shift gives StoreID and PosID of 0. OrderDetails and OrderCombos must be non-null,
            // which QueryNeedSyncData ensures for synced drafts.
            return new RetailBillDrafEntity
            {
                VchCode = ToULong(order.VchCode),
                Number = order.LocalNumber,
                VchType = order.OrderType,
                Date = order.CreateTime,
                Comment = order.Comment,
                StoreID = order.WorkShift == null ? 0 : ToULong(order.WorkShift.StoreID),
                PosID = order.WorkShift == null ? 0 : ToULong(order.WorkShift.POSId),
                WorkShiftID = ToULong(order.WorkID),
                EtypeID = ToULong(order.ETypeId),
                InputNo = ToULong(order.CreatorId),
                Total = order.Total,
                VipCardAmount = order.VipcardAmount,
                IntegralAmount = order.IntegralAmount,
                IntegralExchange = order.IntegralExchange,
                SettleTotal = order.SettleTotal,
                Preference = order.Preference,
                VipDiscount = order.Discount,
                VipCardID = ToULong(vipNumberId),
                Details = order.OrderDetails.Select(d => new RetailBillDrafDetailEntity
                {
                    PtypeID = ToULong(d.PTypeID),
                    SkuID = ToULong(d.SkuID),
                    Qty = d.Qty,
                    Price = d.Price,
                    Total = d.Total,
                    Discount = d.Discount,
                    DpPrice = d.AssPrice,
                    DpTotal = d.DpTotal,
                    AssQty = d.AssQty,
                    AssDpPrice = d.DisPrice,
                    AssPrice = d.AssPrice,
                    Unit = d.Unit,
                    UnitRate = d.UnitRate,
                    Comment = d.Comment,
                    DlyComboID = ToULong(d.OrderComboID),
                    IsCombo = d.IsCombo,
                    IsGift = d.IsGift,
                    SaleQty = d.Qty,
                    Snno = d.Snno,
                    PromoDlyorder = ToULong(d.PromoDlyOrder),
                    IsBarcodeScale = d.IsBarcodeScale
                }).ToList(),
                Combos = order.OrderCombos.Select(c => new RetailBillDrafComboEntity
                {
                    Comboid = ToULong(c.ComboID),
                    Qty = c.Qty
                }).ToList()
            };
        }

        /// <summary>
        /// Returns 0 when parsing fails. For example, "123" gives 123, while "abc", "-5" and null
        /// all give 0.
        /// </summary>
        private static ulong ToULong(string value)
        {
            ulong result;
            ulong.TryParse(value, out result);
            return result;
        }
    }
}
