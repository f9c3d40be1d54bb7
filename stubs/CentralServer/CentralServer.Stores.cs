// Stand-in for the central back-office server (continued): the store jobs' methods — store stock, transfers,
// in/out plans, e-shop orders and purchase requests — served from its data file and what the till sends.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using Newtonsoft.Json;

namespace CentralServerStub
{
    public partial class CentralServer
    {
        /// <summary>门店上传的要货单</summary>
        public List<PurchaseGoodsEntity> PurchaseGoods { get; } = new List<PurchaseGoodsEntity>();

        /// <summary>
        /// 门店业务的接口；数据文件里没有日期的调拨单、出入库计划单、网店订单记为替身启动时所开，好落在前台的默认时间段里
        /// </summary>
        private void AddStoreMethods()
        {
            var now = DateTime.Now;
            Data.AllotOrders.Where(o => o.Date == default(DateTime)).ToList().ForEach(o => o.Date = now);
            Data.TransBills.Where(b => b.date == default(DateTime)).ToList().ForEach(b => b.date = now);
            Data.EshopOrders.Where(o => o.TradeCreateTime == null).ToList().ForEach(o => o.TradeCreateTime = now);
            int total;
            methods["central.storegoodsstockfromdms.getgoodsstock"] = f => new GetGoodsStockResponse { Status = true, GoodsStocks = Page(Data.StoreStocks.Select(ToStock).Where(s => (Id(f, "storeid") == 0 || s.StoreId == Id(f, "storeid")) && IsStockWanted(s, f)), f, out total), TotalResults = total };
            methods["central.ptype.getgoodstock"] = f =>
            {
                var stock = Data.StoreStocks.FirstOrDefault(s => s.StoreId == Id(f, "storeid") && s.PtypeId == Id(f, "ptypeid") && s.SkuId == Id(f, "skuid"));
                return new GoodStockResponse { Successed = true, StockNum = stock == null ? 0 : stock.Qty, StockPrice = stock == null ? 0 : stock.Price, TotalResults = stock == null ? 0 : 1 };
            };
            methods["central.allotorder.queryallotorder"] = f => new QueryAllotOrderResponse { IsSuccess = true, lstEntities = Page(Data.AllotOrders.Where(o => IsAllotWanted(o, f)).OrderByDescending(o => o.Date), f, out total), TotalResults = total };
            methods["central.allotorder.queryallotorderdetail"] = f =>
            {
                var order = Data.AllotOrders.FirstOrDefault(o => o.Vchcode == Id(f, "vchcode"));
                return order == null ? new QueryAllotOrderDetailResponse { IsSuccess = false, ErrorMsg = "调拨单不存在" } : new QueryAllotOrderDetailResponse { IsSuccess = true, lstEntities = order.lstDetailPTypes };
            };
            methods["central.allotorder.addallotorder"] = SaveAllotOrder;
            methods["central.allotorder.confirmallotorder"] = ConfirmAllotOrder;
            methods["central.order.gettransbills"] = f => new GetTransBillsResponse { TransBills = Page(Data.TransBills.Where(b => IsTransBillWanted(b, f)).OrderByDescending(b => b.date), f, out total), TotalResults = total };
            methods["central.order.gettransbilldetail"] = f => new GetTransBillDetailResponse { TransBill = Data.TransBills.FirstOrDefault(b => b.vchcode == Id(f, "vchcode") && (Id(f, "storeid") == 0 || b.storeid == Id(f, "storeid"))) };
            methods["central.order.transbillsconfirm"] = ConfirmTransBills;
            methods["central.eshop.eshopdeliverquery"] = f =>
            {
                var query = JsonConvert.DeserializeObject<EshopDeliverQueryParam>(f["queryparam"]);
                var list = Page(Data.EshopOrders.Where(o => IsEshopOrderWanted(o, query)).OrderByDescending(o => o.TradeCreateTime), f, out total);
                // 回复去掉门店、提货码等只在服务器上的字段
                return new EshopDeliverQueryResponse { IsSuccess = true, DeliverBillList = JsonConvert.DeserializeObject<List<EshopDeliverEntity>>(JsonConvert.SerializeObject(list)), TotalResults = total };
            };
            methods["central.eshop.eshopdeliversend"] = SendEshopOrder;
            methods["central.eshop.freightget"] = f => new FreightGetResponse { FreightInfos = Data.Freights };
            methods["central.eshop.eshopdelivermodifyfreight"] = f =>
            {
                string tradeId;
                var error = ModifyEshopOrder(f, out tradeId, o =>
                {
                    if (!Data.Freights.Any(x => x.Id == Id(f, "freightid")))
                    {
                        return "物流公司不存在";
                    }
                    o.FreightId = Id(f, "freightid");
                    o.FreightBillNo = f["freightbillno"];
                    o.ProcessStatus = EshopDeliveryProcessStatus.Sent;
                    o.DeliverTime = DateTime.Now;
                    return null;
                });
                return new EShopDeliverModifyFreightResponse { IsSuccess = error == null, TradeId = tradeId, ErrMsg = error ?? "" };
            };
            methods["central.eshop.eshopdelivermodifysendtype"] = f =>
            {
                string tradeId;
                var error = ModifyEshopOrder(f, out tradeId, o =>
                {
                    o.StoreId = 0;
                    return null;
                });
                return new EShopDeliverModifySendTypetResponse { IsSuccess = error == null, TradeId = tradeId, ErrMsg = error ?? "" };
            };
            methods["central.eshop.eshopdelivermodifystore"] = f =>
            {
                string tradeId;
                var error = ModifyEshopOrder(f, out tradeId, o =>
                {
                    var store = Data.Stores.FirstOrDefault(s => s.StoreID.ToString() == f["storecode"] || s.StoreCode == f["storecode"]);
                    if (store == null || store.StoreID == o.StoreId)
                    {
                        return "门店不存在或为本店";
                    }
                    o.StoreId = store.StoreID;
                    return null;
                });
                return new EShopDeliverModifyStoreResponse { IsSuccess = error == null, TradeId = tradeId, ErrMsg = error ?? "" };
            };
            methods["central.purchasegoods.getpurchasegoodsinfo"] = f => new GetPurchaseGoodsInfoResponse { Status = true, ResultMsg = "", PGoodsList = Page(PurchaseGoods.Where(p => IsPurchaseWanted(p, f)).OrderByDescending(p => p.Date), f, out total), TotalResults = total };
            methods["central.purchasegoods.addpurchasegoodsinfo"] = AddPurchase;
            methods["central.purchasegoods.modifypurchasegoodsinfo"] = f => ChangePurchase(f, JsonConvert.DeserializeObject<PurchaseGoodsEntity>(f["pgentity"]));
            methods["central.purchasegoods.deletepurchasegoodsinfo"] = f => ChangePurchase(f, null);
        }

        private static bool Contains(string text, string part)
        {
            return string.IsNullOrEmpty(part) || (text ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// 日期在 startKey 那天～endKey 那天之内（按天，缺省为不限）
        /// </summary>
        private static bool InRange(DateTime date, NameValueCollection f, string startKey, string endKey)
        {
            DateTime start, end;
            return (!DateTime.TryParse(f[startKey], out start) || date >= start.Date) && (!DateTime.TryParse(f[endKey], out end) || date < end.Date.AddDays(1));
        }

        /// <summary>
        /// 库存行加上商品名称、编号、条码、规格、属性值与门店名称
        /// </summary>
        private StoreGoodsStockEntity ToStock(StoreStock row, int index)
        {
            var p = Data.PTypes.FirstOrDefault(x => x.ID == row.PtypeId) ?? new PTypeEntity();
            var sku = (p.PTypeSKUS ?? new List<PTypeSkuEntity>()).FirstOrDefault(x => x.SkuID == row.SkuId) ?? new PTypeSkuEntity();
            Func<ulong, string> prop = id => Data.PTypePropValues.Where(v => v.id == id && id != 0).Select(v => v.name).FirstOrDefault() ?? "";
            var store = Data.Stores.FirstOrDefault(s => s.StoreID == row.StoreId);
            return new StoreGoodsStockEntity
            {
                Id = (ulong)index + 1, StoreId = row.StoreId, PtypeId = row.PtypeId, SkuId = row.SkuId, SaleQty = row.Qty, FullName = p.FullName, UserCode = p.UserCode, BarCode = p.Barcode,
                Standard = p.Standard, Type = p.Type, Brand = p.Brand, Prop1_value = prop(sku.Prop1), Prop2_value = prop(sku.Prop2), Prop3_value = prop(sku.Prop3),
                StoreName = store == null ? "" : store.StoreName, UnitName = p.Unit1
            };
        }

        /// <summary>
        /// 库存查询：ptypestr 包含于商品名称、编号或条码，propstr（可空）包含于某个属性值
        /// </summary>
        private static bool IsStockWanted(StoreGoodsStockEntity s, NameValueCollection f)
        {
            return (Contains(s.FullName, f["ptypestr"]) || Contains(s.UserCode, f["ptypestr"]) || Contains(s.BarCode, f["ptypestr"]))
                && (string.IsNullOrEmpty(f["propstr"]) || new[] { s.Prop1_value, s.Prop2_value, s.Prop3_value }.Any(v => v != "" && Contains(v, f["propstr"])));
        }

        /// <summary>
        /// 调拨单查询：调出或调入为该门店（stordid），auditstate 0 未确认、1 已确认、2 全部，单号包含 ordernumber，日期在 starttime～endtime
        /// </summary>
        private static bool IsAllotWanted(DlyndxEntity o, NameValueCollection f)
        {
            var store = Id(f, "stordid");
            var audit = (int)Id(f, "auditstate");
            return (store == 0 || o.StoreId == store || o.InStoreId == store) && (audit == 2 || o.Auditstate == (audit == 1))
                && Contains(o.Number, f["ordernumber"]) && InRange(o.Date, f, "starttime", "endtime");
        }

        /// <summary>
        /// 保存调拨单：新单分配单据ID、编号与明细行号，已有的未确认单整单替换；调出、调入门店须是两家不同的门店
        /// </summary>
        private WelreraResponse SaveAllotOrder(NameValueCollection f)
        {
            var entity = JsonConvert.DeserializeObject<DlyndxEntity>(f["saveentity"]);
            var stored = Data.AllotOrders.FirstOrDefault(o => entity.Vchcode != 0 && o.Vchcode == entity.Vchcode);
            var outStore = Data.Stores.FirstOrDefault(s => s.StoreID == entity.StoreId);
            var inStore = Data.Stores.FirstOrDefault(s => s.StoreID == entity.InStoreId);
            var error = stored != null && stored.Auditstate ? "调拨单已确认，不能修改"
                : outStore == null || inStore == null || outStore == inStore ? "调出、调入门店须是两家不同的门店"
                : entity.lstDetailPTypes == null || entity.lstDetailPTypes.Count == 0 ? "调拨单没有商品" : null;
            if (error != null)
            {
                return new AddAllotOrderResponse { IsSuccess = false, ErrorMsg = error };
            }
            entity.Vchcode = stored == null ? ++lastId : stored.Vchcode;
            entity.Number = stored == null ? "DB-" + DateTime.Now.ToString("yyyyMMdd") + "-" + entity.Vchcode : stored.Number;
            entity.Date = entity.Date == default(DateTime) ? DateTime.Now : entity.Date;
            entity.ProfileId = Data.ProfileId;
            entity.VchType = (int)ApiVchTypes.GoodsTransBill;
            entity.IsNewItem = false;
            entity.OutStoreName = outStore.StoreName;
            entity.InStoreName = inStore.StoreName;
            entity.ETypeFullName = Data.Employees.Where(e => e.ID == entity.EtypeId).Select(e => e.FullName).FirstOrDefault();
            foreach (var line in entity.lstDetailPTypes)
            {
                line.VchCode = entity.Vchcode;
                line.DlyOrder = line.DlyOrder == 0 ? ++lastId : line.DlyOrder;
                line.ProfileId = Data.ProfileId;
                line.IsNewItem = false;
            }
            Data.AllotOrders.Remove(stored);
            Data.AllotOrders.Add(entity);
            return new AddAllotOrderResponse { IsSuccess = true, ErrorMsg = "", TotalResults = 1 };
        }

        /// <summary>
        /// 确认调拨单（调入门店收货）：每行入库数量取所发的 InAssQty，未填的按调出数量，单据记为已确认
        /// </summary>
        private WelreraResponse ConfirmAllotOrder(NameValueCollection f)
        {
            var entity = JsonConvert.DeserializeObject<DlyndxEntity>(f["saveentity"]);
            var stored = Data.AllotOrders.FirstOrDefault(o => o.Vchcode == entity.Vchcode);
            if (stored == null || stored.Auditstate)
            {
                return new ConfirmAllotOrderResponse { IsSuccess = false, ErrorMsg = stored == null ? "调拨单不存在" : "调拨单已确认" };
            }
            foreach (var line in stored.lstDetailPTypes)
            {
                var sent = (entity.lstDetailPTypes ?? new List<DlyTransEntity>()).FirstOrDefault(l => l.DlyOrder == line.DlyOrder);
                line.InAssQty = sent != null && sent.InAssQty > 0 ? sent.InAssQty : line.OutAssQty;
                line.InQty = line.InAssQty * line.UnitRate;
            }
            stored.Auditstate = true;
            return new ConfirmAllotOrderResponse { IsSuccess = true, ErrorMsg = "" };
        }

        /// <summary>
        /// 出入库计划单查询：本店，auditstate 0 未完成、1 已完成、99 全部，vchtype 0 为全部，单号包含 vchcode，日期在 startdate～enddate
        /// </summary>
        private static bool IsTransBillWanted(TransBillEntity b, NameValueCollection f)
        {
            var audit = (int)Id(f, "auditstate");
            return b.storeid == Id(f, "storeid") && (audit == 99 || b.auditstate == audit) && (Id(f, "vchtype") == 0 || b.vchtype == (int)Id(f, "vchtype"))
                && Contains(b.number, f["vchcode"]) && InRange(b.date, f, "startdate", "enddate");
        }

        /// <summary>
        /// 出入库计划单收发：每行完成数量加上本次数量（不得超过未完成数量），各行都完成时单据记为已完成；回成功的单据ID与失败原因
        /// </summary>
        private WelreraResponse ConfirmTransBills(NameValueCollection f)
        {
            var response = new TransBillsConfirmResponse { SuccessedIds = new List<string>(), FailedList = new List<SyncConfirmFailedEntity>() };
            foreach (var bill in JsonConvert.DeserializeObject<List<TransBillEntity>>(f["transbills"]))
            {
                var stored = Data.TransBills.FirstOrDefault(b => b.vchcode == bill.vchcode);
                var lines = (bill.DlyOthers ?? new List<DlyOtherShowEntity>()).Select(l => new { Sent = l, Line = stored == null ? null : stored.DlyOthers.FirstOrDefault(d => d.Dlyorder == l.Dlyorder) }).ToList();
                var error = stored == null ? "单据不存在" : stored.auditstate == 1 ? "单据已完成"
                    : lines.Any(l => l.Line == null || l.Sent.CurrAssQty < 0 || l.Sent.CurrAssQty > l.Line.AssQty - l.Line.ToAssQty) ? "本次数量超过未完成数量" : null;
                if (error != null)
                {
                    response.FailedList.Add(new SyncConfirmFailedEntity { LocalNumber = bill.vchcode.ToString(), FailedType = 1, SyncMessage = error });
                    continue;
                }
                foreach (var l in lines)
                {
                    l.Line.ToAssQty += l.Sent.CurrAssQty;
                    l.Line.ToQty = l.Line.ToAssQty * l.Line.UnitRate;
                }
                stored.auditstate = stored.DlyOthers.All(d => d.ToAssQty >= d.AssQty) ? 1 : 0;
                stored.comment = bill.comment;
                stored.summary = bill.summary;
                stored.etypeid = bill.etypeid == 0 ? stored.etypeid : bill.etypeid;
                response.SuccessedIds.Add(bill.vchcode.ToString());
            }
            response.ResultType = response.FailedList.Count == 0 ? SyncResultType.AllSuccessed : response.SuccessedIds.Count == 0 ? SyncResultType.AllFailed : SyncResultType.PartSuccessed;
            response.TotalResults = response.SuccessedIds.Count;
            return response;
        }

        /// <summary>
        /// 网店订单查询：本店，处理状态（All 为全部），配送方式（空或 -1 为全部），下单时间在 BeginTime～EndTime，FilterStr 按 QueryType 查单号、手机或买家
        /// </summary>
        private static bool IsEshopOrderWanted(EshopOrder o, EshopDeliverQueryParam q)
        {
            var filter = q.QueryType == EshopDeliveryQueryType.TradeId ? o.TradeId : q.QueryType == EshopDeliveryQueryType.Mobile ? o.CustomerReceiverPhone : o.BuyerName;
            return o.StoreId.ToString() == q.StoreId && (q.ProcessStatus == EshopDeliveryProcessStatus.All || o.ProcessStatus == q.ProcessStatus)
                && (q.SendType == null || q.SendType == -1 || o.SendType == q.SendType) && Contains(filter, q.FilterStr)
                && (q.BeginTime == null || o.TradeCreateTime >= q.BeginTime) && (q.EndTime == null || o.TradeCreateTime <= q.EndTime);
        }

        /// <summary>
        /// 核销（自提即配送方式 7，提货码须相符）或配送：本店未处理的订单记为已处理
        /// </summary>
        private WelreraResponse SendEshopOrder(NameValueCollection f)
        {
            var send = JsonConvert.DeserializeObject<EshopDeliverSendParam>(f["sendparam"]);
            var order = Data.EshopOrders.FirstOrDefault(o => o.TradeId == send.TradeId && o.StoreId.ToString() == send.StoreId);
            var error = order == null ? "订单不存在" : order.ProcessStatus != EshopDeliveryProcessStatus.UnSent ? "订单已处理"
                : order.SendType == 7 && order.PickupCode != send.QR ? "提货码错误" : null;
            if (error == null)
            {
                order.ProcessStatus = EshopDeliveryProcessStatus.Sent;
                order.DeliverTime = DateTime.Now;
            }
            return new EShopDeliverSendResponse { IsSuccess = error == null, TradeId = send.TradeId, ErrMsg = error ?? "" };
        }

        /// <summary>
        /// 改动一张未处理的网店订单（按 vchcode）：change 回错误信息，null 为成功；回错误信息与订单号
        /// </summary>
        private string ModifyEshopOrder(NameValueCollection f, out string tradeId, Func<EshopOrder, string> change)
        {
            var order = Data.EshopOrders.FirstOrDefault(o => o.Vchcode == f["vchcode"]);
            tradeId = order == null ? f["tradeid"] : order.TradeId;
            return order == null ? "订单不存在" : order.ProcessStatus != EshopDeliveryProcessStatus.UnSent ? "订单已处理" : change(order);
        }

        /// <summary>
        /// 要货单查询：本店，单号包含 number，日期在 starttime～endtime，完成、审核状态与 orderover、auditover 相同
        /// </summary>
        private static bool IsPurchaseWanted(PurchaseGoodsEntity p, NameValueCollection f)
        {
            return p.StoreId == Id(f, "storeid") && Contains(p.Number, f["number"]) && InRange(p.Date, f, "starttime", "endtime")
                && p.OrderOver == (int)Id(f, "orderover") && p.AuditOver == (int)Id(f, "auditover");
        }

        /// <summary>
        /// 要货单的名称与合计：门店、经手人、制单人名称，总数量、零售金额合计，未完成数量
        /// </summary>
        private void FillPurchase(PurchaseGoodsEntity p)
        {
            p.StoreName = Data.Stores.Where(s => s.StoreID == p.StoreId).Select(s => s.StoreName).FirstOrDefault();
            p.EtypeName = Data.Employees.Where(e => e.ID == p.EtypeId).Select(e => e.FullName).FirstOrDefault() ?? "";
            p.InputNoName = Data.Employees.Where(e => e.ID.ToString() == p.InputNo).Select(e => e.FullName).FirstOrDefault() ?? "";
            p.OrderDetails.ForEach(d => { d.Vchcode = p.Vchcode; d.UnfinishCount = d.Qty - d.HasFinishCount; });
            p.Total = p.OrderDetails.Sum(d => d.Qty);
            p.RetailPriceTotal = p.OrderDetails.Sum(d => d.RetailPriceTotal);
            p.HasFinishCount = p.OrderDetails.Sum(d => d.HasFinishCount);
            p.UnFinishCount = p.Total - p.HasFinishCount;
            p.OrderOverName = p.OrderOver == 0 ? "未完成" : "已完成";
            p.AuditOverName = p.AuditOver == 0 ? "未审核" : "已审核";
        }

        /// <summary>
        /// 新增要货单：本店、有商品；分配当日编号 YHD-日期-序号，日期为收到时
        /// </summary>
        private WelreraResponse AddPurchase(NameValueCollection f)
        {
            var p = JsonConvert.DeserializeObject<PurchaseGoodsEntity>(f["pgentity"]);
            if (!Data.Stores.Any(s => s.StoreID == Id(f, "storeid")) || p.OrderDetails == null || p.OrderDetails.Count == 0)
            {
                return new AddPurchaseGoodsInfoResponse { Status = false, ResultMsg = "门店不存在或要货单没有商品" };
            }
            p.Vchcode = p.Vchcode == 0 ? ++lastId : p.Vchcode;
            p.StoreId = Id(f, "storeid");
            p.Date = DateTime.Now;
            p.Number = "YHD-" + p.Date.ToString("yyyyMMdd") + "-" + (PurchaseGoods.Count(x => x.Date.Date == p.Date.Date) + 1).ToString("000");
            p.OrderOver = p.AuditOver = p.UserOver = 0;
            FillPurchase(p);
            PurchaseGoods.Add(p);
            return new AddPurchaseGoodsInfoResponse { Status = true, ResultMsg = "保存成功", Vchcode = p.Vchcode, TotalResults = 1 };
        }

        /// <summary>
        /// 修改（changed 为新内容）或删除（changed 为 null）本店的要货单：审核、发货或部分发货后不允许
        /// </summary>
        private WelreraResponse ChangePurchase(NameValueCollection f, PurchaseGoodsEntity changed)
        {
            var vchcode = changed == null ? Id(f, "vchcode") : changed.Vchcode;
            var stored = PurchaseGoods.FirstOrDefault(p => p.Vchcode == vchcode && p.StoreId == Id(f, "storeid"));
            var error = stored == null ? "要货单不存在" : stored.AuditOver != 0 || stored.OrderOver != 0 || stored.UserOver != 0 ? "审核后、已经发货、部分发货的要货单不允许该操作"
                : changed != null && (changed.OrderDetails == null || changed.OrderDetails.Count == 0) ? "要货单没有商品" : null;
            if (error == null && changed == null)
            {
                PurchaseGoods.Remove(stored);
            }
            else if (error == null)
            {
                stored.EtypeId = changed.EtypeId;
                stored.OrderDetails = changed.OrderDetails;
                FillPurchase(stored);
            }
            var message = error ?? (changed == null ? "删除成功" : "修改成功");
            return changed == null ? (WelreraResponse)new DeletePurchaseGoodsInfoResponse { Status = error == null, ResultMsg = message, Vchcode = vchcode }
                : new ModifyPurchaseGoodsInfoResponse { Status = error == null, ResultMsg = message, Vchcode = vchcode };
        }
    }
}
