/*
 * Business layer for retail bills. It forwards lookups, saves, scan payments and order queries to
 * a new OrderDAL built on each call with the company id given to the constructor. Before the DAL
 * writes a bill, saving fills in a local bill number from GetLocalNumber and a work-shift stamp
 * from the logged-in user. Receipt printing loads an order's print model and then adds to it: the
 * maker and store come from the current user, every configured payment type becomes a candidate,
 * and SetUsedPaymentType narrows these to the payments recorded for the order. Sale orders get
 * their detail lines loaded, or get product standard, type and brand filled in through PtypeBiz.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.BillPlugin.DB;
using System.Data;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Common;

namespace Welrera.Retail.BillPlugin.Model
{
    public class OrderBiz
    {
        /// <summary>
        /// Company scope for every OrderDAL and most PtypeBiz instances created here; GetSaleOrders
        /// reads the current user's company id instead.
        /// </summary>
        string companyId = string.Empty;
        string Ali = CommonConstFields.ALI;
        string WeiXin = CommonConstFields.WEIXIN;
        public OrderBiz(string companyid)
        {
            companyId = companyid;
        }

        /// <summary>
        /// 获取营业员信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns>主键ID对应的营业员信息</returns>
        public EmployeeEntity GetOperatorEntityById(string id)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            EmployeeEntity entity = orderDal.GetOperatorEntityById(id);
            return entity;
        }

        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns>主键ID对应的会员信息</returns>
        public CustomerEntity GetCustomerEntityById(string id)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            CustomerEntity entity = orderDal.GetCustomerEntityById(id);
            return entity;
        }

        /// <summary>
        /// 保存单据
        /// </summary>
        /// <param name="model">订单实体OrderShowEntity</param>
        /// <param name="orderId">订单主键</param>
        /// <param name="vipNumberId"></param>
        public bool SaveBill(OrderShowEntity model, string orderId, string vipNumberId, OrderBillEntity oldorderentity = null)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            // NeedUpdateNum ends true for a settled bill, and for a draft only when it has no
            // number yet; a draft that already carries a number keeps it false.
            model.NeedUpdateNum = false;
            if (!model.IsDraft)//结算后需要更新编号状态
            {
                model.NeedUpdateNum = true;
            }
             if (model.IsDraft && string.IsNullOrWhiteSpace(model.LocalNumber))//草稿需要生成编号
             {
                 model.NeedUpdateNum = true;
             }
            // A blank number is replaced by a generated one and an existing number is kept, so
            // saving the same bill again does not renumber it.
            model.LocalNumber = string.IsNullOrWhiteSpace(model.LocalNumber) ? GetLocalNumber(model.OrderType) : model.LocalNumber;
             // A new WorkShiftsEntity carrying only the logged-in user's store and POS ids is
             // built on each save; CurrentUser is dereferenced here without a null check, so it
             // must be set.
             model.WorkShift = new WorkShiftsEntity();
             model.WorkShift.StoreID = CurrentAuthHelper.CurrentUser.StoreID;
             model.WorkShift.POSId = CurrentAuthHelper.CurrentUser.PosID;
             return orderDal.SaveBill(model, orderId, vipNumberId);
        }

      

        /// <summary>
        /// 生成编号
        /// </summary>
        /// <param name="orderType"></param>
        /// <returns></returns>
        public string GetLocalNumber(int orderType)
        {
            CurAuthUser curauth = CurrentAuthHelper.CurrentUser;
            string posCode = "";
            string storeCode = "";
            // Without a logged-in user the store and POS parts stay empty, and the number is built
            // only from prefix, date and counters.
            if (curauth != null)
            {
                // Each code is cut to its first five characters before
                // ChineseToSpell.ConvertToFirstSpell is applied, e.g. a 7-character store code
                // keeps only its first 5.
                storeCode = curauth.StoreCode.Length > 5 ? curauth.StoreCode.Substring(0, 5) : curauth.StoreCode;
                posCode = curauth.PosCode.Length > 5 ? curauth.PosCode.Substring(0, 5) : curauth.PosCode;
                storeCode = ChineseToSpell.ConvertToFirstSpell(storeCode);
                posCode = ChineseToSpell.ConvertToFirstSpell(posCode);
            }

            OrderDAL dal = new OrderDAL(companyId);
            // maxnum comes from the DAL's GetTodayMaxNumber for this bill type and becomes the
            // trailing sequence part.
            int maxnum = dal.GetTodayMaxNumber(orderType);

            // The prefix is chosen by bill type: LS- for retail sales, LH- for retail exchanges,
            // YHD- for purchase goods, and LT- for any other type.
            string mark = "LT-";
            if (orderType == (int)VchTypes.RetailBill)
            {
                mark = "LS-";
            }
            if (orderType == (int)VchTypes.RetailChangeBill)
            {
                mark = "LH-";
            }
            if (orderType == (int)VchTypes.RetailPurchaseGoods)
            {
                mark = "YHD-";
                // Purchase numbers have no store, POS or random parts: for maxnum 7 the result is
                // YHD-, the eight-digit date, a dash and 007; the format pads short values but
                // does not truncate, so 1234 stays 1234.
                return mark + DateTime.Now.ToString("yyyyMMdd") + "-" + maxnum.ToString("000");
            }
            else
            {
                // The date part is the machine culture's short date with - and / removed and its
                // first two characters dropped, so its shape depends on that date format.
                string businessDTime = mark + storeCode.ToUpper() + posCode.ToUpper() + DateTime.Now.ToShortDateString().Replace("-", "").Replace("/", "").Remove(0, 2);
                Random ran = new Random();
                // Random.Next excludes its upper bound, so num is a four-digit value from 1000 to
                // 9998; a new Random is created on every call.
                int num = ran.Next(1000, 9999);
                string maxNumber = maxnum.ToString("0000");
                // Example: prefix LS-, store AB, POS P1, num 4821 and maxnum 12 give LS-ABP1, then
                // the date part, then 4821-0012.
                return businessDTime + num.ToString() + "-" + maxNumber;
            }

        }

        /// <summary>
        /// 查询单据
        /// </summary>
        /// <param name="param">查询条件</param>
        /// <returns>满足条件的所有单据</returns>
        public IList<OrderBillEntity> GetBills(QueryOrderBillParam param)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            // Number is trimmed in place on the caller's param object, so it must not be null.
            param.Number = param.Number.Trim();
            IList<OrderBillEntity> entityList = orderDal.GetBills(param);
            return entityList;
        }

        /// <summary>
        /// 查询标注单
        /// </summary>
        /// <param name="param">查询条件</param>
        /// <returns>满足条件的所有单据</returns>
        public IList<OrderBillEntity> GetSaleOrders(QueryOrderBillParam param)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            param.Number = param.Number.Trim();
            IList<OrderBillEntity> entityList = orderDal.GetSaleOrders(param);
            if (entityList != null && entityList.Any())
            {
                // Only the first bill is checked. If it has no loaded details, details are fetched
                // for every bill; otherwise every bill's existing details get product attributes
                // filled in.
                if (!(entityList.First().OrderDetails!=null&&entityList.First().OrderDetails.Count() > 0))
                {
                        // Each bill's details are replaced with those from GetOrderBillDetail,
                        // called with default(VchTypes), the enum's zero value; the rest of that
                        // result is discarded.
                        foreach (OrderBillEntity billEntity in entityList)
                        {
                            //获取明细
                            billEntity.OrderDetails = this.GetOrderBillDetail(billEntity.ID, default(VchTypes)).OrderDetails;
                        }
                }
                else
                {
                    // This PtypeBiz is scoped with the current user's company id rather than the
                    // companyId field, and one instance serves all detail lookups.
                    PtypeBiz pBiz=new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID);
                    foreach (OrderBillEntity billEntity in entityList)
                    {
                        billEntity.OrderDetails.ForEach(x =>
                        {
                            GetStandardAndType(x,pBiz);
                        });
                    }
                }
            }
            return entityList;
        }

        /// <summary>
        /// Copies Standard, Type and Brand from the first product model found for the item's Id;
        /// when none is found the item is left unchanged.
        /// </summary>
        private void GetStandardAndType(PtypeShowEntity item,PtypeBiz pbiz)
        {
            List<PtypeShowEntity> models = pbiz.GetPTypeModelByPtypeId(item.Id);

            if (models == null || !models.Any())
            {
                
            }
            else
            {
                item.Standard = models[0].Standard;
                item.Type = models[0].Type;
                item.Brand = models[0].Brand;
            }
        }
        /// <summary>
        ///  获取订单明细
        /// </summary>
        /// <param name="orderId">订单主键</param>
        /// <param name="vchtype"></param>
        /// <returns></returns>
        public OrderBillEntity GetOrderBillDetail(string orderId, VchTypes vchtype)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            OrderBillEntity entity = orderDal.GetOrderBillDetail(orderId, vchtype);
            return entity;
        }




        /// <summary>
        /// 获取订单辅助信息（营业员,会员卡,积分按比例等）
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public OrderBillEntity GetOrderBillAssInfo(OrderBillEntity order)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            OrderBillEntity entity = orderDal.GetOrderBillAssInfo(order);
            return entity;
        }

        /// <summary>
        /// 获取订单打印实体
        /// </summary>
        /// <param name="workId">班次ID</param>
        /// <param name="vchtype"></param>
        /// <returns></returns>
        public PrintJsonModel GetLastOrderPrintModel(string workId, int vchtype)
        {
            PtypeBiz pbiz = new PtypeBiz(companyId);
            // Product properties are loaded before the order, so they are fetched even when no
            // order is found and null is returned.
            IList<PTypePropEntity> listPro = pbiz.GetPTypePropEntities();
            OrderDAL orderDal = new OrderDAL(companyId);
            var model = orderDal.GetLastOrderPrintModel(workId, vchtype);
            if (model == null) return null;
            CurAuthUser oper = CurrentAuthHelper.CurrentUser;
            if (oper != null)
            {
                model.MakerName = oper.UserName;
            }
            // UserOrderPayments must be filled before SetUsedPaymentType runs, because that method
            // matches the recorded payments against it.
            model.UserOrderPayments = GetUserPaymentTypes(model);
            model.StoreName = CurrentAuthHelper.CurrentUser.StoreName;
            // Here reduced money is preference plus points deduction, e.g. 5 + 3 = 8;
            // GetOrderPrintModelByNumber derives it from totals instead.
            model.ReducedMoney = model.Preference + model.IntegralAmount;
            model.pTypePropList = listPro.ToList<PTypePropEntity>();
            model.LstOrderPayments = SetUsedPaymentType(model);
            // Combos are attached only on this path; GetOrderPrintModelByNumber does not load
            // them.
            model.OrderCombos=orderDal.GetOrderCombos(model.Id.ToString());
            return model;
        }

        /// <summary>
        /// Builds one candidate OrderPaymentsEntity for each payment type that GetPayments returns
        /// with an empty filter. Each candidate gets a new Cuid id and the model's order id; no
        /// amounts are set.
        /// </summary>
        private List<OrderPaymentsEntity> GetUserPaymentTypes(PrintJsonModel model)
        {
            OrderPaymentsEntity payEntity = null;
            List<OrderPaymentsEntity> result = new List<OrderPaymentsEntity>();
            PtypeBiz pBiz = new PtypeBiz(companyId);
            var paymentList = pBiz.GetPayments(string.Empty).ToList();
            foreach (PaymentShowEntity item in paymentList)
            {
                payEntity = new OrderPaymentsEntity();
                payEntity.FullName = item.FullName;
                payEntity.Id = Cuid.NewCuid();
                payEntity.CompanyID = companyId;
                payEntity.OrderId = model.Id.ToString();
                payEntity.PaymentTypeID = item.ID;
                result.Add(payEntity);
            }
            return result;
        }

        /// <summary>
        /// 获取订单打印实体
        /// </summary>
        /// <param name="localNumber">本地单号</param>
        /// <returns></returns>
        public PrintJsonModel GetOrderPrintModelByNumber(string localNumber)
        {
            PtypeBiz pbiz = new PtypeBiz(companyId);
            IList<PTypePropEntity> listPro = pbiz.GetPTypePropEntities();
            OrderDAL orderDal = new OrderDAL(companyId);
            var model = orderDal.GetOrderPrintModelByNumber(localNumber);
            if (model == null) return null;
            CurAuthUser oper = CurrentAuthHelper.CurrentUser;
            if (oper != null)
            {
                model.MakerName = oper.UserName;
            }
            if (model.PrintDataModels != null)
            {
                foreach (GoodsDataModel dataModel in model.PrintDataModels)
                {
                    // Unit price after discount, e.g. GoodsPrice 20 and Discount 0.8 give JPrice
                    // 16.
                    dataModel.JPrice = dataModel.GoodsPrice * dataModel.Discount;
                }
                // TotalNum is the sum of GoodsNum over all lines; when PrintDataModels is null it
                // keeps the value loaded by the DAL.
                model.TotalNum = model.PrintDataModels.Select(o => o.GoodsNum).Sum();
            }
            model.UserOrderPayments = GetUserPaymentTypes(model);
            model.StoreName = CurrentAuthHelper.CurrentUser.StoreName;
            // Preference and ReducedMoney are both set to total minus settled total, e.g. 100 - 92
            // = 8, replacing whatever the DAL loaded.
            model.Preference = model.TotalPrice - model.SettleTotal;
            model.ReducedMoney = model.TotalPrice - model.SettleTotal;            
            model.pTypePropList = listPro.ToList<PTypePropEntity>();
            model.LstOrderPayments = SetUsedPaymentType(model);
            return model;
        }

        /// <summary>
        /// Returns the order's recorded payments that match a configured payment type, each given
        /// that type's FullName. Recorded payments of unmatched types are dropped, and an empty
        /// list comes back for a null model or a null payment list.
        /// </summary>
        private List<OrderPaymentsEntity> SetUsedPaymentType(PrintJsonModel model)
        {
            List<OrderPaymentsEntity> result = new List<OrderPaymentsEntity>();
            if (model == null) return result;
            OrderDAL orderDal = new OrderDAL(companyId);
            var opList = orderDal.GetOrderPayments(model.Id.ToString());
            if (opList == null) return result;
            //获取结账代码 汇总显示在打印小票上
            OrderPaymentsEntity acEntity = opList.Where(x => !string.IsNullOrEmpty(x.AccountCode)).FirstOrDefault();
            // Only the first non-empty account code is copied to the model, and Accountcode is
            // left unchanged when there is none.
            if (acEntity != null) model.Accountcode = acEntity.AccountCode;
            foreach (OrderPaymentsEntity entity in opList)
            {
                // A recorded payment is added once for each candidate with the same PaymentTypeID,
                // so duplicate ids among candidates add it more than once; UserOrderPayments must
                // be non-null here.
                model.UserOrderPayments.ForEach(m =>
                {
                    if (m.PaymentTypeID == entity.PaymentTypeID)
                    {
                        entity.FullName = m.FullName;
                        result.Add(entity);
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// 根据ids获取营业员
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<EmployeeEntity> GetEmployeeEntityByIds(List<string> ids)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            IList<EmployeeEntity> entity = orderDal.GetEmployeeEntityByIds(ids);
            return entity;
        }

        /// <summary>
        /// 根据会员ids获取会员
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<CustomerEntity> GetCustomerEntityByIds(List<string> ids)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            IList<CustomerEntity> list = orderDal.GetCustomerEntityByIds(ids);
            return list;
        }

        /// <summary>
        /// 扫码支付
        /// </summary>
        /// <param name="payEntity"></param>
        /// <returns></returns>
        public OrderPayResultEntity PayOrder(OrderPayEntity payEntity)
        {
            // Scan payment is handed entirely to OrderDAL.PayOrder, and its result is returned
            // unchanged.
            OrderDAL orderDal = new OrderDAL(companyId);
            OrderPayResultEntity entity = orderDal.PayOrder(payEntity);
            return entity;
        }
        /// <summary>
        /// 查询支付订单查询
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public OrderQueryResultEntity QueryResultEntity(OrderQueryEntity queryEntity)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            OrderQueryResultEntity entity = orderDal.QueryResultEntity(queryEntity);
            return entity;
        }
        /// <summary>
        /// 判断是否存在订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public bool ExistOrder(string orderId)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            bool result = orderDal.ExistOrder(orderId);
            return result;
        }

        /// <summary>
        /// 获取微信插件实体
        /// </summary>
        /// <param name="userCode">订单编号</param>
        /// <returns></returns>
        public OrderBillEntity GetWxOrderBillEntity(string userCode)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            OrderBillEntity entity = orderDal.GetWxOrderDetails(userCode);
            return entity;
        }


        /// <summary>
        /// 根据订单号判断订单是否存在
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public bool WxExistOrder(string orderId, string userCode)
        {
            OrderDAL orderDal = new OrderDAL(companyId);
            bool result = orderDal.WxExistOrder(orderId, userCode);
            return result;
        }
    }
}
