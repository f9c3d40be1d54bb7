using System;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 促销类型
    /// </summary>
    public enum PromoType
    {
        /// <summary>
        ///组合
        /// </summary>
        Combo=1,
        /// <summary>
        ///特价
        /// </summary>
        SPrice=2,
        /// <summary>
        /// 满量
        /// </summary>
        OverNum=3,
        /// <summary>
        /// 满金额
        /// </summary>
        OverTotal=4,  
        //内嵌组合子类型，用百
        ComboSku=101 ,

    }
}
