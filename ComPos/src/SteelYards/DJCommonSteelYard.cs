/*
 * Reads weight for the DJLow type through the shared ComHelper serial port and CommonAnalysis.
 * param holds the type number that picks the parser.
 */
using System;
using System.Threading;

namespace ComPos.SteelYards
{
    public class DJCommonSteelYard : ISteelYard
    {
        public ComConfig config { get; set; }

        public SteelTypeEnmu SteelType
        {
            get { return SteelTypeEnmu.DJLow; }
        }

        public void Init()
        {
            // Overwrites the process-wide ComHelper config, so this device's settings apply to
            // every later ComHelper call.
            ComHelper.config = config;
            ComHelper.OpenCom();
        }

        public decimal GetSteelWeight()
        {
            string steelStr = string.Empty;
            try
            {
                int WeightCount = 5;

                // Up to five reads. An empty read throws at once, while text that does not parse
                // as a decimal waits 100 ms and is read again before the final error.
                do
                {
                    WeightCount--;
                    var steelData = ComHelper.GetComData();

                    steelStr = steelData;

                    if (string.IsNullOrEmpty(steelData))
                    {
                        throw new Exception("读取计价秤重量失败，请检查配置！");
                    }
                    var weight = AnalysisWeightString(steelData);
                    decimal temp;
                    if (decimal.TryParse(weight, out temp))
                    {
                        return temp;
                    }
                    Thread.Sleep(100);
                } while (WeightCount > 0);

                throw new Exception(string.Format("计价秤返回了错误的数据，请重试"));
            }
            catch (Exception ex)
            {
                // Rethrown with only the message kept, so callers see a plain Exception.
                throw new Exception(ex.Message);
            }
        }

        private string AnalysisWeightString(string seroData)
        {
            // param is cast to the enum, so only a value of exactly 100 reaches the DJ parser.
            return CommonAnalysis.AnalysisWeightString((SteelTypeEnmu)this.param, seroData);
        }


        public decimal GetSteelTotal()
        {
            throw new NotSupportedException();
        }

        public bool SetPrice(decimal price)
        {
            return true;
        }

        public void Destory()
        {
            ComHelper.CloseCom();
        }

        public object param { get; set; }
    }
}
