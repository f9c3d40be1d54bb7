/*
 * Fetches store goods stock from the central service and turns each returned stock entity into a
 * GoodsStock. The client and the current user's auth token are captured once in the constructor.
 * Every GetGoodsStock call on an instance therefore uses the token as it was when the instance was
 * created, even if the logged-in user changes later. GetGoodsStock builds the request from its
 * four filter values, checks the response, and passes a successful stock list to BuilderEntity.
 * BuilderEntity copies the entities field by field into a new list.
 */
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    public class QueryGoodsStockOneGroup
    {
        IWelreraClient client = null;
        private string userToken = string.Empty;
        public QueryGoodsStockOneGroup()
        {
            client = ClientUtils.CreateClient();
            userToken = CurrentAuthHelper.CurrentUser.AuthToken;
        }
        /// <summary>
        /// Returns an empty list when the server is unreachable, but null when the result is null
        /// or the server reports failure.
        /// </summary>
        public List<GoodsStock> GetGoodsStock(string ptypeStr,string propStr,ulong loginUserId,string storeID)
        {
            bool status = ClientUtils.ServerConnected();
            if (status==true)
            {
                GetGoodsStockRequest request = new GetGoodsStockRequest();
                request.ptypeStr = ptypeStr;
                request.propStr = propStr;
                request.loginUserId = loginUserId;
                request.storeId = storeID;
                // The four filter values are sent unchanged, and ptypeStr and propStr are not
                // parsed or checked here.
                WelreraResult<GetGoodsStockResponse> response = client.Execute(request, userToken);
                if (response==null)
                {
                    return null;
                }
                // A result whose Response is null skips this block and falls through to the final
                // return, so that case yields an empty list rather than null.
                if (response != null && response.Response!=null)
                {
                    if (response.Response.Status)
                    {
                        var newRtn=response.Response.GoodsStocks;
                        return BuilderEntity(newRtn);
                    }
                    return null;
                }

            }
            return new List<GoodsStock>() ;
        }

        /// <summary>
        /// Throws if list is null; a null stock list from a successful response reaches here.
        /// </summary>
        public List<GoodsStock> BuilderEntity(List<StoreGoodsStockEntity> list)
        {
            // The output keeps the input order and length, so three stock entities give three
            // GoodsStock items in the same order.
            List<GoodsStock> goodsList = new List<GoodsStock>();
            foreach (var v in list)
            {
                GoodsStock item = new GoodsStock();
                item.barCode = v.BarCode;
                item.brand = v.Brand;
                item.fullname = v.FullName;
                item.id = v.Id;
                item.prop1_value = v.Prop1_value;
                item.prop2_value = v.Prop2_value;
                item.prop3_value = v.Prop3_value;
                item.ptypeid = v.PtypeId;
                // Copied as is, so any fraction is kept, e.g. 3.7 stays 3.7.
                item.saleQty = v.SaleQty;
                item.skuid = v.SkuId;
                item.standard = v.Standard;
                item.storeid = v.StoreId;
                item.storename = v.StoreName;
                item.type = v.Type;
                item.unitname = v.UnitName;
                item.usercode = v.UserCode;
                goodsList.Add(item);
            }
            return goodsList;
        }

    }
}
