/*
 * Extends OrderEntity with everything a front end shows for one order: detail lines, payments,
 * combos, the work shift, and promotion preference amounts keyed by name. The constructor
 * allocates every collection and a fresh WorkShiftsEntity so callers can add to them without null
 * checks.
 */
using Dapper.Contrib.Extensions;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 前端展示订单
    /// </summary>
    public class OrderShowEntity : OrderEntity
    {
        /// <summary>
        /// The constructor does not set IsRefund, so it starts false.
        /// </summary>
        public bool IsRefund{ get; set; }

        public OrderShowEntity()
        {
            this.OrderDetails = new List<OrderDetailEntity>();
            this.OrderPayments = new List<OrderPaymentsEntity>();
            this.OrderCombos = new List<OrderCombosEntity>();
            this.WorkShift = new WorkShiftsEntity();
            // The indexer of a plain Dictionary throws KeyNotFoundException for a missing key, so
            // reading an absent promotion needs TryGetValue.
            this.orderPromoPreferences = new Dictionary<string, decimal>();
            this.NeedUpdateNum = false;
        }
        /// <summary>
        /// 订单促销优惠
        /// 小计，全券，满减，买赠
        /// </summary>
        public IDictionary<string, decimal> orderPromoPreferences { get; set; }
        /// <summary>
        /// 订单商品
        /// </summary>
        public List<OrderDetailEntity> OrderDetails { get; set; }
        /// <summary>
        /// 订单支付
        /// </summary>
        public List<OrderPaymentsEntity> OrderPayments { get; set; }
        /// <summary>
        /// 商品组合信息
        /// </summary>
        public List<OrderCombosEntity> OrderCombos { get; set; }
        /// <summary>
        /// 班次
        /// </summary>
        public WorkShiftsEntity WorkShift { get; set; }
        /// <summary>
        /// 标识被删除的商品生成的combo类型中断，依赖它来判断是否更新订单商品数量
        /// </summary>
        public bool NeedUpdateNum { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayCode { get; set; }
        /// <summary>
        /// ThirdPayType starts at 0 and PayCode at null.
        /// </summary>
        public int ThirdPayType { get; set; }

    }
}
