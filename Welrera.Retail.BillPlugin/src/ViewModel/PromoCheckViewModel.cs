/*
 * Drives a dialog that runs the promotion engine over a basket and lets the user choose which of
 * the resulting promotions to apply. The constructor works on DeepClone results of the rule and
 * product lists and runs the engine once. It then keeps only the rules that produced a result and
 * preselects those with RuleType 1. CalcSelected totals the preference and discounted amount for
 * whatever is selected, and SelectItem loads the product lines a rule used. ConfirmCommand writes
 * the Selected flags back to the caller's rule list and passes a result limited to the selected
 * rules to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.Combo;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.ErpPromo;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class PromoCheckViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Receives the filtered promotion result on confirm; when it is null, ConfirmCommand does
        /// nothing and the window stays open.
        /// </summary>
        private readonly Action<PromoResultAll> callback;

        public RelayCommand<object> ConfirmCommand { get; set; }
        public RelayCommand<object> OpenExplainCommand { get; set; }
        public RelayCommand<object> CancelCommand { get; set; }
        public RelayCommand<object> CheckChanged { get; set; }

        private ObservableCollection<RetailPromotionRuleShowEntity> promoList;
        public ObservableCollection<RetailPromotionRuleShowEntity> PromoList
        {
            get { return promoList; }
            set
            {
                promoList = value;
                RaisePropertyChanged("PromoList");
            }
        }

        /// <summary>
        /// Rebuilt from ResultAll on every read, listing each result whose rule Id is in PromoList
        /// together with that result's Comment; no change notification for it is raised here.
        /// </summary>
        public ObservableCollection<DisplayShowEntity> UsedPromoList
        {
            get
            {
                var temp = (from x in ResultAll.PromoResult where PromoList.Any(p => p.Id == x.PromotionRuleDto.Id)
                            select new DisplayShowEntity { Id = x.PromotionRuleDto.Id.ToString(), Name = x.PromotionRuleDto.RuleName, Comment = x.Comment }).ToList();
                return new ObservableCollection<DisplayShowEntity>(temp);
            }
        }

        private ObservableCollection<PtypeShowEntity> promoPtypeList;
        public ObservableCollection<PtypeShowEntity> PromoPtypeList
        {
            get { return promoPtypeList; }
            set
            {
                promoPtypeList = value;
                RaisePropertyChanged("PromoPtypeList");
            }
        }

        private RetailPromotionRuleShowEntity selectItem;
        public RetailPromotionRuleShowEntity SelectItem
        {
            get { return selectItem; }
            set
            {
                selectItem = value;
                RaisePropertyChanged("SelectItem");
                // Loads PromoPtypeList for the newly selected rule; setting SelectItem to null
                // leaves the previous product list showing.
                SelectionChanged();
            }
        }

        IList<PtypeShowEntity> ptypeModelList;
        private IList<PtypeShowEntity> PTypeModelList
        {
            get { return ptypeModelList; }
            set
            {
                ptypeModelList = value;
                RaisePropertyChanged("PTypeModelList");
            }
        }

        private CustomerEntity Vipmember { get; set; }

        private decimal promoPreference;
        public decimal PromoPrefenrence
        {
            get { return promoPreference; }
            set
            {
                promoPreference = value;
                RaisePropertyChanged("PromoPrefenrence");
            }
        }

        private decimal dpTotal;
        public decimal DpTotal
        {
            get { return dpTotal; }
            set
            {
                dpTotal = value;
                RaisePropertyChanged("DpTotal");
            }
        }

        private decimal orderTotal;
        public decimal OrderTotal
        {
            get { return orderTotal; }
            set
            {
                orderTotal = value;
                RaisePropertyChanged("orderTotal");
            }
        }

        /// <summary>
        /// Set by RunPromo and read by every other member, so RunPromo must run before
        /// SelectionChanged, CalcSelected or ConfirmCommand.
        /// </summary>
        private PromoResultAll ResultAll { get; set; }

        /// <summary>
        /// The caller's own list, kept only so ConfirmCommand can copy Selected flags back onto it
        /// by Id.
        /// </summary>
        private IList<RetailPromotionRuleShowEntity> promoListOrigin { get; set; }
        private IList<RetailPromotionRuleShowEntity> promoListClone { get; set; }

        public PromoCheckViewModel(IList<RetailPromotionRuleShowEntity> promoList, IList<PtypeShowEntity> ptypeList, CustomerEntity customer, Action<PromoResultAll> call)
        {
            this.callback = call;
            this.promoListOrigin = promoList;
            this.promoListClone = promoList.DeepClone();
            // Rules with RuleType 1 go first, each group ordered by Rulesort; this is the order
            // PromoRuleToDto receives in RunPromo.
            var temp = promoListClone.Where(x => x.RuleType == 1).OrderBy(x => x.Rulesort).ToList();
            var temp2 = promoListClone.Where(x => x.RuleType != 1).OrderBy(x => x.Rulesort).ToList();
            temp.AddRange(temp2);
            PromoList = new ObservableCollection<RetailPromotionRuleShowEntity>(temp);
            PTypeModelList = ptypeList.DeepClone();
            Vipmember = customer;
            RegisterMVVMCommand();

            // Sums LightTotal over every line, including lines that RunPromo later leaves out of
            // the promotion run.
            OrderTotal = PTypeModelList.Sum(x => x.LightTotal);
            RunPromo();
            // Keeps only the rules that produced a PromoResult and copies the result's Preference
            // onto each of them. The new order follows ResultAll.PromoResult, and a rule matched
            // by two results would appear twice. This filtering is what lets SelectionChanged's
            // First always find a match.
            ObservableCollection<RetailPromotionRuleShowEntity> temp3 = new ObservableCollection<RetailPromotionRuleShowEntity>();
            foreach (PromoResult s in ResultAll.PromoResult)
            {
                foreach (RetailPromotionRuleShowEntity p in PromoList)
                {
                    if (s.PromotionRuleDto.Id == p.Id)
                    {
                        p.PromoPreference = s.Preference;
                        temp3.Add(p);
                    }
                }
            }
            PromoList = new ObservableCollection<RetailPromotionRuleShowEntity>(temp3);
            // RuleType 1 rules start selected; other rules keep whatever Selected value they
            // arrived with.
            foreach (var each in PromoList)
            {
                if (each.RuleType == 1)
                {
                    each.Selected = true;
                }
            }
            CalcSelected();
        }

        public void RunPromo()
        {
            // Leaves out barcode-scale lines, combos, lines with IsSelected set, and giveaways
            // with no PromoVchCode; a giveaway that carries a PromoVchCode still takes part.
            var ptypeModelList = PTypeModelList.Where(x => !x.IsBarcodeScale && !x.IsCombos && !x.IsSelected && (!string.IsNullOrEmpty(x.PromoVchCode) || !x.IsGiveaway)).ToList();

            var pr = new PromoBusiness(); 
            var ptypelist = pr.VmToPromoPtype(ptypeModelList);
            var rulelist = pr.PromoRuleToDto(PromoList);
            // HasVip depends only on a non-empty customer ID, and cumulation and serial numbers
            // are switched off for this run.
            var param = new PromoParam()
            {
                HasVip = !string.IsNullOrEmpty(Vipmember.ID),
                isCumulation = false,
                isEnableSerialNo = false,
                VipDiscount = Vipmember.Discount,
                IsSumPromo = true,
            };
            var result = PromoExecuter.InvokePromo(rulelist, ptypelist, param);
            ResultAll = result;
            // Hands back the engine's product list together with the filtered lines only, not the
            // whole PTypeModelList.
            pr.ParseResult(result.PtypeList, ptypeModelList);
        }

        private void SelectionChanged()
        {
            var temp = SelectItem;
            if (temp == null) return;
            var pro = ResultAll.PromoResult.First(x => x.PromotionRuleDto.Id == temp.Id);
            var ptypes = pro.UsedPtypes;
            // Matches by Index, so the panel shows entries from PTypeModelList rather than the
            // engine's own product records.
            var temp2 = PTypeModelList.Where(x => ptypes.Any(p => p.Index == x.Index)).ToList();
            PromoPtypeList = new ObservableCollection<PtypeShowEntity>(temp2);
        }

        public void CalcSelected()
        {
            var executePromo = PromoList.Where(x => x.Selected).ToList();
            var selectedPromoResult = ResultAll.PromoResult.Where(x => executePromo.Any(p => p.Id == x.PromotionRuleDto.Id)).ToList();
            // Each product line counts toward DpTotal once. For example, if two selected results
            // both use line Index 3, with PromoTotal 8 in the earlier result and 6 in the later
            // one, only 8 is added. RuleType 1 results add nothing to DpTotal.
            var productPromo = new List<PromoPtypeEntity>();
            foreach (var each in selectedPromoResult)
            {
                if (each.PromotionRuleDto.RuleType == 1) continue;
                foreach (var ptype in each.UsedPtypes)
                {
                    if (productPromo.Any(x => x.Index == ptype.Index)) continue;
                    productPromo.Add(each.UsedPtypes.Where(x => x.Index == ptype.Index).First());
                }
            }
            var totalcalc = productPromo.Sum(x => x.PromoTotal);
            DpTotal = totalcalc;
            // The preference total includes RuleType 1 results, even though DpTotal leaves them
            // out.
            PromoPrefenrence = selectedPromoResult.Sum(x => x.Preference);
        }

        private void RegisterMVVMCommand()
        {
            CheckChanged = new RelayCommand<object>(arg =>
            {
                // For a RuleType 1 rule the Selected flag is flipped with no recalculation; for
                // any other rule the totals are recomputed.
                if (SelectItem.RuleType == 1)
                {
                    SelectItem.Selected = !SelectItem.Selected;
                }
                else
                {
                    CalcSelected();
                }
            });
            ConfirmCommand = new RelayCommand<object>(arg =>
            {
                if (callback != null)
                {
                    // Written before the DeepClone below so that the copy carries the current
                    // preference total.
                    ResultAll.TotalPrference = PromoPrefenrence;

                    foreach (var each in promoListOrigin)
                    {
                        foreach (var clone in PromoList)
                        {
                            if (each.Id == clone.Id) { each.Selected = clone.Selected; }
                        }
                    }
                    var temp = ResultAll.DeepClone();
                    // The copy's result list is replaced with the results for selected rules only,
                    // taken from ResultAll.
                    var executePromo = PromoList.Where(x => x.Selected).ToList();
                    var selectedPromoResult = ResultAll.PromoResult.Where(x => executePromo.Any(p => p.Id == x.PromotionRuleDto.Id)).ToList();
                    temp.PromoResult = selectedPromoResult;
                    callback(temp);
                    // Closes the dialog only after the callback has returned.
                    PopWindowHelperNew.CloseLastWindow();
                }
            });
            OpenExplainCommand = new RelayCommand<object>(ars =>
            {
                var page = new CommonPage.Page.PromoExplain();
                Common.Helper.PopWindowHelperNew.PopWindow(page, 550, 365, "促销规则说明");
            });
            CancelCommand = new RelayCommand<object>(ars =>
            {
                // Closes without calling the callback or copying Selected flags back, so the
                // caller's rule list stays as it was.
                PopWindowHelperNew.CloseLastWindow();
            });
        }
    }
}
