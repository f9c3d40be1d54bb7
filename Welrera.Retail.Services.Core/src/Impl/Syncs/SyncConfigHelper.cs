/*
 * Exposes sync interval settings as integers read from appSettings keys named synctime_*. Each
 * key's raw string is captured once in a static field when the class is first used. Every property
 * passes its field to GetValueOrDefault on each read and falls back to 10 when the key is missing,
 * empty or not an integer.
 */
using System.Configuration;

namespace Welrera.Retail.Services.Core.Impl.Syncs
{
    public class SyncConfigHelper
    {
        /// <summary>
        /// Each field holds the raw string of one appSettings key, or null when the key is absent.
        /// Static initializers run once, before the type is first used, and nothing in the class
        /// reassigns these fields, so later edits to the config are not seen while the process
        /// runs.
        /// </summary>
        static string synctime_customer = ConfigurationManager.AppSettings["synctime_customer"];
        static string synctime_customeradd = ConfigurationManager.AppSettings["synctime_customeradd"];
        static string synctime_employee = ConfigurationManager.AppSettings["synctime_employee"];
        static string synctime_loginstatus = ConfigurationManager.AppSettings["synctime_loginstatus"];
        static string synctime_cardtype = ConfigurationManager.AppSettings["synctime_cardtype"];
        static string synctime_permissions = ConfigurationManager.AppSettings["synctime_permissions"];
        static string synctime_orderadd = ConfigurationManager.AppSettings["synctime_orderadd"];
        static string synctime_serialnostock = ConfigurationManager.AppSettings["synctime_serialnostock"];
        static string synctime_goodsstockbatch = ConfigurationManager.AppSettings["synctime_goodsstockbatch"];
        static string synctime_sysconfig = ConfigurationManager.AppSettings["synctime_sysconfig"];
        static string synctime_workshift = ConfigurationManager.AppSettings["synctime_workshift"];
        static string synctime_paymenttype = ConfigurationManager.AppSettings["synctime_paymenttype"];
        static string synctime_pointrule = ConfigurationManager.AppSettings["synctime_pointrule"];
        static string synctime_ptype = ConfigurationManager.AppSettings["synctime_ptype"];
        static string synctime_ptypecombo = ConfigurationManager.AppSettings["synctime_ptypecombo"];
        static string synctime_ptypeprop = ConfigurationManager.AppSettings["synctime_ptypeprop"];
        static string synctime_ptypepropvalue = ConfigurationManager.AppSettings["synctime_ptypepropvalue"];
        static string synctime_storepos = ConfigurationManager.AppSettings["synctime_storepos"];
        static string synctime_countchange = ConfigurationManager.AppSettings["synctime_countchange"];

        /// <summary>
        /// Reads the key synctime_ordercount; like every field here, a missing or non-numeric value
        /// makes its property return 10.
        /// </summary>
        static string synctime_orderCount= ConfigurationManager.AppSettings["synctime_ordercount"];


        static string synctime_vipprice = ConfigurationManager.AppSettings["synctime_vipprice"];


        /// <summary>
        /// Every getter re-parses its cached string on each access, so repeated reads always return
        /// the same number for the life of the process.
        /// </summary>
        public static int SyncTime_OrderCount
        {
            get
            {
                return GetValueOrDefault(synctime_orderCount, 10, 10);
            }
        }
        public static int SyncTime_Customer
        {
            get
            {
                return GetValueOrDefault(synctime_customer, 10, 10);
            }
        }

        /// <summary>
        /// Reads synctime_customeradd, a key separate from synctime_customer, so the two intervals
        /// can be set independently.
        /// </summary>
        public static int SyncTime_CustomerAdd
        {
            get
            {
                return GetValueOrDefault(synctime_customeradd, 10, 10);
            }
        }

        public static int SyncTime_Employee
        {
            get
            {
                return GetValueOrDefault(synctime_employee, 10, 10);
            }
        }

        public static int SyncTime_LoginStatus
        {
            get
            {
                return GetValueOrDefault(synctime_loginstatus, 10, 10);
            }
        }

        public static int SyncTime_CardType
        {
            get
            {
                return GetValueOrDefault(synctime_cardtype, 10, 10);
            }
        }

        public static int SyncTime_Permissions
        {
            get
            {
                return GetValueOrDefault(synctime_permissions, 10, 10);
            }
        }

        /// <summary>
        /// Each remaining property follows the same pattern: one field, one key and a fallback of
        /// 10; adding a setting means adding both a field and a getter.
        /// </summary>
        public static int SyncTime_SerialnoStock
        {
            get
            {
                return GetValueOrDefault(synctime_serialnostock, 10, 10);
            }
        }

        public static int SyncTime_GoodsStockBatch
        {
            get
            {
                return GetValueOrDefault(synctime_goodsstockbatch, 10, 10);
            }
        }

        public static int SyncTime_SysConfig
        {
            get
            {
                return GetValueOrDefault(synctime_sysconfig, 10, 10);
            }
        }

        public static int SyncTime_OrderAdd
        {
            get
            {
                return GetValueOrDefault(synctime_orderadd, 10, 10);
            }
        }

        public static int SyncTime_WorkShift
        {
            get
            {
                return GetValueOrDefault(synctime_workshift, 10, 10);
            }
        }

        public static int SyncTime_PaymentType
        {
            get
            {
                return GetValueOrDefault(synctime_paymenttype, 10, 10);
            }
        }

        public static int SyncTime_PointRule
        {
            get
            {
                return GetValueOrDefault(synctime_pointrule, 10, 10);
            }
        }

        public static int SyncTime_PType
        {
            get
            {
                return GetValueOrDefault(synctime_ptype, 10, 10);
            }
        }


        public static int SyncTime_PTypeCombo
        {
            get
            {
                return GetValueOrDefault(synctime_ptypecombo, 10, 10);
            }
        }

        public static int SyncTime_PTypeProp
        {
            get
            {
                return GetValueOrDefault(synctime_ptypeprop, 10, 10);
            }
        }

        public static int SyncTime_PTypePropValue
        {
            get
            {
                return GetValueOrDefault(synctime_ptypepropvalue, 10, 10);
            }
        }

        public static int SyncTime_StorePos
        {
            get
            {
                return GetValueOrDefault(synctime_storepos, 10, 10);
            }
        }

        public static int SyncTime_CountChange
        {
            get
            {
                return GetValueOrDefault(synctime_countchange, 10, 10);
            }
        }

        public static int SyncTime_VipPrice
        {
            get
            {
                return GetValueOrDefault(synctime_vipprice, 10, 10);
            }
        }



        /// <summary>
        /// Converts a config string to int, returning defaultValue when the string is null, empty
        /// or not a valid Int32. Example: "30" gives 30, while "3.5", "abc" or "99999999999" (too
        /// large for Int32) give defaultValue.
        /// </summary>
        private static int GetValueOrDefault(string configValue, int minValue, int defaultValue)
        {
            int i = 0;
            // The short-circuit || means TryParse runs only on non-empty strings; int.TryParse's
            // default style accepts a leading sign and surrounding whitespace, so " 15 " gives 15.
            if (string.IsNullOrEmpty(configValue) || !int.TryParse(configValue, out i))
            {
                return defaultValue;
            }

            return i;
        }
    }
}
