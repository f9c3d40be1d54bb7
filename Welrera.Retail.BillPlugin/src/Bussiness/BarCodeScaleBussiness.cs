/*
 * Turns a 13- or 18-digit barcode from a weighing scale into an order line for the current bill.
 * HandleBarCodeScalePtype checks the code against the company's system config: the first two
 * characters must equal the scale flag, and the configured style picks one of three decoders. Each
 * decoder looks up the scale product by characters 2-6, loads its goods model, and sets price,
 * count and scale markers. It then hands the model to the caller's callbacks in a fixed order: add
 * the item, set points for orderType, then recount the totals.
 */
namespace Welrera.Retail.BillPlugin.Bussiness
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using Welrera.Retail.BillPlugin.Model;
    using Welrera.Retail.Common;
    using Welrera.Retail.Entity;
    using Welrera.Retail.Entity.Enum;
    using Welrera.Retail.Services.Core.Impl.Query;

    /// <summary>
    /// Needs a company id and bill type at construction; every lookup below reads the company id
    /// through the static field.
    /// </summary>
    public class BarCodeScaleBussiness
    {
        public VchTypes orderType;
        /// <summary>
        /// Static, so one value is shared by every instance, and each new constructor call replaces
        /// it for all of them.
        /// </summary>
        private static string companyId;

        public BarCodeScaleBussiness(string CompanyId, VchTypes OrderType)
        {
            companyId = CompanyId;
            orderType = OrderType;
        }

        /// <summary>
        /// Returns false without calling any callback when the code is rejected. Rejection covers a
        /// bad length, missing config, a wrong flag, an unknown style, an unknown scale product, or
        /// any decoder failure.
        /// </summary>
        public Boolean HandleBarCodeScalePtype(string ptypeStr, Action AfterAlterOrderAction, Action<PtypeShowEntity, bool, bool> AddPtypeAction, Action<VchTypes> SetAddPointsAction, Action<PtypeShowEntity, string, OrderBillEntity> SetAllCountAndJtotalAction)
        {
            // Only 13 characters (single price or weight field) and 18 characters (price and
            // weight fields) are decoded; the chosen decoder checks its own length again.
            if (string.IsNullOrEmpty(ptypeStr)
               || (ptypeStr.Length != 13 && ptypeStr.Length != 18))
            {
                return false;
            }

            int ptypeStrLength = ptypeStr.Length;
            int pricePrecision = 2;
            int weightPrecision = 2;

            // Config is read fresh on every scan, so a change to scale settings takes effect on
            // the next code without rebuilding this object.
            SysConfigBiz sysConfigBiz = new SysConfigBiz(companyId);
            List<SysConfigEntity> sysconfigs = sysConfigBiz.GetSysConfigEntities();
            if (sysconfigs == null || sysconfigs.Count == 0)
            {
                return false;
            }

            var configEntity = sysconfigs.Find(m => m.ConfigName == "barcodescale_scaleflag");
            if (configEntity == null)
            {
                return false;
            }

            // For example, with the flag configured as "22", a code starting "23..." is treated as
            // an ordinary barcode and false is returned.
            var flag = ptypeStr.Substring(0, 2);
            if (flag != configEntity.ConfigValue)
            {
                return false;
            }

            configEntity = sysconfigs.Find(m => m.ConfigName == "barcodescale_precision");
            if (configEntity != null)
            {
                // Both precisions default to 2 decimal places when absent; a non-numeric value
                // makes int.Parse throw, and nothing in this method catches it.
                pricePrecision = int.Parse(configEntity.ConfigValue);
            }

            configEntity = sysconfigs.Find(m => m.ConfigName == "barcodescale_weightprecision");
            if (configEntity != null)
            {
                weightPrecision = int.Parse(configEntity.ConfigValue);
            }

            configEntity = sysconfigs.Find(m => m.ConfigName == "barcodescale_style");
            if (configEntity == null)
            {
                return false;
            }

            // The style selects a decoder: 0 = 13-digit price code, 1 = 13-digit weight code, 2 =
            // 18-digit with price first, 3 = 18-digit with weight first.
            var config = int.Parse(configEntity.ConfigValue);
            Boolean result = false;
            switch (config)
            {
                case 0:
                    {
                        result = HandlePriceCode(ptypeStr, pricePrecision, AddPtypeAction, SetAddPointsAction, SetAllCountAndJtotalAction);
                        break;
                    }

                case 1:
                    {
                        result = HandleWeightCode(ptypeStr, weightPrecision, AddPtypeAction, SetAddPointsAction, SetAllCountAndJtotalAction);
                        break;
                    }

                case 2:
                    {
                        result = HandlePriceAndWeightCode(ptypeStr, weightPrecision, pricePrecision, true, AddPtypeAction, SetAddPointsAction, SetAllCountAndJtotalAction);
                        break;
                    }

                case 3:
                    {
                        result = HandlePriceAndWeightCode(ptypeStr, weightPrecision, pricePrecision, false, AddPtypeAction, SetAddPointsAction, SetAllCountAndJtotalAction);
                        break;
                    }

                default:
                    result = false;
                    break;
            }

            // AfterAlterOrderAction runs only after a decoder reports success, so a failed scan
            // leaves the order untouched by this callback.
            if (result)
            {
                AfterAlterOrderAction();
            }
            return result;
        }

        private Boolean HandleWeightCode(string ptypeStr, int weightPrecision, Action<PtypeShowEntity, bool, bool> AddPtypeCall, Action<VchTypes> SetAddPointsCall, Action<PtypeShowEntity, string, OrderBillEntity> SetAllCountAndJtotalCall)
        {
            // A style of 1 configured while an 18-digit code is scanned ends here with false.
            if (string.IsNullOrEmpty(ptypeStr)
               || ptypeStr.Length != 13)
            {
                return false;
            }
            // Layout: characters 0-1 flag, 2-6 scale product code, 7-11 weight digits; character
            // 12 is not read.
            var barCodeScalePtype = ptypeStr.Substring(2, 5); //前5位-条码类型
            var goodsCodeApp = ptypeStr.Substring(7, 5);       //后5位-条码数据部分
            // With weightPrecision 3, digits "01250" give 1250 / 10^3 = 1.25.
            double weight = double.Parse(goodsCodeApp) / Math.Pow(10, weightPrecision);  //13位重量码商品重量

         
            BarCodeScalePtypesBiz bll = new BarCodeScalePtypesBiz(companyId);
            BarCodeScalePtypesEntity entity = bll.GetBarCodeScalePtypesEntity(barCodeScalePtype);
            if (entity == null)
            {
                return false;
            }
            // The unit price comes from the scale product record, not from the barcode.
            decimal orderPrice = entity.Price;
            PtypeBiz ptypeBiz = new PtypeBiz(companyId);
            // The goods id must resolve to exactly one model; zero or several matches reject the
            // scan.
            List<PtypeShowEntity> tmpPtypeModels = ptypeBiz.GetPTypeModelByPtypeId(entity.PtypeId.ToString());
            if ((tmpPtypeModels == null) || (tmpPtypeModels.Count != 1))
            {
                return false;
            }
            Boolean result = true;
            PtypeShowEntity orderPtypeModel = tmpPtypeModels[0];
            GetGoodsStcok getGoodsStcoke = new GetGoodsStcok();
            // The stock request runs before the try block, so an exception from it reaches the
            // caller rather than being logged here.
            getGoodsStcoke.RequestStockNum(orderPtypeModel);
            try
            {
                orderPtypeModel.Price = orderPrice;
                orderPtypeModel.Count = Convert.ToDecimal(weight);
                orderPtypeModel.OldDiscount = orderPtypeModel.Discount;
                orderPtypeModel.OldPrice = orderPtypeModel.Price;
                orderPtypeModel.IsBarcodeScale = true;
                // The weight path passes (false, false) to the add callback; the price path passes
                // (false, true) and the 18-digit path (true, false).
                AddPtypeCall(orderPtypeModel, false, false);                
                SetAddPointsCall(orderType);
                // Called with null model and null bill, so the callback recomputes over the "list"
                // rather than one item.
                SetAllCountAndJtotalCall(null, "list", null);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("处理13位重量码出错！", ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 13位价格码
        /// </summary>
        /// <param name="ptypeStr">13位价格码</param>
        /// <param name="pricePrecision">价格精度</param>
        private Boolean HandlePriceCode(string ptypeStr, int pricePrecision, Action<PtypeShowEntity, bool, bool> AddPtypeAction, Action<VchTypes> SetAddPointsAction, Action<PtypeShowEntity, string, OrderBillEntity> SetAllCountAndJtotalAction)
        {
            if (string.IsNullOrEmpty(ptypeStr)
                || ptypeStr.Length != 13)
            {
                return false;
            }

            var barCodeScalePtype = ptypeStr.Substring(2, 5); //前5位-条码类型
            var goodsPrice = ptypeStr.Substring(7, 5);       //后5位-条码数据部分
            // With pricePrecision 2, digits "01250" give 1250 / 10^2 = 12.50 as the line total.
            double price = int.Parse(goodsPrice) / Math.Pow(10, pricePrecision);  //13位价格码商品总价

            var biz = new BarCodeScalePtypesBiz(companyId);
            var entity = biz.GetBarCodeScalePtypesEntity(barCodeScalePtype);
            if (entity == null)
            {
                return false;
            }
            decimal orderPrice = entity.Price;
            //商品重量= 商品总价 / 商品单价
            decimal orderWeight = Convert.ToDecimal(price) / orderPrice;

            var ptypeBiz = new PtypeBiz(companyId);
            // Only models with Unit == 1 are kept, and exactly one must remain; the other decoders
            // accept whatever single model comes back.
            var tmpPtypeModels = ptypeBiz.GetPTypeModelByPtypeId(entity.PtypeId.ToString()).Where(m => m.Unit == 1).ToList();
            if (tmpPtypeModels == null || tmpPtypeModels.Count != 1)
            {
                return false;
            }
            Boolean result = true;
            PtypeShowEntity orderPtypeModel = tmpPtypeModels[0];
            GetGoodsStcok getGoodsStcoke = new GetGoodsStcok();
            getGoodsStcoke.RequestStockNum(orderPtypeModel);
            try
            {
                orderPtypeModel.Price = orderPrice;
                orderPtypeModel.Count = orderWeight;
                orderPtypeModel.OldDiscount = orderPtypeModel.Discount;
                orderPtypeModel.OldPrice = orderPtypeModel.Price;
                orderPtypeModel.IsBarcodeScale = true;
                AddPtypeAction(orderPtypeModel, false, true);                
                SetAddPointsAction(orderType);
                SetAllCountAndJtotalAction(null, "list", null);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("处理13位价格码出错！", ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 人工处理18位价格+重量码
        /// </summary>
        /// <param name="ptypeStr">18位价格+重量码</param>
        /// <param name="weightPrecision">重量精度</param>
        /// <param name="pricePrecision">价格精度</param>
        /// <param name="isPriceBefore">价格在前</param>
        private Boolean HandlePriceAndWeightCode(string ptypeStr, int weightPrecision, int pricePrecision, bool isPriceBefore, Action<PtypeShowEntity, bool, bool> AddPtypeCall, Action<VchTypes> SetAddPointsCall, Action<PtypeShowEntity, string, OrderBillEntity> SetAllCountAndJtotalCall)
        {
            if (string.IsNullOrEmpty(ptypeStr)
                || ptypeStr.Length != 18)
            {
                return false;
            }
            // Layout: 0-1 flag, 2-6 scale product code, then two 5-digit fields at 7-11 and 12-16;
            // character 17 is not read.
            var barCodeScalePtype = ptypeStr.Substring(2, 5); //前5位-条码类型
            var goodsCodeWeight = ptypeStr.Substring(7, 5);       //7-11-条码数据部分(重量)
            var goodsCodePrice = ptypeStr.Substring(12, 5);       //12-16-条码数据部分(价格)
            // Style 2 passes true, so the first field is the price; style 3 keeps the defaults
            // above, with weight first.
            if (isPriceBefore)
            {
                goodsCodePrice = ptypeStr.Substring(7, 5);
                goodsCodeWeight = ptypeStr.Substring(12, 5);
            }

            double price = int.Parse(goodsCodePrice) / Math.Pow(10, pricePrecision);  //18位价格+重量码商品总价
            double realWeight = int.Parse(goodsCodeWeight) / Math.Pow(10, weightPrecision);  //18位价格+重量码商品重量
            

            BarCodeScalePtypesBiz bll = new BarCodeScalePtypesBiz(companyId);
            BarCodeScalePtypesEntity entity = bll.GetBarCodeScalePtypesEntity(barCodeScalePtype);
            if (entity == null)
            {
                return false;
            }

            // Unit price is derived and rounded to 2 places, e.g. total 12.50 over weight 2.5
            // gives 5.00; the product record's stored price is not used on this path.
            decimal orderPrice = Math.Round(Convert.ToDecimal(price / realWeight), 2);   //商品单价= 商品总价 / 商品重量
            decimal orderWeight = Convert.ToDecimal(realWeight);  //商品重量

            PtypeBiz ptypeBiz = new PtypeBiz(companyId);
            List<PtypeShowEntity> tmpPtypeModels = ptypeBiz.GetPTypeModelByPtypeId(entity.PtypeId.ToString());
            if ((tmpPtypeModels == null) || (tmpPtypeModels.Count != 1))
            {
                return false;
            }
            Boolean result = true;
            PtypeShowEntity orderPtypeModel = tmpPtypeModels[0];
            GetGoodsStcok getGoodsStcoke = new GetGoodsStcok();
            getGoodsStcoke.RequestStockNum(orderPtypeModel);
            try
            {
                orderPtypeModel.Price = orderPrice;
                orderPtypeModel.Count = orderWeight;
                orderPtypeModel.OldDiscount = orderPtypeModel.Discount;
                orderPtypeModel.OldPrice = orderPtypeModel.Price;
                orderPtypeModel.IsBarcodeScale = true;
                AddPtypeCall(orderPtypeModel, true, false);
                // LightTotal is set only after the add callback returns, so during that call the
                // model does not yet carry the scanned total from this method.
                orderPtypeModel.LightTotal = Convert.ToDecimal(price);
                
                SetAddPointsCall(orderType);
                SetAllCountAndJtotalCall(null, "list", null);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("处理18位价格+重量码出错！", ex);
                result = false;
            }
            return result;
        }
    }
}
