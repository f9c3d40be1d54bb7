// Stand-in for the central back-office server's data: the shape of its data file (centraldata.json), using the SDK's domain classes.
using System.Collections.Generic;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;

namespace CentralServerStub
{
    /// <summary>
    /// 替身服务器的数据：一个公司（零售开关、ProfileId、重建标识、签名密钥）、账号和各类基础资料
    /// </summary>
    public partial class ServerData
    {
        public string CompanyName { get; set; }
        public bool HasPos { get; set; }
        public ulong ProfileId { get; set; }
        public string RebuildFlag { get; set; }
        public string SignKey { get; set; }

        /// <summary>token 有效秒数</summary>
        public double TokenSeconds { get; set; } = 604800;

        /// <summary>刷新码有效秒数</summary>
        public double RefreshSeconds { get; set; } = 2592000;

        public List<ServerUser> Users { get; set; } = new List<ServerUser>();
        public List<StorePOS> Stores { get; set; } = new List<StorePOS>();
        public List<Employee> Employees { get; set; } = new List<Employee>();
        public List<LoginUserPermissions> Permissions { get; set; } = new List<LoginUserPermissions>();
        public List<ForbidEntity> Forbids { get; set; } = new List<ForbidEntity>();
        public List<SysConfigDataEntity> SysConfig { get; set; } = new List<SysConfigDataEntity>();
        public List<PaymentTypesEntity> PaymentTypes { get; set; } = new List<PaymentTypesEntity>();
        public RetailRuleResponse RetailRule { get; set; } = new RetailRuleResponse();
        public GetPointsRuleResponse PointsRule { get; set; } = new GetPointsRuleResponse();
        public GetMemberPointsPulesResponse MemberRules { get; set; } = new GetMemberPointsPulesResponse();
        public List<PtypePropEntity> PTypeProps { get; set; } = new List<PtypePropEntity>();
        public List<PTypePropValueEntity> PTypePropValues { get; set; } = new List<PTypePropValueEntity>();
        public List<PTypeEntity> PTypes { get; set; } = new List<PTypeEntity>();
        public List<BarCodeScalePtypesEntity> ScalePTypes { get; set; } = new List<BarCodeScalePtypesEntity>();
        public List<PtypeLimitScope> LimitScopes { get; set; } = new List<PtypeLimitScope>();
        public List<Combo> Combos { get; set; } = new List<Combo>();
        public List<RetailPromotionRule> Promos { get; set; } = new List<RetailPromotionRule>();
        public List<VipCardType> CardTypes { get; set; } = new List<VipCardType>();
        public List<VipPriceEntity> VipPrices { get; set; } = new List<VipPriceEntity>();
        public List<Customer> Members { get; set; } = new List<Customer>();

        /// <summary>最新的收银客户端版本</summary>
        public ClientVersionEntity ClientVersion { get; set; } = new ClientVersionEntity();

        /// <summary>低于最新版本的客户端是否必须升级</summary>
        public bool ClientVersionForced { get; set; }

        /// <summary>门店库存：每店每个 SKU 一行</summary>
        public List<StoreStock> StoreStocks { get; set; } = new List<StoreStock>();

        /// <summary>调拨单（含明细），门店新增的也记在这里</summary>
        public List<DlyndxEntity> AllotOrders { get; set; } = new List<DlyndxEntity>();

        /// <summary>出入库计划单（含明细）</summary>
        public List<TransBillEntity> TransBills { get; set; } = new List<TransBillEntity>();

        /// <summary>网店订单（自提、配送）</summary>
        public List<EshopOrder> EshopOrders { get; set; } = new List<EshopOrder>();

        /// <summary>物流公司</summary>
        public List<ErpFreightEntity> Freights { get; set; } = new List<ErpFreightEntity>();
    }

    /// <summary>
    /// 账号：登录名、明文密码、对应职员ID、绑定门店（0 为不限）
    /// </summary>
    public class ServerUser
    {
        public string Name { get; set; }
        public string Password { get; set; }
        public ulong EmployeeId { get; set; }
        public ulong StoreId { get; set; }
    }

    /// <summary>
    /// 门店库存一行：门店、商品、SKU、数量、成本价
    /// </summary>
    public class StoreStock
    {
        public ulong StoreId { get; set; }
        public ulong PtypeId { get; set; }
        public ulong SkuId { get; set; }
        public decimal Qty { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// 网店订单：回复的字段加上所属门店（0 为已退回总部）、提货码和物流
    /// </summary>
    public class EshopOrder : EshopDeliverEntity
    {
        public ulong StoreId { get; set; }
        public string PickupCode { get; set; }
        public ulong FreightId { get; set; }
        public string FreightBillNo { get; set; }
    }
}
