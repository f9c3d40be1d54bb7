/*
 * Lets the cashier take cash out of the drawer. A positive amount is recorded as a cash-out for
 * the current shift and subtracted from the drawer balance, and then the dialog closes.
 */
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 钱箱管理：从钱箱取款，记入本班次的出款并减少钱箱余额
    /// </summary>
    public class PreFeeViewModel : SelectorBaseViewModel
    {
        private string money;

        public PreFeeViewModel()
        {
            TakeOutMoneyCommand = new RelayCommand<object>(args => TakeOutMoney());
        }

        /// <summary>
        /// 取款(F2)
        /// </summary>
        public RelayCommand<object> TakeOutMoneyCommand { get; private set; }

        /// <summary>
        /// 取款金额
        /// </summary>
        public string Money { get { return money; } set { money = value; RaisePropertyChanged("Money"); } }

        private void TakeOutMoney()
        {
            decimal total;
            // Non-numeric text and zero or negative amounts are rejected, for example "abc", "0"
            // and "-5".
            if (!decimal.TryParse(Money, out total) || total <= 0)
            {
                TipMessageManager.ShowMessage("请输入正确的金额");
                return;
            }
            var user = CurrentAuthHelper.CurrentUser;
            // Type true 为出款（交班时 LoginBiz.CloseWork 按此汇总 OutCash）
            new WorkShiftInoutcashEntityBiz(user.WorkId, user.CompanyID).Update(total, true);
            // The amount is negated so that the drawer balance goes down by exactly the sum taken
            // out.
            new WorkShiftAddBiz(user.CompanyID).UpdateGlobalMoney(-total);
            TipMessageManager.ShowMessage("取款成功");
            DoClose();
        }
    }
}
