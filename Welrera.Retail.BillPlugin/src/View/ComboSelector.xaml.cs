/*
 * Combo selector window. It builds a ComboSelectorViewModel from the combo string and a callback
 * that receives the chosen PromotionShowEntity. The Up and Down keys move the view model's
 * SelectItem through PromoList. F1 and F2 are caught but do nothing. Movement only happens when
 * SetFocus(sender) reports true and PromoList has items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Controls;
using CentralApiSdk.Domain;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// ComboSelector.xaml 的交互逻辑
    /// </summary>
    public partial class ComboSelector : BaseSelectorWindow
    {
       private ComboSelectorViewModel viewModel;
        /// <summary>
        /// 套餐选择器
        /// </summary>
        /// <param name="combostr"></param>
        /// <param name="callback"></param>
        public ComboSelector(string combostr, Action<PromotionShowEntity> callback)
       {
           // Registered as "model" before InitializeComponent, so markup that looks the key up
           // while loading finds it. The same instance becomes the DataContext.
           viewModel = new ComboSelectorViewModel(combostr, callback);
           Resources.Add("model", viewModel);
           InitializeComponent();
           this.DataContext = viewModel;
           

       }

        /// <summary>
        /// 键盘动作
        /// </summary>
        
        private void Combos_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
            }
            else if (e.Key == Key.F2)
            {            
            }
            else if (e.Key == Key.Up)
            {
                if (!ComboSelector.SetFocus(sender)) return;
                ComboSelectorViewModel viewModel = DataContext as ComboSelectorViewModel;
                if (viewModel == null || viewModel.PromoList == null || viewModel.PromoList.Count == 0) return;
                int count = viewModel.PromoList.Count;
                // With no selection, or one whose Vchcode text is empty, Up starts from the last
                // item.
                if (viewModel.SelectItem == null || string.IsNullOrEmpty(viewModel.SelectItem.Vchcode.ToString()))
                {
                    viewModel.SelectItem = viewModel.PromoList[count - 1];
                }
                else
                {
                    int index = viewModel.PromoList.IndexOf(viewModel.SelectItem);
                    if (index == 0)
                    {
                        return;
                    }
                    else
                    {
                        // A selection no longer in PromoList gives IndexOf -1, which selects the
                        // last item. Otherwise the previous item is chosen, so index 2 of 4
                        // becomes 1.
                        viewModel.SelectItem = viewModel.PromoList[index < 0 ? count - 1 : index - 1];
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!ComboSelector.SetFocus(sender)) return;
                ComboSelectorViewModel viewModel = DataContext as ComboSelectorViewModel;
                if (viewModel == null || viewModel.PromoList == null || viewModel.PromoList.Count == 0) return;
                //总数量
                int count = viewModel.PromoList.Count;
                // With no selection, or one whose Vchcode text is empty, Down starts from the
                // first item.
                if (viewModel.SelectItem == null || string.IsNullOrEmpty(viewModel.SelectItem.Vchcode.ToString()))
                {
                    viewModel.SelectItem = viewModel.PromoList[0];
                }
                else
                {
                    int index = viewModel.PromoList.IndexOf(viewModel.SelectItem);
                    // At the last index the selection stays. A selection not in the list gives -1,
                    // so index + 1 lands on the first item.
                    if (index == (count - 1))
                    {
                        return;
                    }
                    else
                    {
                        viewModel.SelectItem = viewModel.PromoList[index + 1];
                    }
                }
            }
        }
        
    }    

}
