/*
 * Reads store and POS rows from the local BF_Store and BF_POS tables, and each query is scoped by
 * company. Rows are mapped either to local entities or to the central API SDK types.
 * CheckStoreStatus ties these reads to the logged-in session: it looks up the current user's store
 * and POS and, when either is marked stopped, broadcasts a notification through MessagerManager
 * for a plugin to act on. Store lists come in two forms: all active stores, or active stores minus
 * those forbidden to a given user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Business.Entity;
using CentralApiSdk.Domain;
using Dapper;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.Common.Business
{
    /// <summary>
    /// 门店接口类
    /// </summary>
    public class StoreDal
    {
        /// <summary>
        /// 门店信息获取
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public StorePassEntity GetStoreEntity(string storeId, string companyId)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Same query as GetStore, mapped to the smaller StorePassEntity; null when the
                    // store is not found.
                    string strSql = @"SELECT a.* from BF_Store a  where a.companyId=@companyid and a.id=@storeid limit 1";
                    var storeValue = new { companyid = companyId, storeid = storeId };
                    var storeEntity = conn.QueryFirstOrDefault<StorePassEntity>(strSql, storeValue);
                    return storeEntity;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 查询门店状态
        /// </summary>
        public void CheckStoreStatus()
        {
            try
            {
                //查询门店状态
                var myStore = GetStore(CurrentAuthHelper.CurrentUser.StoreID, CurrentAuthHelper.CurrentUser.CompanyID);
                // A missing store row counts as not stopped, so no message is sent.
                if (myStore != null && myStore.IsStop)
                {
                    // The message text tells the receiving plugin which case applied: stopStore
                    // here and stopPos below. The two checks are independent, so a stopped store
                    // with a stopped POS sends two messages.
                    var sender = new PluginMessage() { Message = "stopStore", UniqueMark = "UserExitPlugin" };
                    var mMsg = new MainMessage() { Sender = sender, Type = MessageType.NotifyMessageToPlugin };
                    MessagerManager.SendMessage(mMsg);
                }

                // The POS is looked up by ID within the current store and company. A POS row
                // recorded under a different store ID is therefore not found, and no message is
                // sent.
                var posStatus = GetPosStatus(CurrentAuthHelper.CurrentUser.PosID, CurrentAuthHelper.CurrentUser.StoreID, CurrentAuthHelper.CurrentUser.CompanyID);
                if (posStatus != null && posStatus.IsStop)
                {

                    var sender = new PluginMessage() { Message = "stopPos", UniqueMark = "UserExitPlugin" };
                    var mMsg = new MainMessage() { Sender = sender, Type = MessageType.NotifyMessageToPlugin };
                    MessagerManager.SendMessage(mMsg);
                }
            }
            catch (Exception ex)
            {
                // All failures end here and are only logged, including CurrentUser throwing when
                // nobody is logged in. The caller never learns that the check did not run.
                Loger.WriteErrorLog("查询门店状况的时候出现错误：", ex);
            }
        }

        /// <summary>
        /// 获取所有门店信息
        /// </summary>
        /// <returns></returns>
        public List<StoreEntity> GetStores(string companyid, string userid)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Returns every store of the company that is neither deleted nor stopped, with no
                // per-user restriction.
                var data = conn.Query<StoreEntity>(@"select ID,StoreName,StoreCode From BF_Store where CompanyId=@CompanyId and isdeleted=0 and isstop=0 ", new { CompanyId = companyid,etypeid = userid}).ToList();
                return data;

            }
        }
        /// <summary>
        /// 获取授权的门店信息
        /// </summary>
        /// <returns></returns>
        public List<StoreEntity> GetStoresLimit(string companyid, string userid)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Also drops stores whose IDs appear in the forbid table with xtype 2 for this
                // user. The result is therefore a subset of what GetStores returns for the same
                // company.
                var data = conn.Query<StoreEntity>(@"select ID,StoreName,StoreCode From BF_Store where CompanyId=@CompanyId and isdeleted=0 and isstop=0 and id not in(select xtypeid from  BF_BaseInfo_forbid fb where  fb.xtype= 2 and fb.etypeid=@etypeid and CompanyId=@CompanyId)", new { CompanyId = companyid, etypeid = userid }).ToList();
                return data;

            }
        }
        /// <summary>
        /// 根据门店ID获取门店信息
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        public CentralApiSdk.Domain.StorePOS GetStore(string storeId,string companyid)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    string strSql = @"SELECT a.* from BF_Store a  where a.companyId=@companyid and a.id=@storeid limit 1";
                    var storeValue = new { companyid = companyid, storeid = storeId };
                    // Maps to the SDK StorePOS type, whose IsStop flag CheckStoreStatus reads.
                    var storeEntity = conn.QueryFirstOrDefault<CentralApiSdk.Domain.StorePOS>(strSql, storeValue);
                    return storeEntity;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                // The original exception is logged and replaced by a generic one asking to retry
                // later, so callers see only an Exception with that text.
                throw new Exception("获取门店数据的时候发生了以尝，请稍后重试");
            }
        }

        /// <summary>
        /// 根据POS编码获取POS机信息
        /// </summary>
        /// <param name="poscode"></param>
        /// <param name="storeId"></param>
        /// <returns></returns>
        public CentralApiSdk.Domain.POS GetPOS(string poscode, string storeId, string companyid)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Finds the POS by code, whereas GetPosStatus below finds it by ID; both
                    // return null when no row matches.
                    string strSql = @"SELECT a.* from BF_POS a  where a.companyId=@companyid and a.storeid=@storeid and a.poscode=@poscode limit 1";
                    var storeValue = new { companyid = companyid, storeid = storeId, poscode = poscode };
                    var posEntity = conn.QueryFirstOrDefault<CentralApiSdk.Domain.POS>(strSql, storeValue);
                    return posEntity;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 根据pos编号，门店编号，公司编号查询
        /// </summary>
        /// <param name="posId"></param>
        /// <param name="storeId"></param>
        /// <param name="companyid"></param>
        /// <returns></returns>
        private CentralApiSdk.Domain.POS GetPosStatus(string posId, string storeId, string companyid)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    string strSql = @"SELECT a.* from BF_POS a  where a.companyId=@companyid and a.storeid=@storeid and a.id=@id limit 1";
                    var storeValue = new { companyid = companyid, storeid = storeId, id = posId };
                    var posEntity = conn.QueryFirstOrDefault<CentralApiSdk.Domain.POS>(strSql, storeValue);
                    return posEntity;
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
