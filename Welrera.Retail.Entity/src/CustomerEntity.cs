/*
 * Row type for the BF_Customer table, holding a member card's holder, type, discount, balance,
 * points, dates, status and upload state. Properties marked Write(false) are skipped by
 * Dapper.Contrib's Insert and Update and only carry values read or set for display. Clone gives a
 * shallow copy, and SearchType is a separate unmapped id-and-name pair.
 */
using System;
using System.Collections.Generic;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_Customer")]
    public class CustomerEntity : ICloneable
    {
        /// <summary>
        /// The six id strings start as empty strings, not null, so code can compare or concatenate
        /// them at once; Number, CustomerName, PhoneNumber, CardNumber and the other strings still
        /// start as null.
        /// </summary>
        public CustomerEntity()
        {
            ID = string.Empty;
            CompanyID = string.Empty;
            CustomerID = string.Empty;
            HolderID = string.Empty;
            CardTypeID = string.Empty;
            CreatorID = string.Empty;
        }

        /// <summary>
        /// The string key is supplied by the caller; ExplicitKey makes Dapper.Contrib insert it as
        /// given.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public string CustomerID { get; set; }

        public string Number { get; set; }

        public string CustomerName { get; set; }

        public string PhoneNumber { get; set; }

        public string CardNumber { get; set; }

        public string HolderID { get; set; }

        public string CardTypeID { get; set; }

        public decimal Discount { get; set; }

        public decimal Balance { get; set; }

        public decimal Points { get; set; }

        public DateTime HandOutDate { get; set; }

        public DateTime ValidDate { get; set; }

        public int CardStatus { get; set; }

        public bool Deleted { get; set; }

        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// NeedUpload and the nullable UploadTime record upload state; UploadTime stays null until
        /// a value is set.
        /// </summary>
        public bool NeedUpload { get; set; }

        public DateTime? UploadTime { get; set; }

        public int PlatformType { get; set; }

        /// <summary>
        /// Not written by Insert or Update; it carries a value only while the object is in memory.
        /// </summary>
        [Write(false)]
        public string PlatformTypeName { get; set; }

        public string EshopName { get; set; }

        [Write(false)]
        public string CardName { get; set; }

        public string CreatorID { get; set; }

        [Write(false)]
        public bool CanIntegral { get; set; }

        [Write(false)]
        public bool CanDeposit { get; set; }

        /// <summary>
        /// The password flag and password are display-only here: Write(false) keeps both out of
        /// Insert and Update.
        /// </summary>
        [Write(false)]
        public bool IsAuthenticationCipher { get; set; }

        [Write(false)]
        public string VipPassword { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares reference members such as the
        /// StoreIds list with the original; changing that list through one is seen by the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #region 移动服务平台中的字段
        /// <summary>
        /// VipMemberId is stored in the table, while HasPassWord, StoreIds and StoreNames in this
        /// region are marked Write(false) and are not stored.
        /// </summary>
        public string VipMemberId { get; set; }
        [Write(false)]
        public bool HasPassWord { get; set; }
        [Write(false)]
        public List<UInt64> StoreIds { get; set; }
        [Write(false)]
        public string StoreNames { get; set; }
        #endregion
    }

    /// <summary>
    /// 搜索类型
    /// </summary>
    public class SearchType {
        /// <summary>
        /// SearchType has no Table attribute and only pairs an integer ID with a display name.
        /// </summary>
        public Int32 ID { get; set; }
        public string TypeName { get; set; }
    }
}
