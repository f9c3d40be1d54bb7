/*
 * Reads system configuration rows for one company. The company is set at construction or later
 * through CompanyId. Each query creates a new SysConfigDataDB and passes it the stored company id,
 * so a change to CompanyId affects every later lookup.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Entity;
using System.Collections.Generic;

namespace Welrera.Retail.BillPlugin.Model
{
    /// <summary>
    /// 系统配置信息
    /// </summary>
    public class SysConfigBiz
    {
        private string companyId;
        public string CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }

        public SysConfigBiz(string id)
        {
            companyId = id;
        }

        /// <summary>
        /// 查询sysconfig所有企业配置数据
        /// </summary>
        /// <returns></returns>
        public List<SysConfigEntity> GetSysConfigEntities()
        {
            SysConfigDataDB db = new SysConfigDataDB();
            return db.GetSysConfigEntities(this.companyId);
        }

        /// <summary>
        /// 根据设置项名称，查询sysconfig本地数据
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SysConfigEntity GetSysConfigByName(string name)
        {
            SysConfigDataDB db = new SysConfigDataDB();
            // Takes the setting name first, then the company id.
            return db.GetSysConfigByName(name, this.companyId);
        }
    }
}
