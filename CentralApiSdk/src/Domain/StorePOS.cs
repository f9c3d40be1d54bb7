/*
 * Data-only store record with ids, name, code, flags, a modification time, StorePass and the list
 * of its POS terminals. POSes has no initializer, so it is null until assigned.
 */
namespace CentralApiSdk.Domain
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 门店
    /// </summary>
    public class StorePOS : WelreraObject
    {
        public ulong StoreID { get; set; }

        public string StoreName { get; set; }

        public string StoreCode { get; set; }

        public bool IsStop { get; set; }

        public bool IsDeleted { get; set; }

        public ulong MasterID { get; set; }

        public ulong KtypeId { get; set; }

        public DateTime ModifiedTime { get; set; }
        //开卡密码
        public string StorePass { get; set; }
        //POS机信息
        public IList<POS> POSes { get; set; }
    }
    
}
