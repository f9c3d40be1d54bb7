/*
 * Plain, unmapped holder for one cash operation: its label, amount, employee name and time, with
 * the time kept as text.
 */
namespace Welrera.Retail.Entity
{
    public class CashOperateEntity
    {
        public string CashOperate { get; set; }

        public decimal InOutCashTotal { get; set; }

        public string ETypeName { get; set; }

        public string OperateTime { get; set; }
    }
}
