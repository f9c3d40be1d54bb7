/*
 * Values printed on a work-shift receipt: cash amounts, staff, POS and store names, start and end
 * times, and counts and totals for sales, returns and balance operations. It also carries a
 * per-payment-type list. Only PaymentsList gets an explicit default, an empty list.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common {
    public class PrintWorkShiftsModel {
        public string LocalNumber { get; set; }
        //上班时配备收银款
        public Decimal IniCash { get; set; }
        //上班时存入
        public Decimal InCash { get; set; }
        //上班时支出
        public Decimal OutCash { get; set; }
        //营业员
        public string Employee { get; set; }
        //POS机名称
        public string PosName { get; set; }
        //门店名称
        public string StoreName { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public Decimal CashTotal { get; set; }
        //销售今日
        public Int32 SalesCount { get; set; }
        public Decimal SalesToday { get; set; }
        public Decimal Privileges { get; set; }
        public Int32 AllSaleCount { get; set; }
        public Decimal AllSaleTotal { get; set; }
        public Int32 ReturnCount { get; set; }
        public Decimal ReturnTotal { get; set; }

        /// <summary>
        /// Each count is paired with a total, and nothing here keeps a pair consistent; the caller
        /// fills both.
        /// </summary>
        public Int32 BalanceCount { get; set; }
        public Decimal BalanceTotal { get; set; }

        public Int32 BalanceReturnCount { get; set; }
        public Decimal BalanceReturnTotal { get; set; }
        /// <summary>
        /// The backing field starts as an empty list, so it is non-null unless a caller assigns
        /// null.
        /// </summary>
        public List<PrintOrderPaymentsEntity> PaymentsList {
            get {
                return paymentsList;
            }
            set {
                paymentsList = value;
            }
        }

        private List<PrintOrderPaymentsEntity> paymentsList = new List<PrintOrderPaymentsEntity>();
    }
}
