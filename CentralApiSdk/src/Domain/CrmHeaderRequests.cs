using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 会员储值入参
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class VipMemberRechargeRequestEntity : WelreraObject
    {
        /// <summary>
        /// 会员表和会员卡表主键id
        /// </summary>
        public ulong VipMemberId { get; set; }

        /// <summary>
        /// 岗位Id
        /// </summary>
        public ulong PostId { get; set; }

        /// <summary>
        /// 为具体门店的PosId
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 用户储值总金额
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 操作人名称
        /// </summary>
        public string Opname { get; set; }

        /// <summary>
        /// 储值账户Id
        /// </summary>
        public ulong Atypeid { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 班次ID
        /// </summary>
        public ulong WorkShiftId { get; set; }
        /// <summary>
        /// 是否第三方支付
        /// </summary>
        public bool IsThirdPay { get; set; }

        /// <summary>
        /// 更改储值优惠金额（用于开发给优惠）
        /// </summary>
        public decimal FavorableBalance { get; set; }

        /// <summary>
        /// 会员卡ID
        /// </summary>
        public ulong VipCardId { get; set; }

        /// <summary>
        /// 经办员（导购员)ID
        /// </summary>
        public ulong EtypeId { get; set; }
    }

    /// <summary>
    /// 会员消费退货返回
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class VipReturnOrderInfo : WelreraObject
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string Ordercode { get; set; }

        /// <summary>
        /// 小票号
        /// </summary>
        public string ClientId { get; set; }
    }
    /// <summary>
    /// Serialized with opt-out, so every public property, including the payment password and the
    /// detail list, goes into the JSON unless marked to be ignored. OrderType 0 is a sale and 1 a
    /// return; Status applies to the return order state.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class VipMemberConsumeRequestEntity : WelreraObject
    {
        /// <summary>
        /// 会员主键ID
        /// </summary>
        public ulong VipMemberId { get; set; }

        /// <summary>
        /// 会员卡ID（如果是只有会员卡 SkuId为会员卡表的ID）
        /// </summary>
        public ulong VipCardId { get; set; }

        /// <summary>
        /// 会员号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 小票号
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// 收银机ID
        /// </summary>
        public ulong PosId { get; set; }

        /// <summary>
        /// 具体门店Id
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 储值支付
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal Points { get; set; }

        /// <summary>
        /// 抵扣的积分
        /// </summary>
        public decimal PointsExChange { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 操作员名称
        /// </summary>
        public string Opname { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public ulong OperatorId { get; set; }

        /// <summary>
        /// 0销售；1退货
        /// </summary>
        public int OrderType { get; set; }

        /// <summary>
        /// 抵扣积分总和
        /// </summary>
        public decimal PointsExTotal { get; set; }

        /// <summary>
        /// 总额
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// 经办员名称
        /// </summary>
        public string ETypeName { get; set; }

        /// <summary>
        /// 业务员信息
        /// </summary>
        public string InputPeople { get; set; }

        /// <summary>
        /// 支付密码
        /// </summary>
        public string PayPassWord { get; set; }

        /// <summary>
        /// 退货单状态 0 草稿 1 审核中 2 已经退货
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 经办员账户ID
        /// </summary>
        public ulong EtypeId { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<VipMemberConsumeDetail> details { get; set; }

    }

    /// <summary>
    /// 会员消费明细
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class VipMemberConsumeDetail : WelreraObject
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public ulong PTypeId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单位换算系数
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// 商品的颜色尺寸下的ID
        /// </summary>
        public ulong SkuId { get; set; }

        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 商品的全称
        /// </summary>
        public string Fullname { get; set; }

        /// <summary>
        /// 商品备注
        /// </summary>
        public string Standard { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// 颜色名称
        /// </summary>
        public string Prop1 { get; set; }

        /// <summary>
        /// 尺码名称
        /// </summary>
        public string Prop2 { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 配送会员价
        /// </summary>
        public decimal Assdpprice { get; set; }

        /// <summary>
        /// 专柜会员价
        /// </summary>
        public decimal Asstpprice { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal DpTotal { get; set; }

        /// <summary>
        /// 销售价格小计
        /// </summary>
        public decimal TpTotal { get; set; }

        /// <summary>
        /// 商品代码
        /// </summary>
        public string PtypeCode { get; set; }

    }
}
