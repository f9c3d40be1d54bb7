/*
 * Extends OrderEntity with the extra fields needed to show one bill: display names, detail lines,
 * combo lists, and employee and customer objects. QueryOrderBillParam carries the filter for
 * looking bills up: a date range, a number, a voucher type, a company and a store. Its two
 * constructors choose different default date ranges. The three small classes at the end each pair
 * an int ID with a name.
 */
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 订单详情映射实体
    /// </summary>
    public class OrderBillEntity : OrderEntity
    {
        /// <summary>
        /// Only some members get a starting value here: the two name strings, the three lists and
        /// the two nested objects. Creator, VipCardNumber and OrderTypeName stay null until a
        /// caller sets them.
        /// </summary>
        public OrderBillEntity()
        {
            this.EtypeName = string.Empty;
            this.PosName = string.Empty;
            this.OrderDetails = new List<PtypeShowEntity>();
            this.EtypeEntity = new EmployeeEntity();
            this.VipMemerEntity = new CustomerEntity();
            // The two combo lists are separate instances, so adding to one never changes the
            // other.
            this.OldComboShowEntities = new List<ComboShowEntity>();
            this.ComboShowEntities = new List<ComboShowEntity>();
        }
        /// <summary>
        /// 店员名称
        /// </summary>
        public string EtypeName { get; set; }
        /// <summary>
        /// 收银机名称
        /// </summary>
        public string PosName { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public string Creator { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string VipCardNumber { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string OrderTypeName { get; set; }
        /// <summary>
        /// 减免金额
        /// </summary>
        public decimal PreferenceDeduction { get; set; }
        /// <summary>
        /// 组合商品明细列表，2018-3-13新增
        /// </summary>
        public List<ComboShowEntity> ComboShowEntities { get; set; }
        /// <summary>
        /// 组合商品明细列表，2018-3-13新增
        /// </summary>
        public List<ComboShowEntity> OldComboShowEntities { get; set; }
        /// <summary>
        /// 商品明细
        /// </summary>
        public List<PtypeShowEntity> OrderDetails { get; set; }
        public EmployeeEntity EtypeEntity { get; set; }
        public CustomerEntity VipMemerEntity { get; set; }
    }

    public class QueryOrderBillParam
    {
        /// <summary>
        /// The default window covers seven whole calendar days. If it is now 15:00 on day D,
        /// BeginDate is D-6 at 00:00:00 and EndDate is D at 23:59:59.
        /// </summary>
        public QueryOrderBillParam()
        {
            // Without a type argument, the query is for RetailBill.
            this.VchType = Enum.VchTypes.RetailBill;
            this.Number = string.Empty;
            this.BeginDate = DateTime.Now.Date.AddDays(-6);
            // Taking tomorrow's midnight and stepping back one second gives the last whole second
            // of today. A time stamp with a fraction of a second after 23:59:59 falls outside the
            // range.
            this.EndDate = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
        }
        /// <summary>
        /// With a type given, the window is today only. EndDate must be set first because BeginDate
        /// is derived from it: today 23:59:59, minus one day, plus one second, gives today
        /// 00:00:00. If BeginDate were computed first, it would read the default DateTime.MinValue,
        /// and AddDays(-1) on that value throws ArgumentOutOfRangeException.
        /// </summary>
        public QueryOrderBillParam(Enum.VchTypes type)
        {
            this.VchType = type;
            this.Number = string.Empty;
            this.EndDate = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            this.BeginDate = this.EndDate.AddDays(-1).AddSeconds(1);
        }

        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Number { get; set; }
        public Enum.VchTypes VchType { get; set; }

        /// <summary>
        /// Neither constructor sets CompanyId or StoreId, so they stay null and 0 until the caller
        /// fills them in.
        /// </summary>
        public string CompanyId { get; set; }
        public ulong StoreId { get; set; }
    }

     
    public class OrderStatusEntity
    {
        public int ID { get; set; }

        public string StatusName { get; set; }
    }

    public class OrderTypeEntity
    {
        public int ID { get; set; }

        public string TypeName { get; set; }
    }

    public class OrderSearchTypeEntity
    {
        public int ID { get; set; }

        public string SearchTypeName { get; set; }
    }
}
