/*
 * Wraps one scale device behind a stable object: it turns an integer type into an ISteelYard,
 * hands it the port config, initialises it, and forwards weight, total and price calls to it.
 * ReOpen swaps the device in place.
 */
using System;
using ComPos.SteelYards;

namespace ComPos
{
    public class SteelYard
    {
        public SteelYard(ComConfig con, int type)
        {
            this.config = con;
            ReOpen(con, type);
        }
        /// <summary>
        /// 串口设备
        /// </summary>
        private ComConfig config;

        /// <summary>
        /// 电子称实体
        /// </summary>
        private ISteelYard steelYard;

        /// <summary>
        /// 创建电子称
        /// </summary>
        /// <param name="type"></param>
        private void CreateSteel(int type)
        {
            try
            {
                SteelTypeEnmu value = (SteelTypeEnmu)type;
                // Any value of 100 or more selects the DJLow implementation and keeps the raw
                // number in param; e.g. 1 creates the DJ device, and 100 creates the DJLow one
                // with param 100.
                if (type >= (int)SteelTypeEnmu.DJLow)
                {
                    steelYard = SteelInstanceHelper.CreatePosInstance(SteelTypeEnmu.DJLow);
                    steelYard.param = type;
                }
                else
                {
                    steelYard = SteelInstanceHelper.CreatePosInstance(value);
                }
                // Config must be set before Init, since both implementations open their port from
                // it during Init.
                steelYard.config = config;
                steelYard.Init();
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 重设配置
        /// </summary>
        /// <param name="con"></param>
        /// <param name="type"></param>
        public void ReOpen(ComConfig con, int type)
        {
            config = con;
            // The old device is destroyed first, so its port is closed before the new device opens
            // it.
            if (steelYard != null)
            {
                steelYard.Destory();
            }
            CreateSteel(type);
        }

        /// <summary>
        /// 获取称重的重量
        /// </summary>
        /// <returns></returns>
        public decimal GetSteelWeight()
        {
            return steelYard.GetSteelWeight();
        }

        /// <summary>
        /// 获取累计重量
        /// </summary>
        /// <returns></returns>
        public decimal GetSteelTotal()
        {
            return steelYard.GetSteelTotal();
        }

        /// <summary>
        /// 设置价格
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        public bool SetSteelPrice(decimal price)
        {
            return steelYard.SetPrice(price);
        }
    }
}
