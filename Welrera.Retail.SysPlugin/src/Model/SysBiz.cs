/*
 * Gives the plugin company-scoped access to SysDB, taking the company id from the signed-in user
 * once, when the object is built. Each method creates its own SysDB, so the seven-day cleanup
 * cutoff is recomputed on every call. ClearAll and the parameterless GetConfigEntity do not use
 * the company id.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using System.Collections.Generic;
using Welrera.Retail.SysPlugin.DB;

namespace Welrera.Retail.SysPlugin.Model
{
    public class SysBiz
    {
        private string companyId;
        public SysBiz()
        {
            // CurrentAuthHelper.CurrentUser must already be set when a SysBiz is built. If the
            // user changes later, this instance keeps the old company id.
            this.companyId = CurrentAuthHelper.CurrentUser.CompanyID;
        }


        /// <summary>
        /// 清空缓存数据
        /// </summary>
        public void ClearCache()
        {
            SysDB db = new SysDB();
            // Order cleanup runs first. If it rolls back, it returns quietly and the sync log
            // cleanup still runs.
            db.DeleteOrder(this.companyId);
            db.DeleteSyncLog(this.companyId);
        }

        /// <summary>
        /// 清空基础缓存数据
        /// </summary>
        public void ClearSysInit()
        {
            SysDB db = new SysDB();
            db.DeleteSysInit(this.companyId);
        }


        public void ClearAll()
        {
            SysDB db = new SysDB();
            // Empties every table except BF_SysConfig and BF_Shortcut for all companies, not only
            // the current one.
            db.RebulidTables();
        }




        /// <summary>
        ///  基础配置文件表
        /// </summary>
        /// <returns></returns>
        public SysConfigEntity GetConfigEntity()
        {
            SysDB db = new SysDB();
            var data = db.GetConfigEntity();
            return data;
        }

        /// <summary>
        /// 获取收款方式
        /// </summary>
        /// <returns></returns>
        public IList<PaymentShowEntity> GetPayments()
        {
            SysDB db = new SysDB();
            var data = db.GetPayments(this.companyId);
            return data;
        }

        /// <summary>
        /// 获取基础配置
        /// </summary>
        /// <param name="configName"></param>
        /// <returns></returns>
        public SysConfigEntity GetConfigEntity(string configName)
        {
            SysDB db = new SysDB();
            var data = db.GetConfigEntity(configName, this.companyId);
            return data;
        }

        public void UpdateConfigEntity(string configName, string value)
        {
            SysDB db = new SysDB();
            db.UpdateConfigEntity(configName, this.companyId, value);
        }
    }
}
