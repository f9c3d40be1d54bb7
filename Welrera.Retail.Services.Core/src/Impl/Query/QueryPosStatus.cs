/*
 * Checks whether a store or a POS register can be used, either online against the central service
 * or from local store data. When onlineCheck is true, IsValidStore takes its record from GetStores
 * and IsValidPos takes its record from GetPosOnStore, which itself calls GetStores; otherwise both
 * read the record through StoreDal. Both then return an invalid result with a message when the
 * record is deleted, or else when it is stopped. Online lookup failures are logged and become
 * empty lists, which the public methods report as missing store information. The client and auth
 * token are captured once in the constructor.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    public class QueryPosStatus
    {
        IWelreraClient client = null;
        private string userToken = string.Empty;

        public QueryPosStatus()
        {
            client = ClientUtils.CreateClient();
            // Read once here, so an instance keeps the token of the user who was logged in when it
            // was created.
            userToken = CurrentAuthHelper.CurrentUser.AuthToken;
        }

        /// <summary>
        /// Takes the POS list of the first store returned; an empty store list throws inside and is
        /// logged, yielding an empty list.
        /// </summary>
        private List<POS> GetPosOnStore(ulong StoreId)
        {
            // Starts as an empty list, so a caught exception still returns a non-null list, which
            // IsValidPos relies on when it reads list.Count.
            List<POS> list=new List<POS>();

            try
            {
                var stores = GetStores(StoreId);
                if (stores!=null)
                {
                    // A null POSes collection also throws here and ends in the same logged empty
                    // result.
                    list = stores.FirstOrDefault().POSes.ToList();
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLog("获取门店POS状态信息异常：[" + ex.Message + "]");
            }

            return list;
        }

        /// <summary>
        /// Asks for page 1 with size 1, so at most one store comes back; returns empty when offline
        /// or on any error.
        /// </summary>
        private List<StorePOS> GetStores(ulong StoreId)
        {
            List<StorePOS> list = new List<StorePOS>();

            try
            {
                bool status = ClientUtils.ServerConnected();
                if (status == true)
                {
                    GetStoresRequest request = new GetStoresRequest();
                    request.StoreID = StoreId;
                    request.PageNo = 1;
                    request.PageSize = 1;
                    WelreraResult<GetStoresResponse> response = client.Execute(request, userToken);
                    // When the call errored but Response is present, the else branch logs that
                    // Response as JSON.
                    if (!response.IsError&&response.Response!=null&&response.Response.StorePoses!=null)
                    {
                        list = response.Response.StorePoses.ToList();
                    }
                    else
                    {
                        // A null Response makes this throw, which the outer catch logs instead.
                        Loger.WriteLog("获取门店状态信息异常：[" + response.Response.ToJson() + "]");
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLog("获取门店状态信息异常：["+ex.Message+"]");
            }
            return list;
        }

        /// <summary>
        /// 检查前置机是否有效
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="posCode"></param>
        /// <param name="onlineCheck"></param>
        /// <returns></returns>
        public PosValidInfo IsValidPos(ulong storeId, string posCode,bool onlineCheck=true)
        {
            POS pos = new POS();
            PosValidInfo rtn = new PosValidInfo {isValid=false,Msg=string.Empty };

            // With onlineCheck false no network call is made, and the POS is read from local data
            // for the current user's company.
            if (onlineCheck==true)
            {
                List<CentralApiSdk.Domain.POS> list = GetPosOnStore(storeId);
                // An empty list can mean no store, a store with no POS, or a logged failure, and
                // each of these is reported as missing store information.
                if (list.Count > 0)
                {
                    // An invalid result is returned when no POS matches posCode.
                    pos = list.FirstOrDefault(x => x.POSCode == posCode);
                    if (pos == null)
                    {
                        rtn.Msg = "未获取到收银台信息";
                        return rtn;
                    }
                }
                else
                {
                    rtn.Msg = "未获取到门店信息";
                    return rtn;
                }
            }
            else
            {
                StoreDal sdal = new StoreDal();
                pos = sdal.GetPOS(posCode, storeId.ToString(), CurrentAuthHelper.CurrentUser.CompanyID);
            }

            // A null local POS lookup throws here.
            if(pos.IsDeleted)
            {
                // A POS that is both deleted and stopped gets the deleted message, because the
                // deleted check runs first.
                rtn.Msg="该收银台已经被删除,请重新选择";
                return rtn;
            }
            else
            {
                if (pos.IsStop)
                {
                    rtn.Msg = "该收银台已经被停用,请重新选择";
                    return rtn;
                }
                else
                {
                    rtn.isValid = true;
                    rtn.IsSelfSale = pos.IsSelfSale;
                }
            }
            return rtn;
        }

        /// <summary>
        /// 检查门店id是否正确有效
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="onlineCheck"></param>
        /// <returns></returns>
        public ResponseResult IsValidStore(ulong storeId,bool onlineCheck=true)
        {
            StorePOS store = new StorePOS();
            ResponseResult rtn = new ResponseResult { isValid = false, Msg = string.Empty };

            if (onlineCheck == true)
            {
                List<StorePOS> list = GetStores(storeId);
                if (list.Count > 0)
                {
                    // GetStores requests a page size of 1, so First takes that single record.
                    store = list.First();
                }
                else
                {
                    rtn.Msg = "未获取到门店信息";
                    return rtn;
                }
            }
            else
            {
                StoreDal sdal = new StoreDal();
                // The local lookup passes storeId as a string together with the current company. A
                // null result throws at the IsDeleted check below, and this method does not catch
                // it.
                store = sdal.GetStore(storeId.ToString(), CurrentAuthHelper.CurrentUser.CompanyID);
            }

            // Same order as IsValidPos: a store that is both deleted and stopped reports the
            // deleted message.
            if (store.IsDeleted)
            {
                rtn.Msg="该门店已经被删除,请重新选择";
                return rtn;
            }
            else
            {
                if (store.IsStop)
                {
                    rtn.Msg = "该门店已经被停用,请重新选择";
                    return rtn;
                }
                else
                {
                    rtn.isValid = true;
                    return rtn;
                }
            }
        }

    }

    /// <summary>
    /// isValid starts false in both validators and is set true only after the deleted and stopped
    /// checks both pass, and Msg stays empty on success.
    /// </summary>
    public class ResponseResult
    {
        public bool isValid { get; set; }

        public string Msg { get; set; }
    }
    /// <summary>
    /// IsSelfSale is only set when the POS is valid.
    /// </summary>
    public class PosValidInfo : ResponseResult
    { 

        public bool IsSelfSale { get; set; }
    }
}
