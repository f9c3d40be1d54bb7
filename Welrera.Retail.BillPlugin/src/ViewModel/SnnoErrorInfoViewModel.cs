/*
 * Backs a dialog that shows a list of serial-number error entries and hands the outcome to a
 * callback. The constructor fills the list, selects its first entry, wires the OK and Close
 * commands, and sets visibility from the strict flag. OK closes the dialog and passes the full
 * list back, while Close passes null. Callers can therefore tell a confirmation from a cancel by
 * whether the argument is null.
 */
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class SnnoErrorInfoViewModel : SelectorBaseViewModel
    {
        public Action<IList<SnnoErrorInfoEntity>> callback;
        public Action BackAction;
        #region 按钮操作
        public RelayCommand<object> OkCommand { get; set; }
        #endregion
        #region 属性
        public System.Windows.Controls.TextBox txtHideBox;
        private SnnoErrorInfoEntity selectItem;
        public SnnoErrorInfoEntity SelectItem
        {
            get { return selectItem; }
            set
            {
                this.selectItem = value;
                this.RaisePropertyChanged("SelectItem");
            }
        }

        private IList<SnnoErrorInfoEntity> snnoErrorInfoEntitys;
        public IList<SnnoErrorInfoEntity> SnnoErrorInfoEntitys
        {
            get { return snnoErrorInfoEntitys; }
            set
            {
                this.snnoErrorInfoEntitys = value;
                this.RaisePropertyChanged("SnnoErrorInfoEntitys");
            }
        }

        private Visibility isStricSn;
        public Visibility IsStricSn
        {
            get { return isStricSn; }
            set
            {
                this.isStricSn = value;
                this.RaisePropertyChanged("IsStricSn");
            }
        }

        private int snnoErrorCount;
        public int SnnoErrorCount
        {
            get { return snnoErrorCount; }
            set
            {
                this.snnoErrorCount = value;
                this.RaisePropertyChanged("SnnoErrorCount");
            }
        }

        #endregion
        #region method
        public SnnoErrorInfoViewModel(IList<SnnoErrorInfoEntity> showEntity, bool isSnStrict, Action<IList<SnnoErrorInfoEntity>> callback)
        {
            this.SnnoErrorInfoEntitys = showEntity;
            // showEntity must be non-null and hold at least one entry, or indexing [0] throws
            // before any command is created.
            this.SelectItem = this.SnnoErrorInfoEntitys[0];
            this.InitPage();
            // Strict serial-number mode collapses whatever binds to IsStricSn, and non-strict mode
            // shows it.
            this.IsStricSn = isSnStrict ? Visibility.Collapsed : Visibility.Visible;
            // The callback is assigned after InitPage runs, but the command lambdas read
            // this.callback only when they execute, so the order works.
            this.callback = callback;
        }
        private void InitPage()
        {
            this.OkCommand = new RelayCommand<object>((o) =>
            {
                // The dialog is closed first, and then the callback receives the same list
                // instance the dialog displayed.
                this.DoClose();
                this.callback(this.SnnoErrorInfoEntitys);
            });
            this.CloseCommand = new RelayCommand<object>((o) =>
            {
                // A null argument signals cancel, and here the callback runs before the dialog
                // closes.
                this.callback(null);
                this.DoClose();

            });
        } 
        #endregion
    }
}
