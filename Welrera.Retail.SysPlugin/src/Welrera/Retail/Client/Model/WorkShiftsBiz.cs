/*
 * Computes totals for the current user's work shift and closes that shift. The company and work
 * ids are captured once in the constructor. GetOrderToday sums order lists from WorkShiftsDB into
 * an OrderModel, and CloseWork combines those totals with payment records to build the closed
 * WorkShiftsEntity.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.SysPlugin.Model;

namespace Welrera.Retail.Client.Model
{
    public class WorkShiftsBiz
    {
        private string ProfileId;
        private string WorkId;

        public WorkShiftsBiz()
        {
            ProfileId = CurrentAuthHelper.CurrentUser.CompanyID;
            WorkId = CurrentAuthHelper.CurrentUser.WorkId;
        }

        public OrderModel GetOrderToday()
        {
            WorkShiftsDB ws = new WorkShiftsDB();
            OrderModel om = new OrderModel();
            //获取零钱
            decimal preFee = ws.GetPreFeeToday(this.WorkId, this.ProfileId);
            List<OrderEntity> order = ws.GetOrderCash(this.ProfileId, this.WorkId);
            // The cash figure includes the pre-fee amount: orders with CashTotal 50 and 30 plus a
            // pre-fee of 100 give 180. Empty lists sum to 0.
            om.CashTotal = order.Sum(o => o.CashTotal)+preFee;//现金销售额
          
            List<OrderEntity> orderAll = ws.GetOrderSaleToday(this.ProfileId, this.WorkId);
            om.SaleTotal = orderAll.Sum(o =>o.SettleTotal);   //总销售额

            om.SaleCount = orderAll.Count;                    //销售单
            om.Privileges = orderAll.Sum(o => o.Preference);  //优惠
       
            return om;
        }

        public int CloseWork()
        {
            WorkShiftsDB db = new WorkShiftsDB();
            // Payments fetched with argument 13 supply the return count and total set below.
            List<OrderPaymentsEntity> p = db.GetOrderPaymentsEntities(ProfileId, WorkId, 13);
            OrderModel om = this.GetOrderToday();
            WorkShiftsEntity wse = new WorkShiftsEntity();
            wse.ID = WorkId;
            wse.CompanyID = ProfileId;
            wse.EndTime = System.DateTime.Now;
            wse.SaleCount = om.SaleCount;
            wse.SaleTotal = om.SaleTotal;
            wse.WorkStatus=(int)WorkStatusEnum.End;//关班
            wse.ReturnCount = p.Count; //退货
            wse.ReturnTotal = p.Sum(o => o.Total); //退货
            // EndTime is local time, and the value from WorkShiftsDB.CloseWork is returned
            // unchanged.
            return db.CloseWork(wse);
        }

    }
    /// <summary>
    /// 订单信息
    /// </summary>
    public class OrderModel
    {
        /// <summary>
        /// 现金结算总额
        /// </summary>
        public decimal CashTotal { get; set; }
        /// <summary>
        /// 交易总额
        /// </summary>
        public decimal SaleTotal { get; set; }
        /// <summary>
        /// 销售筆数
        /// </summary>
        public int SaleCount { get; set; }
        /// <summary>
        /// 优惠
        /// </summary>
        public decimal Privileges { get; set; }
    }
}
