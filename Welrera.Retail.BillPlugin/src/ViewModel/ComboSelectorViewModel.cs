/*
 * Lets the user search the current company's combo promotions and pick one. The constructor wires
 * the commands, runs a first search with the given filter text and selects the first hit.
 * SearchComboCommand repeats that search with the bound filter. Enter hands the selection to the
 * callback and closes the window, while Close hands the callback null.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;


namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class ComboSelectorViewModel : SelectorBaseViewModel
    {
        #region 套餐基础数据
        /// <summary>
        /// Receives the chosen promotion, or null when the window is closed.
        /// </summary>
        private System.Action<PromotionShowEntity> callback;
        /// <summary>
        /// Static, so every instance shares the last company id read; it keeps its earlier value
        /// when no user is logged in.
        /// </summary>
        private static string companyId = string.Empty;       //单店id ，用于查询数据
        public System.Action BackAction;

        //构造函数
        public ComboSelectorViewModel(string combostr, System.Action<PromotionShowEntity> callback)
        {
            this.callback = callback;
            // The commands are created before the search, so they exist even when the constructor
            // returns early on a null result.
            RegisterMVVMCommand();
            ComboFilter = combostr;
            var authEntity = CurrentAuthHelper.CurrentUser;
            if (authEntity != null)
            {
                //获取companyId
                companyId = authEntity.CompanyID;
            }

            //绑定查询条件
            var promoBiz = new PromoBiz(companyId);

            //查询商品数据
            PromoList = promoBiz.GetPromoModels(ComboFilter);
            // A null result leaves ComboCount at its default of 0 with nothing selected.
            if (PromoList == null) return;
            ComboCount = PromoList.Count;
            // Only a non-empty list gets a default selection, which is the first promotion.
            if (ComboCount > 0)
            {
                SelectItem = PromoList[0];
            }
        }
        #endregion

        #region 界面绑定的属性
        public RelayCommand<object> SearchComboCommand { get; private set; }
        public RelayCommand<object> EnterSelectComboCommand { get; private set; }
        
        private IList<PromotionShowEntity> promoList;
        public IList<PromotionShowEntity> PromoList
        {
            get { return promoList; }
            set
            {
                promoList = value;
                RaisePropertyChanged("PromoList");
            }
        }

        private PromotionShowEntity selectItem;
        public PromotionShowEntity SelectItem
        {
            get { return selectItem; }
            set
            {
                selectItem = value;
                RaisePropertyChanged("SelectItem");
            }
        }

        private int comboCount;
        public int ComboCount
        {
            get { return comboCount; }
            set
            {
                comboCount = value;
                RaisePropertyChanged("ComboCount");
            }
        }

        private string comboFilter;
        public string ComboFilter
        {
            get { return comboFilter; }
            set
            {
                comboFilter = value;
                RaisePropertyChanged("ComboFilter");
            }
        }

        #endregion

        //关键方法
        private void RegisterMVVMCommand()
        {
  
            CloseCommand = new RelayCommand<object>(args =>
            {
                callback(null);
                DoClose();
            });

           

            //搜索套餐列表
            SearchComboCommand = new RelayCommand<object>(args =>
            {
                var promoBiz = new PromoBiz(companyId);
                PromoList = promoBiz.GetPromoModels(ComboFilter);

                // On a null result, the count and selection from the previous search stay as they
                // were.
                if (PromoList == null) return;
                ComboCount = PromoList.Count;
                if (ComboCount > 0)
                {
                    SelectItem = PromoList[0];
                }
            });

            //回车比列表中选择商品
            EnterSelectComboCommand = new RelayCommand<object>(args =>
            {
                // Does nothing when no promotion is selected, so the window stays open.
                if (selectItem != null)
                {
                    callback(SelectItem);
                    DoClose();
                }
            });
        }
    }
}
