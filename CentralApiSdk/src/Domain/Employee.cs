/*
 * Describes one employee: ID, names, UserCode, Mobile, StoreId, ModifiedTime, and stop, delete,
 * IsPtypeLimit and IsBtypeLimit flags.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class Employee : WelreraObject
    {
        public ulong ID { get; set; }

        public string FullName { get; set; }

        public string Name { get; set; }

        public string NamePy { get; set; }

        public string UserCode { get; set; }

        public string Mobile { get; set; }

        /// <summary>
        /// IsStop and Deleted are int, not bool like the limit flags below, so callers test their
        /// numeric values.
        /// </summary>
        public int IsStop { get; set; }

        public int Deleted { get; set; }

        public DateTime ModifiedTime { get; set; }

        public ulong StoreId { get; set; }

        public bool IsPtypeLimit { get; set; }

        public bool IsBtypeLimit { get; set; }
    }
}
