/*
 * Member card snapshot with no logic. It holds member and card ids, holder and contact strings,
 * card type, discount, balance and points, issue and valid dates, status, a deleted flag and a
 * list of store ids.
 */
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    public class VipCard:WelreraObject
    {
        public ulong VipMemberID { get; set; }
        public ulong VipCardId { get; set; }
        public string Number { get; set; }
        public int PlatformType { get; set; }
        public string EshopName { get; set; }
        public string CustomerName { get; set; }
        public string PhoneNumber { get; set; }
        public string CardNumber { get; set; }
        public string HolderID { get; set; }
        public ulong CardTypeID { get; set; }
        public decimal Discount { get; set; }
        public decimal Balance { get; set; }
        public decimal Points { get; set; }
        public DateTime HandOutDate { get; set; }
        /// <summary>
        /// ValidDate and the other DateTime fields are non-nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ValidDate { get; set; }
        public int CardStatus { get; set; }
        public DateTime ModifiedTime { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// StoreId is a list despite its singular name, and it starts null until assigned.
        /// </summary>
        public List<UInt64> StoreId { get; set; }
    }
}
