/*
 * Flat row model for the customer-display cart, made of plain properties with no change
 * notification. One of two clone overloads fills it, from either a product line or a counted-card
 * usage line. Each clone copies only the display fields it names. Index, VisValue, SkuId, Unit,
 * UnitRate, the Prop*Id fields and the Old* values keep whatever was set before.
 */
using System;
using System.Windows;

namespace Welrera.Retail.Common.Business.Entity
{
    /// <summary>
    /// 客显购物车网页实体类
    /// </summary>
    public class ScrenPtypeShowEntity
    {
        /// <summary>
        /// Index is stored but neither clone overload sets it, so callers assign it.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }
        /// <summary>
        /// 是否将本编辑赠品的数量等信息编辑时进行显示和隐藏控制
        /// </summary>
        public Visibility VisValue
        {
            get;
            set;
        }
        private int index;
        /// <summary>
        /// 商品编号
        /// </summary>
        public string Id
        {
            get;
            set;
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string FullName
        {
            get;
            set;
        }
        /// <summary>
        /// skuid
        /// </summary>
        public string SkuId
        {
            get;
            set;
        }
        /// <summary>
        /// 商品计量单位
        /// </summary>
        public int Unit
        {
            get;
            set;
        }
        /// <summary>
        /// Unit name text; the clone overloads fill this rather than the numeric Unit.
        /// </summary>
        public string Unit1
        {
            get;
            set;
        }
        public decimal UnitRate
        {
            get;
            set;
        }
        /// <summary>
        /// 商品属性1
        /// </summary>
        public string Prop1Name
        {
            get;
            set;
        }
        /// <summary>
        /// 商品属性2
        /// </summary>
        public string Prop2Name
        {
            get;
            set;
        }
        /// <summary>
        /// 商品属性3
        /// </summary>
        public string Prop3Name
        {
            get;
            set;
        }
        /// <summary>
        /// 商品属性Id1
        /// </summary>
        public string Prop1Id
        {
            get;
            set;
        }
        /// <summary>
        /// 商品属性Id2
        /// </summary>
        public string Prop2Id
        {
            get;
            set;
        }
        /// <summary>
        /// 商品属性Id3
        /// </summary>
        public string Prop3Id
        {
            get;
            set;
        }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount
        {
            get
            {
                return discount;
            }
            set
            {
                discount = value;
            }
        }
        /// <summary>
        /// 原来的折扣
        /// </summary>
        public decimal OldDiscount
        {
            get;
            set;
        }
        /// <summary>
        /// 原来的价格
        /// </summary>
        public decimal OldPrice
        {
            get;
            set;
        }
        private decimal discount;
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            get
            {
                return price;
            }
            set
            {
                price = value;
            }
        }
        private decimal price;
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal JPrice
        {
            get
            {
                return jPrice;
            }
            set
            {
                jPrice = value;
            }
        }
        private decimal jPrice;
        public decimal OldCount { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }
        private decimal count;
        /// <summary>
        /// 小计金额
        /// </summary>
        public decimal LightTotal
        {
            get
            {
                return lightTotal;
            }
            set
            {
                lightTotal = value;
            }
        }
        /// <summary>
        /// Public backing field of LightTotal, so it can be written directly without going through
        /// the property.
        /// </summary>
        public decimal lightTotal;
        /// <summary>
        /// Copies name, the three property names, unit name, count, price, discount, member price
        /// and subtotal one-for-one from a product display line.
        /// </summary>
        public void clone(Welrera.Retail.Entity.PtypeShowEntity entity)
        {            
            Id = entity.Id;
            FullName = entity.FullName;
            Prop1Name = entity.Prop1Name;
            Prop2Name = entity.Prop2Name;
            Prop3Name = entity.Prop3Name;
            Unit1 = entity.Unit1;
            Count = entity.Count;
            Price = entity.Price;
            Discount = entity.Discount;
            JPrice = entity.JPrice;
            LightTotal = entity.LightTotal;
        }
        /// <summary>
        /// Maps a counted-card usage line onto the same cart shape, so the display treats each use
        /// like a product row.
        /// </summary>
        public void clone(Welrera.Retail.Entity.CardNumberInfoShowEntity entity)
        {
            // The product id is converted to text because Id is a string here.
            Id =entity.PtypeId.ToString();
            FullName = entity.PFullName;
            Prop1Name = entity.Prop1Name;
            Prop2Name = entity.Prop2Name;
            // The card line has only two property names, so the third is blanked.
            Prop3Name = string.Empty;
            Unit1 = entity.UnitName;
            Count = entity.CastNumbers;
            Price = entity.NumberPrice;
            // Discount is fixed at 1 (decimal.One), and both Price and JPrice take NumberPrice, so
            // the row shows no discount and no separate member price.
            Discount = decimal.One;
            JPrice = entity.NumberPrice;
            // The subtotal is the card line's UseTotal as given, not recomputed from Count and
            // Price.
            LightTotal = entity.UseTotal;
        }
    }
}
