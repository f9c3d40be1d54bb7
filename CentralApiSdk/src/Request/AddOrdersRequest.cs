/*
 * Builds the flat string parameter set for the central.order.addorders call, typed to
 * AddOrdersResponse: the whole Orders list is added as one JSON string, beside the StoreId.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class AddOrdersRequest : BaseWelreraRequest<AddOrdersResponse>
    {

        public IList<Order> Orders { get; set; }

        public ulong StoreId { get; set; }

        public override void Validate()
        {

        }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // ToJson turns the entire list into a single value under one key, so the parameter
            // count does not grow with the number of orders.
            textParams.Add("orders", Orders.ToJson<IList<Order>>());
            textParams.Add("storeid", this.StoreId);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.order.addorders";
        }

    }

}
