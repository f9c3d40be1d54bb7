/*
 * Looks up retail orders and saved drafts by order number. It uses the central platform API when
 * ClientUtils.ServerConnected() reports a connection, and the local database otherwise. Excute
 * picks the source by VchType; GetOrderByNumber picks it by connection alone. The online paths
 * send a request with the current user's auth token and log any platform errors. They then map
 * each returned order into an OrderBillEntity holding PtypeShowEntity lines and ComboShowEntity
 * combos, filling extra fields from local product and combo tables. The draft path also adds
 * stock-check entries to the shared GetGoodsStcok.goodsstockList, and the offline path reads
 * header rows from BF_Orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Common;
using CentralApiSdk;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common.Business;
using Dapper;
using System.Data;
using CentralApiSdk.Domain;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    /// <summary>
    /// 根据订单号查询订单数据
    /// </summary>
    public class OrderQueryByNumber : Interface.IOnlineOffline<IList<OrderBillEntity>, QueryOrderBillParam>
    {
        /// <summary>
        /// 根据订单号获取订单信息
        /// </summary>
        /// <returns></returns>
        public IList<OrderBillEntity> GetOrderByNumber(QueryOrderBillParam request)
        {
            // The route depends only on the connection, not on VchType. So unlike Excute, an
            // offline RetailBill query here still reaches the local database through
            // OfflineExcute.
            if (ClientUtils.ServerConnected())
            {
                return OnlineExcute(request);
            }
            else
            {
                return OfflineExcute(request);
            }
        }
        /// <summary>
        /// 执行方法，返回对应执行（订单--数据）
        /// </summary>
        public IList<OrderBillEntity> Excute(QueryOrderBillParam request)
        {
            // Drafts are fetched from their own platform endpoint, which gives them a different
            // shape than ordinary orders.
            if (request.VchType == VchTypes.BillDraft)//暂存单据
            {
                //暂存单只能从服务器上查询
                IList<OrderBillEntity> result = null;
                // Offline, OfflineExcute with BillDraft looks only at local rows with IsDraft=1
                // and order type RetailBill created since midnight today.
                if (ClientUtils.ServerConnected())
                {
                    result = OnlineGetBillDraft(request);
                }
                else
                {
                    //离线处理只能是订单表数据
                    result = OfflineExcute(request);
                }
                // This can be null when OnlineGetBillDraft fails or finds nothing, so callers must
                // check for null.
                return result;
            }
            else if(request.VchType== VchTypes.RetailBill) //必须是正销售单
            {
                if (ClientUtils.ServerConnected())
                {
                    return OnlineExcute(request);
                }
                else
                {
                    // Offline, a RetailBill query returns null without checking the local database.
                    return null;
                }
            }
            else 
            {
                // Every other type, such as RetailChangeBill, goes to the platform when connected
                // and to the local BF_Orders table when not.
                if (ClientUtils.ServerConnected())
                {
                    return OnlineExcute(request);
                }
                else {
                    return OfflineExcute(request);
                }

            }
        }



        /// <summary>
        /// 在线获取暂存单数据
        /// </summary>
        public List<OrderBillEntity> OnlineGetBillDraft(QueryOrderBillParam request)
        {
            //组装平台查询参数
            GetRetailBillDrafRequest orderReq = new GetRetailBillDrafRequest();
            // Only page 1 with 30 rows is requested, so any drafts past the first 30 matches are
            // not returned.
            orderReq.StoreID = request.StoreId;
            orderReq.PageNo = 1;
            orderReq.PageSize = 30;
            //暂存单预留客户去领取的时间
            orderReq.BeginDate = System.DateTime.Now.AddDays(-1);
            // Now is read twice, and the window covers the 24 hours before the call. For example,
            // a call at 10:00 searches from 10:00 the previous day up to 10:00 today.
            orderReq.EndDate = System.DateTime.Now;
            orderReq.Number = request.Number;

            // A logged-in CurrentAuthHelper.CurrentUser is needed, because its AuthToken goes with
            // the request.
            IWelreraClient client = ClientUtils.CreateClient();
            GetRetailBillDrafResponse orderRep = new GetRetailBillDrafResponse();

            try
            {
                var response = client.Execute<GetRetailBillDrafResponse>(orderReq, CurrentAuthHelper.CurrentUser.AuthToken);
                // A platform error is only logged. Execution continues with response.Response, and
                // the null check below stops the method when that is null.
                if (response.IsError)
                {
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}"
                        , "OrderQuery", response.ErrorCode, response.ErrorMessage, response.RequestId));
                }
                orderRep = response.Response;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into null, so callers see the same result for a
                // failed call and for no match.
                Loger.WriteErrorLog("查询订单异常",ex);
                return null;
            }
            // Zero results give null rather than an empty list.
            if (orderRep == null || orderRep.TotalResults == 0)
            {
                return null;
            }
            var orderBillList = new List<OrderBillEntity>();
            // Each draft becomes one OrderBillEntity marked IsDraft=true, with its own line and
            // combo lists.
            orderRep.BillDraftList.ToList().ForEach(item =>
            {
                #region 商品及组合列表
                var ptypeList = new List<PtypeShowEntity>();//明细
                var combos = new List<ComboShowEntity>();//明细
                if (item.Details != null && item.Details.Count > 0)
                {
                    item.Details.ToList().ForEach(detail =>
                    {
                        // Price and SalePrice both take AssDpPrice, while OldPrice keeps DpPrice.
                        // IsGift fills both IsGift and IsGiveaway. PromoVchCode is empty when
                        // DlyComboID is 0 and holds its text otherwise, so 0 never appears as a
                        // promo code.
                        PtypeShowEntity ptypes = new PtypeShowEntity
                        {
                            SkuId = detail.SkuID.ToString(),
                            Comment =detail.Comment,
                            Id = detail.PtypeID.ToString(),
                            Unit = detail.Unit,
                            UnitRate = detail.UnitRate,
                            Count = detail.AssQty,
                            SalePrice = detail.AssDpPrice,
                            Price =  detail.AssDpPrice,
                            Discount = detail.Discount,
                            IsGift = detail.IsGift,
                            IsGiveaway = detail.IsGift,
                            OldPrice = detail.DpPrice,
                            IsCombos= detail.IsCombo,
                            Snno=detail.Snno,
                            BatchNo=string.Empty,//暂存单暂时没有
                            PromoVchCode = detail.DlyComboID==0? string.Empty: detail.DlyComboID.ToString(),
                            LightTotal = detail.Total,
                            SaleQty = detail.SaleQty,
                            PromoDlyOrder = detail.PromoDlyorder.ToString(),
                        };
                        ptypeList.Add(ptypes);
                    });

                }

                // Draft combos get a fixed Discount of 1 and are not filled in with SetComboInfo,
                // so their name, code and type stay at their defaults.
                if (item.Combos != null && item.Combos.Any())
                {
                    item.Combos.ToList().ForEach(combo =>
                    {
                        combos.Add(new ComboShowEntity()
                        {
                            Count = combo.Qty,
                            Discount = 1,
                            Id = combo.Comboid
                        });
                    });
                }
                #endregion

                #region 为获取实时库存的参数准备
                // One stock entry per detail line is added to the shared
                // GetGoodsStcok.goodsstockList, with SaleQty as the quantity. This code only adds
                // to that list. The ?? fallback lets a draft with null Details add nothing instead
                // of throwing.
                foreach (var goodsInfo in item.Details ?? new List<RetailBillDrafDetailEntity>())
                {
                    GetGoodsStcok.goodsstockList.Add(new Services.Core.Entity.GoodsStockEntity
                    {
                        Ptypeid = goodsInfo.PtypeID.ToString(),
                        Skuid = goodsInfo.SkuID.ToString(),
                        StockNumer = goodsInfo.SaleQty
                    });
                }
                #endregion

                // VchCode keeps the draft's platform code. ID comes from the local BF_Orders row
                // with that code, or falls back to the code itself. OrginalTotal and Total both
                // take item.Total, and Discount takes the VIP discount.
                orderBillList.Add(new OrderBillEntity()
                {
                   VchCode=item.VchCode.ToString(),//可能为暂存单号
                   ID=GetOrderIdByVchCode(item.VchCode.ToString(),request.CompanyId),//必须为GUID ID
                    VipcardAmount= item.VipCardAmount,
                    CompanyID=request.CompanyId,
                    CreateTime=item.Date,
                    CreatorId=item.InputNo.ToString(),
                    CustomerId=item.VipCardID.ToString(),
                    Discount = item.VipDiscount, //暂存单及银联交易状态拉单vip折扣
                    ETypeId = item.EtypeID.ToString(),
                    LocalNumber=item.Number,
                    IntegralAmount=item.IntegralAmount,
                    IntegralExchange=item.IntegralExchange,
                    IsDraft=true,
                    OrderType= item.VchType,
                    OrginalTotal=item.Total,
                    Total=item.Total,
                    SettleTotal=item.SettleTotal,
                    Preference=item.Preference,
                    OrderDetails=ptypeList,
                    ComboShowEntities=combos,
                });

            });
            return orderBillList;
        }
        /// <summary>
        /// 根据订单单号获取订单Id
        /// </summary>
        /// <param name="vchCode"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        private string GetOrderIdByVchCode(string vchCode, string companyId)
        {
            // This runs once per draft inside the mapping loop, so each draft opens its own
            // connection and runs its own query.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string OrderIDSql = @"select ID from BF_Orders where VchCode=@vchcode AND CompanyId=@companyid";
                // ExecuteScalar returns the first column of the first row, or null when no row
                // matches. For example, vchCode "1024" with no local order row gives back "1024"
                // as the ID.
                var obj = conn.ExecuteScalar(OrderIDSql, new { vchcode = vchCode.ToString() ,companyid= companyId});
                if (obj == null)
                {
                    return vchCode.ToString();
                }
                else
                {
                    return obj.ToString();
                }
            }
        }
        /// <summary>
        /// 联机执行
        /// </summary>
        public IList<OrderBillEntity> OnlineExcute(QueryOrderBillParam request)
        {
            //组装平台查询参数
            GetOrdersRequest orderReq = new GetOrdersRequest();
            // Every branch asks for page 1 only. RetailBill gets up to 500 rows and sends its own
            // type as AppendType. The other types get up to 50 rows, so any matches past that
            // count are not returned.
            if (request.VchType == VchTypes.RetailBill)
            {
                orderReq.StartDate = request.BeginDate;
                orderReq.EndDate = request.EndDate;
                orderReq.PageNo = 1;
                orderReq.PageSize = 500;
                orderReq.LocalNumber = request.Number;
                orderReq.StoreId = request.StoreId;
                orderReq.AppendType =(int)request.VchType;//解决query单据查询不全问题，修改后过亮平板也可相应查询

            }else if(request.VchType == VchTypes.RetailChangeBill)//可退货自助单Query
            {
                orderReq.StartDate = request.BeginDate;
                orderReq.EndDate = request.EndDate;
                orderReq.PageNo = 1;
                orderReq.PageSize = 50;//线下只取50条
                orderReq.LocalNumber = request.Number;
                orderReq.StoreId = request.StoreId;
                // A RetailChangeBill query is sent with AppendType set to the BillDraft value, not
                // its own type.
                orderReq.AppendType = (int)VchTypes.BillDraft;

            }
            else
            {
                orderReq.StartDate = request.BeginDate;
                orderReq.EndDate = request.EndDate;
                orderReq.PageNo = 1;
                orderReq.PageSize = 50;//线下只取50条
                orderReq.LocalNumber = request.Number;
                orderReq.StoreId = request.StoreId;
                orderReq.AppendType = (int)request.VchType;//解决query单据查询不全问题，修改后过亮平板也可相应查询

            }


            IWelreraClient client = ClientUtils.CreateClient();
            GetOrdersResponse orderRep = new GetOrdersResponse();

            try
            {
                var response = client.Execute<GetOrdersResponse>(orderReq, CurrentAuthHelper.CurrentUser.AuthToken);

                // On an error the full request parameters, the raw response body and the error
                // details are logged. Processing then goes on with response.Response as it is.
                if (response.IsError)
                {
                    Loger.WriteErrorLog("访问失败,参数orderReq：{开始日期："+orderReq.StartDate.ToString() + "--,-- 结束日期：" + orderReq.EndDate.ToString() + "--,--页码：" + orderReq.PageNo.ToString() + "--,--页容量：" + orderReq.PageSize.ToString() + "--,--订单编号：" + orderReq.LocalNumber + "--,--门店id：" + orderReq.StoreId.ToString() + "--,--订单类型：" + orderReq.AppendType.ToString() + "}");
                    Loger.WriteErrorLog("返回结果：" + response.Body);
                    Loger.WriteErrorLog(@"------------------------------零售单查询日志结束--------------------------------------");
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}"
                        , "OrderQuery", response.ErrorCode, response.ErrorMessage, response.RequestId));
                }
                orderRep = response.Response;

            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("查询订单异常", ex);
                return null;
            }



            // A missing response and an empty Orders list both give null, never an empty list.
            if (orderRep == null)
            {
                return null;
            }
            if (orderRep.Orders.Count == 0)
            {
                return null;
            }




            var orderBillList = new List<OrderBillEntity>();
            orderRep.Orders.ToList().ForEach(item =>
            {
                #region 商品及组合列表
                var ptypeList = new List<PtypeShowEntity>();//明细
                var comboList = new List<ComboShowEntity>();//组合
                // Each combo is filled in from BF_PTypeCombo through SetComboInfo, which costs one
                // database query per combo.
                if (item.OrderCombos != null && item.OrderCombos.Any())
                {
                    item.OrderCombos.ToList().ForEach(combo =>
                    {
                        ComboShowEntity comInfo = new ComboShowEntity()
                        {
                            Id = combo.ComboID,
                            Count = combo.Qty,
                        };
                        comInfo = SetComboInfo(comInfo);
                        comboList.Add(comInfo);
                    });
                }
                if (item.OrderDetails != null && item.OrderDetails.Count > 0)
                {


                    item.OrderDetails.ToList().ForEach(detail =>
                    {
                        // OldCount and OldPrice keep a copy of the server quantity and price
                        // beside Count and Price. RetailTotal is computed as Qty times Price; for
                        // example 3 × 12.5 gives 37.5. LightTotal keeps the server's Total
                        // separately. PromoVchCode is always OrderComboID as text, so it is "0"
                        // when there is no combo, unlike the draft mapping.
                        PtypeShowEntity ptypes = new PtypeShowEntity
                        {
                            Prop1Id=detail.Prop1.ToString(), //尺码颜色问题
                            Prop2Id = detail.Prop2.ToString(),
                            Prop3Id = detail.Prop3.ToString(),
                            SkuId = detail.SkuID.ToString(),
                            Id = detail.PTypeID.ToString(),
                            Unit = detail.Unit,
                            UnitRate = detail.URate,
                            Count = detail.Qty,
                            SalePrice = detail.Price,
                            Price = detail.Price,
                            OldCount = detail.Qty,
                            OldPrice = detail.Price,
                            Discount = detail.Discount,
                            IsGift=detail.IsGift,
                            JPrice=detail.DisPrice,
                            IsGiveaway = detail.IsGift,
                            IsCombos = detail.IsCombo,
                            PromoVchCode = detail.OrderComboID.ToString(),
                            Snno = detail.Snno,
                            BatchNo = detail.Batchno,
                            ProduceDate = detail.Producedate,
                            ExpirationDate = detail.ExpirationDate,
                            //ProtectDays 默认为全局设置
                            LightTotal = detail.Total,
                            Brand = detail.Brand,
                            Comment=detail.Comment,
                            Pic_url=detail.Pic_url,
                            RetailTotal = detail.Qty * detail.Price,
                        };
                        // Local product data, where the product is held locally, overwrites the
                        // three Prop IDs and the Brand copied from the server, and adds Prop
                        // names, Type, TypeID and SnEnabled.
                        ptypes = SetPtypeShowPropInfo(ptypes);
                        // Each line is then looked up in the local product tables, one query per
                        // line.
                        ptypeList.Add(ptypes);
                    });
                }
                #endregion

                // ID and VchCode are not set for online orders. ComboShowEntities and
                // OldComboShowEntities point to the same list object, so a change made through one
                // is seen through the other.
                orderBillList.Add(new OrderBillEntity()
                {
                    VipcardAmount=item.VipcardAmount,
                    BonusPoints = item.bonusPoints,
                    CompanyID = request.CompanyId,
                    CreateTime = item.CreateTime,
                    CreatorId = item.CreatorID.ToString(),
                    CustomerId = item.VipMemberID.ToString(),
                    Discount = item.Discount,
                    ETypeId = item.ETypeID.ToString(),
                    LocalNumber = item.LocalNumber,
                    IntegralAmount=item.integralAmount,
                    IntegralExchange=item.integralExchange,
                    IsDraft=false,
                    OrderType = item.OrderType,
                    OrginalTotal=item.Total,
                    Total=item.Total,
                    SettleTotal = item.SettleTotal,
                    Preference=item.Preference,
                    OrderDetails=ptypeList,
                    ComboShowEntities=comboList,
                    OldComboShowEntities=comboList
                });
            });

            return orderBillList;

        }

        /// <summary>
        /// 填充组合的名称等信息
        /// </summary>
        /// <param name="comInfo"></param>
        /// <returns></returns>
        public ComboShowEntity SetComboInfo(ComboShowEntity comInfo)
        {
            // GetPtypeCombo returns an empty entity when no row matches. For an unknown combo, the
            // four fields below are then overwritten with that empty entity's default values.
            PTypeComboEntity comboInfo = GetPtypeCombo(comInfo.Id.ToString());
            if (comboInfo != null)
            {
                comInfo.IsPrintName = comboInfo.IsPrintName;
                comInfo.MCode = comboInfo.ComboCode;
                comInfo.PromoName = comboInfo.ComboName;
                comInfo.ComboType = comboInfo.ComboType;
            }
            // The same instance that was passed in is returned after being changed in place.
            return comInfo;
        }



        /// <summary>
        /// 填充规格组合信息
        /// </summary>
        /// <param name="pshowInfo"></param>
        /// <returns></returns>
        public PtypeShowEntity SetPtypeShowPropInfo(PtypeShowEntity pshowInfo)
        {
            // GetPTypeModelBySku gives an empty entity (no Id) when no row matches the product,
            // SKU and unit; then the server's Prop IDs and Brand are kept.
            PtypeShowEntity ptypeProInfo = GetPTypeModelBySku(pshowInfo.Id, pshowInfo.SkuId, pshowInfo.Unit);
            if (ptypeProInfo != null && !string.IsNullOrEmpty(ptypeProInfo.Id))
            {
                pshowInfo.Prop1Id = ptypeProInfo.Prop1Id;
                pshowInfo.Prop2Id = ptypeProInfo.Prop2Id;
                pshowInfo.Prop3Id = ptypeProInfo.Prop3Id;
                pshowInfo.Prop1Name = ptypeProInfo.Prop1Name;
                pshowInfo.Prop2Name = ptypeProInfo.Prop2Name;
                pshowInfo.Prop3Name = ptypeProInfo.Prop3Name;
                pshowInfo.Brand = ptypeProInfo.Brand;// 品牌
                pshowInfo.Type = ptypeProInfo.Type;
                pshowInfo.TypeID = ptypeProInfo.TypeID;
                pshowInfo.SnEnabled = ptypeProInfo.SnEnabled;//退货勾选序列号
            }

            return pshowInfo;
        }

        /// <summary>
        /// 获取组合信息
        /// </summary>
        /// <param name="comboid"></param>
        /// <returns></returns>
        public PTypeComboEntity GetPtypeCombo(string comboid)
        {
            // The company filter uses CurrentUser.CompanyID, not the request's CompanyId used
            // elsewhere in this class.
            string sql = @"select * from BF_PTypeCombo where id=@comboid and companyid=@companyid";
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // QueryFirstOrDefault returns null when no row matches; that null is replaced with
                // a new empty entity, so callers never get null.
                var info = conn.QueryFirstOrDefault<PTypeComboEntity>(sql, new { companyid = CurrentAuthHelper.CurrentUser.CompanyID, comboid = comboid });
                if (info == null)
                {
                    info = new PTypeComboEntity();
                }

                return info;
            }
        }

        /// <summary>
        /// 根据商品编号skuid和规格单位，获取促销数据 //比较多了 ---规格名称、存储编码规则，主条码，品名，
        /// </summary>
        public PtypeShowEntity GetPTypeModelBySku(string ptypeId, string skuid, int unit)
        {

            // Joins the product, its unit SKU row, the SKU and up to three property values,
            // filtered by company, product, SKU and unit. The WHERE conditions on us.skuid and
            // us.unit mean a product with no matching unit SKU row gives no result. A missing
            // property value gives null for its id and name. Dapper matches the column aliases to
            // PtypeShowEntity properties by name.
            string sql = @"SELECT p.SnEnabled,p.ProtectDays,p.id ,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.minPrice,p.Type as Type,p.Standard as Standard,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id 
	                           FROM 
	                           BF_PTypes AS p left join BF_PTypeUnitSku as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid  and p.id=@ptypeid and us.skuid=@skuid and us.unit=@unit";

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Only the first matching row is used if several match.
                var info = conn.QueryFirstOrDefault<PtypeShowEntity>(sql, new { companyid = CurrentAuthHelper.CurrentUser.CompanyID, ptypeid = ptypeId, skuid = skuid, unit = unit });
                if (info == null)
                {
                    info = new PtypeShowEntity();
                }

                return info;
            }
        }
        /// <summary>
        /// 脱机执行
        /// </summary>
        public IList<OrderBillEntity> OfflineExcute(QueryOrderBillParam request)
        {

            // Unlike the online paths, errors here are logged and rethrown, not turned into null.
            // When nothing matches, an empty list is returned.
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    string sql = @"SELECT a.ID,a.localNumber,a.CompanyID,a.WorkID,a.CreatorID,a.ETypeID,a.OrginalTotal,a.Total,a.SettleTotal,a.ChangeMoney,a.CreateTime,a.IsDraft,a.PrintTimes,a.Preference,a.InputPreference,a.Discount,a.OrderType,
a.ReturnType,a.OriginalOrderId,a.UploadStatus,a.UploadTime,a.IntegralExchange,a.IntegralAmount,a.BonusPoints,a.RetryCount,a.VipcardAmount,a.VipCardUploadStatus,a.vchcode,b.fullname as EtypeName,d.POSName as posname,cm.customerId
	                           FROM 
	                           BF_Orders AS a left join BF_Operator as b on a.CreatorId = b.id
                               left join BF_WorkShifts AS c ON a.WorkID = c.id 
                               left join BF_POS as d on c.POSID=d.id
                                left join BF_Customer as cm on a.CustomerId = cm.Id
	                           WHERE a.companyId=@companyid and a.LocalNumber like @filter ";
                    object speParams;
                    // The request number is passed through StringUtils.GetLikeStr and bound to
                    // @filter for the LIKE on LocalNumber.
                    string num = StringUtils.GetLikeStr(request.Number);
                    // Draft queries ignore the request dates and order type. They match IsDraft=1
                    // rows of type RetailBill created after midnight today, newest first.
                    if (request.VchType == VchTypes.BillDraft)
                    {
                        // The base query ends with a space after @filter, which keeps this
                        // appended clause separate from it.
                        sql += "and a.IsDraft=1 and a.ordertype=@orderType and a.createtime>@beginDate order by CreateTime desc";
                        speParams = new { companyid = request.CompanyId, filter = num, orderType = (int)VchTypes.RetailBill, beginDate = System.DateTime.Now.Date };

                    }
                    else
                    {
                        // BETWEEN includes both ends, so orders created exactly at BeginDate or
                        // EndDate are included. The order type is the request's own VchType.
                        sql += "and  a.IsDraft=0 and a.createtime between @begingtime and @endtime and ordertype =@orderType order by CreateTime desc";
                        speParams = new { companyid = request.CompanyId, filter = num, begingtime = request.BeginDate, endtime = request.EndDate, orderType = (int)request.VchType };
                    }
                    // Only header columns are selected, so the returned entities do not have
                    // details or combos loaded from this query.
                    var orderList = conn.Query<OrderBillEntity>(sql, speParams);

                    return orderList.ToList();

                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }

        }

    }




}
