// Stand-in for the central back-office server, continued: serial numbers, times-card use, recharge rollback and the
// promotion push, served from its data file and from what the till sends and uploads.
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
        /// <summary>储值与次卡充值的收款单：按单号撤销充值，按小票号撤销收款单</summary>
        public List<RechargeReceipt> Receipts { get; } = new List<RechargeReceipt>();

        /// <summary>
        /// 序列号是否已售出：最近一张含该序列号（主序列号、SN1 或 SN2）的上传单据行为销售（非退货单且数量为正）
        /// </summary>
        private bool IsSold(SerialnoStockEntity sn)
        {
            var last = Orders.OrderBy(o => o.CreateTime)
                .SelectMany(o => (o.OrderDetails ?? new List<OrderDetail>()).Where(d => SnnoType(sn, d.Snno) != SnnoTypeEnum.Unknow), (o, d) => new { o.OrderType, d.Qty })
                .LastOrDefault();
            return last != null && last.OrderType != 13 && last.Qty > 0;
        }

        /// <summary>
        /// 序列号在门店库存中：序列号的仓库是该门店的仓库（KtypeId），storeid 为 0 时不限门店
        /// </summary>
        private bool AtStore(SerialnoStockEntity sn, NameValueCollection f)
        {
            return Id(f, "storeid") == 0 || Data.Stores.Any(s => s.StoreID == Id(f, "storeid") && s.KtypeId == sn.KTypeId);
        }

        private static SnnoTypeEnum SnnoType(SerialnoStockEntity sn, string snno)
        {
            return string.IsNullOrEmpty(snno) ? SnnoTypeEnum.Unknow : sn.SnNo == snno ? SnnoTypeEnum.Snno : sn.Sn1 == snno ? SnnoTypeEnum.Sn1 : sn.Sn2 == snno ? SnnoTypeEnum.Sn2 : SnnoTypeEnum.Unknow;
        }

        /// <summary>
        /// 按序列号查商品：销售查门店在库的，退货查已售出的（不限门店）；回商品及其序列号类型、主序列号、SN1、SN2，查不到时 Ptype 为空
        /// </summary>
        private PTypeEntity PtypeBySnno(NameValueCollection f, bool sold)
        {
            var snno = f["snno"];
            var sn = Data.SerialNos.FirstOrDefault(s => SnnoType(s, snno) != SnnoTypeEnum.Unknow && IsSold(s) == sold && (sold || AtStore(s, f)));
            var ptype = sn == null ? null : Data.PTypes.FirstOrDefault(p => p.ID == sn.PTypeId);
            if (ptype == null)
            {
                return null;
            }
            var found = JsonConvert.DeserializeObject<PTypeEntity>(JsonConvert.SerializeObject(ptype));
            found.SnnoType = SnnoType(sn, snno);
            found.Snno = sn.SnNo;
            found.Sn1 = sn.Sn1;
            found.Sn2 = sn.Sn2;
            return found;
        }

        private WelreraResponse GetPtypeBySnno(NameValueCollection f)
        {
            var ptype = PtypeBySnno(f, false);
            return new GetPtypeBySnnoResponse { Ptype = ptype, TotalResults = ptype == null ? 0 : 1 };
        }

        private WelreraResponse GetRefundPtypeBySnno(NameValueCollection f)
        {
            var ptype = PtypeBySnno(f, true);
            return new GetRefundPtypeBySnnoResponse { Ptype = ptype, TotalResults = ptype == null ? 0 : 1 };
        }

        /// <summary>
        /// 序列号在库校验：回所传序列号中在该门店（storeid 为 0 时任一门店）库存里的那些
        /// </summary>
        private WelreraResponse CheckSnnoUsedType(NameValueCollection f)
        {
            var snnos = JsonConvert.DeserializeObject<List<string>>(f["snnos"] ?? "[]") ?? new List<string>();
            return new CheckSnnoUsedTypeResponse { InStockSnnos = snnos.Where(n => Data.SerialNos.Any(s => SnnoType(s, n) != SnnoTypeEnum.Unknow && !IsSold(s) && AtStore(s, f))).ToList() };
        }

        /// <summary>
        /// 序列号档案：该门店（storeid 为 0 时不限）主序列号、SN1 或 SN2 为所传之一的记录，UsedType 0 在库、1 已售出
        /// </summary>
        private WelreraResponse GetSnnos(NameValueCollection f)
        {
            var snnos = JsonConvert.DeserializeObject<List<string>>(f["snnos"] ?? "[]") ?? new List<string>();
            var list = Data.SerialNos.Where(s => AtStore(s, f) && snnos.Any(n => SnnoType(s, n) != SnnoTypeEnum.Unknow)).ToList();
            list.ForEach(s => s.UsedType = IsSold(s) ? 1 : 0);
            return new GetSnnosResponse { SnnoList = list };
        }

        /// <summary>
        /// 次卡消费：该卡每行（商品、SKU、单位）减去所传次数与金额；有一行没有或次数不足时全部不减，回失败
        /// </summary>
        private WelreraResponse SettleNumbers(NameValueCollection f)
        {
            List<VipNumbersInfo> lines;
            VipNumbers.TryGetValue(Id(f, "vipcardid"), out lines);
            var uses = JsonConvert.DeserializeObject<List<SettlePtypeInfo>>(f["body"] ?? "[]")
                .Select(b => new { b, line = (lines ?? new List<VipNumbersInfo>()).FirstOrDefault(n => n.PTypeId == b.PtypeId && n.SkuId == b.SkuId && n.Unit == b.Unit) }).ToList();
            var lacking = uses.FirstOrDefault(u => u.line == null || u.line.NowNumbers < u.b.UseNumbers);
            if (lacking != null)
            {
                return new VipMemberSettleNumbersResponse { isSuccess = false, Message = string.Format("商品{0}可用次数不足", lacking.b.PFullName) };
            }
            foreach (var u in uses)
            {
                u.line.NowNumbers -= u.b.UseNumbers;
                u.line.NowTotal -= u.b.UseTotal;
            }
            return new VipMemberSettleNumbersResponse { isSuccess = true, Message = "" };
        }

        /// <summary>
        /// 撤销充值：按单号（clientordercode，cardextid 不为 0 时还须是该卡）找未撤销的充值，减回储值余额或次卡次数与金额
        /// </summary>
        private WelreraResponse RollBackRecharge(NameValueCollection f)
        {
            var receipt = Receipts.FirstOrDefault(r => !r.RolledBack && r.Ordercode == f["clientordercode"] && (Id(f, "cardextid") == 0 || r.VipCardId == Id(f, "cardextid")));
            var member = receipt == null ? null : Data.Members.FirstOrDefault(m => m.VipMemberCardID == receipt.VipCardId);
            if (member == null)
            {
                return new RollBackRechargeResponse { IsSuccess = false };
            }
            member.Balance -= receipt.Balance;
            if (receipt.Line != null)
            {
                receipt.Line.NowNumbers -= receipt.Numbers;
                receipt.Line.NowTotal -= receipt.Total;
                receipt.Line.NumberPrice = receipt.Line.NowNumbers == 0 ? 0 : receipt.Line.NowTotal / receipt.Line.NowNumbers;
            }
            receipt.RolledBack = true;
            return new RollBackRechargeResponse { IsSuccess = true };
        }

        /// <summary>
        /// 撤销收款单：删去小票号为 vchcode 的收款单
        /// </summary>
        private WelreraResponse RollBackReceipt(NameValueCollection f)
        {
            return new RollBackReceiptResponse { IsSuccess = Receipts.RemoveAll(r => r.VchCode == Id(f, "vchcode")) > 0 };
        }

        /// <summary>
        /// 促销（推送时全量下载）：应用门店含 storeid（0 为不限）且晚于增量水位的促销，分页
        /// </summary>
        private WelreraResponse GetPromos(NameValueCollection f)
        {
            int total;
            var promos = Page(Data.PromotionNdxs.Where(p => Id(f, "storeid") == 0 || (p.StoreList ?? new List<PromotionStoresEntity>()).Any(s => s.StoreId == Id(f, "storeid"))), f, out total);
            return new GetPromosResponse { Promos = promos, TotalResults = total };
        }
    }

    /// <summary>
    /// 充值收款单：小票号、单号、会员卡，储值加上的金额，或次卡加上次数与金额的那一行
    /// </summary>
    public class RechargeReceipt
    {
        public ulong VchCode { get; set; }
        public string Ordercode { get; set; }
        public ulong VipCardId { get; set; }
        public decimal Balance { get; set; }
        public VipNumbersInfo Line { get; set; }
        public int Numbers { get; set; }
        public decimal Total { get; set; }
        public bool RolledBack { get; set; }
    }

    public partial class ServerData
    {
        /// <summary>序列号档案（商品、仓库、主序列号、SN1、SN2）</summary>
        public List<SerialnoStockEntity> SerialNos { get; set; } = new List<SerialnoStockEntity>();

        /// <summary>促销（推送下载的那一套）</summary>
        public List<PromotionNdxEntity> PromotionNdxs { get; set; } = new List<PromotionNdxEntity>();

        /// <summary>当面付账户（支付宝 alipay、微信 weixinpay）</summary>
        public List<Atypef2fPayEntity> F2fPays { get; set; } = new List<Atypef2fPayEntity>();
    }
}
