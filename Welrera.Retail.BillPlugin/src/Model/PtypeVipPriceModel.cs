namespace Welrera.Retail.BillPlugin.Model
{
    public class PtypeVipPriceModel
    {
        public string PtypeId { get; set; }

        public int Unit { get; set; }

        /// <summary>
        /// 第1档会员价
        /// </summary>
        public decimal FirstVipPrice { get; set; }

        /// <summary>
        /// 第2档会员价
        /// </summary>
        public decimal SecondVipPrice { get; set; }
        /// <summary>
        /// 第3档会员价
        /// </summary>
        public decimal ThirdVipPrice { get; set; }

        /// <summary>
        /// 第4档会员价
        /// </summary>
        public decimal FourthVipPrice { get; set; }
        /// <summary>
        /// 第5档会员价
        /// </summary>
        public decimal FifthVipPrice { get; set; }
    }
}
