/*
 * Two helpers over BF_SysConfig. SysVersionConfigDAL reads, inserts and deletes the version rows
 * directly in the database. SysConfigManager keeps the current company's settings in the static
 * SysConfigList, which InitSysConfig fills after login, and answers most lookups from that cached
 * list. InsertOrUpdate writes to the database and then adds to or reloads the cache so the two
 * stay in step. Cached lookups made before InitSysConfig fail because the list is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Utils;
using Dapper;
using Welrera.Retail.Entity;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Business.Entity;

namespace Welrera.Retail.Common.Business
{
    /// <summary>
    /// 系统版本相关内容查询
    /// </summary>
    public class SysVersionConfigDAL
    {
        /// <summary>
        /// 读取版本相关内容
        /// </summary>
        /// <returns></returns>
        public List<SysConfigEntity> GetVersionConfigEntity()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // No company filter is applied, so this returns the VersionNumber and
                // NewVersionNumber rows of every company. The list is empty when neither row
                // exists.
                var data = conn.Query<SysConfigEntity>("Select ID,ConfigName,ConfigValue,ConfigComment From BF_SysConfig Where ConfigName in ('VersionNumber','NewVersionNumber')").ToList();
                return data;
            }
        }

        /// <summary>
        /// 将新版本号插入到系统配置表
        /// </summary>
        /// <param name="configEntity"></param>
        public void UpdateVersionConfig(SysConfigEntity configEntity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Inserts a new row through Dapper.Contrib rather than updating an existing one.
                conn.Insert(configEntity);
            }
        }

        /// <summary>
        /// 弹出提示升级窗口后，则删除掉NewVersionNumber这个配置值
        /// </summary>
        /// <param name="configEntity"></param>
        public void DeleteNewVersionEntity(SysConfigEntity configEntity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Delete(configEntity);
            }
        }
    }

    /// <summary>
    /// 系统配置（BF_SysConfig）管理类
    /// </summary>
    public class SysConfigManager
    {
        /// <summary>
        /// 系统生成的所有配置信息
        /// </summary>
        public static IList<SysConfigEntity> SysConfigList;

        /// <summary>
        /// 电子秤配置
        /// </summary>
        public static SteelConfig steelConfig
        {
            get
            {
                // Searches only the cached list, so InitSysConfig must have run first. The name
                // must be exactly steelconfig, since this string equality is case-sensitive.
                var steelSetting = SysConfigList.Where(x => x.ConfigName == "steelconfig").FirstOrDefault();
                if (steelSetting != null && !string.IsNullOrEmpty(steelSetting.ConfigValue))
                {
                    // A new object is deserialized on each read, so changes made to a returned
                    // object are not kept.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<SteelConfig>(steelSetting.ConfigValue);
                }
                else //初始化默认值
                {
                    // A missing row or empty value yields these defaults, e.g. port COM1 at 9600
                    // baud, 8 data bits, 1 stop bit and a 5 second auto-close.
                    var s = new SteelConfig();
                    s.ComName = "COM1";
                    s.Brand = 1;
                    s.BraudRate = 9600;//默认
                    s.DataByte = 8;
                    s.IsModal = false;
                    s.ResTime = 5;
                    s.CheckByte = 0;
                    s.StopByte = 1;
                    s.IsFast = true; //初始化为true， 本地秤支持快速获取重量
                    s.IsPopWeight = false;//初始化为false， 默认不自动弹出
                    s.AutoCloseTime = 5;//自动关闭时间
                    return s;
                }
            }
        }

        /// <summary>
        /// 获取当前系统COM端口
        /// </summary>
        public static IList<string> ComPorts = new List<string>();

        /// <summary>
        /// 刷新本地COM端口
        /// </summary>
        public static void RefreshComPort()
        {
            // Replaces the list with a snapshot of the serial ports present now; ComPorts stays
            // empty until this is first called.
            ComPorts= System.IO.Ports.SerialPort.GetPortNames().ToList();
        }


        /// <summary>
        /// 初始化系统配置
        /// </summary>
        public static void InitSysConfig()
        {
            // Must follow SetLoginUser, because it reads the current user's company. It replaces
            // the whole cache, discarding entries added since the last load.
            SysConfigList = GetSysConfigEntities(CurrentAuthHelper.CurrentUser.CompanyID);
        }
        
        /// <summary>
        /// 开启序列号时，则重置累积相同商品配置
        /// </summary>
        public static void InitCumulationConfig()
        {
            if(IsSerialNoEnabled())
            {
                // With serial numbers on, this forces IsCumulation to 0. The new Cuid is kept only
                // if no such row exists yet, because InsertOrUpdate swaps in the existing ID.
                InsertOrUpdate(new List<SysConfigEntity>() {
                new SysConfigEntity() { ID= Cuid.NewCuid(),CompanyId=CurrentAuthHelper.CurrentUser.CompanyID,ConfigComment="相同商品累加",ConfigName= "IsCumulation", ConfigValue="0", ModifiedTime=DateTime.Now }
                });
            }
        }

        /// <summary>
        /// 是否累积相同商品
        /// </summary>
        /// <returns></returns>
        public static bool IsCumulation()
        {
            var sysconfg = GetSysConfigByName("IsCumulation", CurrentAuthHelper.CurrentUser.CompanyID);
            // Accumulation defaults to on: only an exact value of 0 turns it off. A missing row, a
            // blank value or 1 all return true.
            if (sysconfg != null && !string.IsNullOrWhiteSpace(sysconfg.ConfigValue) && sysconfg.ConfigValue == "0")
                return false;
            return true;
        }

        /// <summary>
        /// 是否启用序列号
        /// </summary>
        /// <returns></returns>
        public static bool IsSerialNoEnabled()
        {
            var serialNoConfg = GetSysConfigByName("serialnoenabled", CurrentAuthHelper.CurrentUser.CompanyID);
            // Off by default: only an exact value of 1 turns it on. A value such as true, or a
            // missing row, returns false.
            if (serialNoConfg != null && !string.IsNullOrWhiteSpace(serialNoConfg.ConfigValue) && serialNoConfg.ConfigValue.ToString() == "1")               
                return true;
            return false;
        }

        /// <summary>
        /// 是否使用单品条码
        /// </summary>
        /// <returns></returns>
        public static bool IsUseUnitSkuBarcodes()
        {
            var isUnitSkuBarcodeConfg = GetSysConfigByName("isunitskubarcode", CurrentAuthHelper.CurrentUser.CompanyID);
            if (isUnitSkuBarcodeConfg != null && !string.IsNullOrWhiteSpace(isUnitSkuBarcodeConfg.ConfigValue) && isUnitSkuBarcodeConfg.ConfigValue.ToString() == "1")
                return true;
            return false;
        }

        /// <summary>
        /// 根据公司ID获取系统配置信息
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        private static List<SysConfigEntity> GetSysConfigEntities(string companyid)
        {
            string strSql = "select * from BF_SysConfig where CompanyId=@CompanyId";

            using (var conn = DbCreator.GetOpenConn())
            {
                var data = conn.Query<SysConfigEntity>(strSql, new { CompanyId = companyid }).ToList();
                return data;
            }
        }

        /// <summary>
        /// 根据配置项获取值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static SysConfigEntity GetSysConfigByName(string name, string companyid)
        {
            // Answers from the cache only, so settings written to the database since the last
            // InitSysConfig are not seen.
            return SysConfigList.Where(x => x.ConfigName == name && x.CompanyId == companyid).FirstOrDefault();
        }

        /// <summary>
        /// 根据配置项获取值
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static SysConfigEntity GetSysConfigByName(string name)
        {
            // Unlike the overload above, this queries the database on every call and has no
            // company filter. With several companies it returns whichever matching row comes
            // first.
            string strSql = "select * from BF_SysConfig where ConfigName=@configName";

            using (var conn = DbCreator.GetOpenConn())
            {
                var data = conn.Query<SysConfigEntity>(strSql, new { configName = name }).ToList().FirstOrDefault();
                return data;
            }
        }

        /// <summary>
        /// 插入更新系统配置信息
        /// </summary>
        /// <param name="lstEntity"></param>
        public static void InsertOrUpdate(List<SysConfigEntity> lstEntity)
        {
            string strSql = "select * from BF_SysConfig where CompanyId=@CompanyId and configname=@name";

            using (var conn = DbCreator.GetOpenConn())
            {
                // All entities share one connection with no transaction, so a failure part way
                // through leaves the earlier entities written.
                foreach (var entity in lstEntity)
                {

                    //判断记录是否存在
                    var tmpEntity =
                        conn.QueryFirstOrDefault<SysConfigEntity>(strSql, new { CompanyId = entity.CompanyId, name = entity.ConfigName });
                    // Existence is checked in the database by company and name, not in the cache.
                    if (tmpEntity == null)
                    {
                        conn.Insert(entity);
                        SysConfigList.Add(entity);
                    }
                    else
                    {
                        // Copies the stored ID into the caller's entity, so the object passed in
                        // is modified and the update targets the existing row.
                        entity.ID = tmpEntity.ID;
                        conn.Update(entity);
                        // Reloads the full cache for the logged-in user's company after each
                        // updated entity, so n updates cause n full reloads.
                        InitSysConfig();
                    }
                }
            }
        }
    }
}
