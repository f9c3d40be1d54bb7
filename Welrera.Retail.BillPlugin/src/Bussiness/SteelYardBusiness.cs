/*
 * Reads weight from a serial-port price scale. The scale object is created lazily and then shared.
 * GetSteelWeight builds the scale on first use through CreateSteelYard and falls back to 1 if that
 * fails. CreateSteelYard reads the current scale settings and either reopens the existing scale
 * with them or creates it, passing an empty receive callback.
 */
using System;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common;
using ComPos;

namespace Welrera.Retail.BillPlugin.Bussiness
{
    /// <summary>
    /// 电子秤业务类
    /// </summary>
    public class SteelYardBusiness
    {
        /// <summary>
        /// This field is static, so one scale instance is shared by every SteelYardBusiness object.
        /// </summary>
        private static SteelYard steelYard;

        public delegate void TOnShowWeight(int stable, int keyvalue, Double weight, string sunit, string sflag);
        /// <summary>
        /// The callback is created once per instance and reused on later calls.
        /// </summary>
        private TOnShowWeight fOnShowWeight = null;

        /// <summary>
        /// 电子称初始化操作回调
        /// </summary>
        /// <param name="stable"></param>
        /// <param name="keyvalue"></param>
        /// <param name="weight"></param>
        /// <param name="sunit"></param>
        /// <param name="sflag"></param>
        private void OnShowWeight(int stable, int keyvalue, Double weight, string sunit, string sflag)
        {

        }

        /// <summary>
        /// 获取重量
        /// </summary>
        /// <returns></returns>
        public decimal GetSteelWeight()
        {
            if (steelYard == null)
            {
                var isCreated = this.CreateSteelYard();
                if (!isCreated)
                {
                    // When the scale cannot be created, the caller gets 1 instead of a reading.
                    return 1;//沿用以前的标志
                }
            }
            return steelYard.GetSteelWeight();
        }


        /// <summary>
        /// 创建称实体
        /// </summary>
        public bool CreateSteelYard()
        {
            // Settings are read on every call, so a reopen picks up the current port, baud rate
            // and brand.
            SteelConfig SteelConfigMode = SysConfigManager.steelConfig;

            if (fOnShowWeight == null)
            {
                fOnShowWeight = new TOnShowWeight(OnShowWeight);
            }

            ComConfig comConfig = new ComConfig
            {
                BaudRate = SteelConfigMode.BraudRate,
                DataBits = SteelConfigMode.DataByte,
                Parity = SteelConfigMode.CheckByte,
                PortName = SteelConfigMode.ComName,
                StopBits = SteelConfigMode.StopByte,
                ReceiveDele = fOnShowWeight
            };

            try
            {
                // An existing scale is reopened with the new settings rather than replaced.
                if (steelYard != null)
                {
                    steelYard.ReOpen(comConfig, SteelConfigMode.Brand);
                }
                else
                {
                    steelYard = new SteelYard(comConfig, SteelConfigMode.Brand);
                }
                return true;
            }
            catch (Exception ex)
            {
                // On failure, the exception is logged together with the settings serialized as
                // JSON, and false is returned.
                Loger.WriteErrorLog("创建计价秤实体出错:" + Newtonsoft.Json.JsonConvert.SerializeObject(SteelConfigMode), ex);
                return false;
            }
        }
    }
}
