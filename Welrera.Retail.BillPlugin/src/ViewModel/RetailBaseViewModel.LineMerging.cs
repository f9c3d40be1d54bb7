/*
 * Builds and tidies the order lines of a retail bill screen. Product lines are loaded from the
 * selected promotion, matched to serial-number stock, merged when identical and renumbered, while
 * the row index kept in Gobindex is moved to follow its line. Quantity edits, product picking,
 * discount changes and combo packages all end up changing the shared PTypeModelList. That list and
 * ComboList are then copied to the customer display view model. Several methods depend on each
 * line's 1-based Index matching its position in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight;
using System.Windows;

using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Impl.Query;

using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.BillPlugin.ViewModel.OrderQueryViewModel;
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.Promo;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Combo;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 零售类界面父ViewModel
    /// </summary>
    public partial class RetailBaseViewModel : PtypeShowViewModelBase
    {
        /// <summary>
        /// 获取促销对应的商品信息
        /// </summary>
        /// <returns></returns>
        private IList<PtypeShowEntity> GetPromoPtypeShowEntity()
        {
            // The value loaded into result is later replaced by the filtered list, so the method
            // returns an empty list when no promotion is selected or it has no plan rows.
            IList<PtypeShowEntity> result = new List<PtypeShowEntity>();
            List<PtypeShowEntity> list = new List<PtypeShowEntity>();
            if (RetailBaseViewModel.SelectedPromoModel != null)
            {
                if (RetailBaseViewModel.SelectedPromoModel.PromoShowPlanList != null && RetailBaseViewModel.SelectedPromoModel.PromoShowPlanList.Any<PromotionPlanShowEntity>())
                {
                    // Plan rows hold numeric product ids, while PtypeShowEntity.Id is a string, so
                    // ids are compared as strings here and in the filters below.
                    List<string> pIds = RetailBaseViewModel.SelectedPromoModel.PromoShowPlanList.Select((PromotionPlanShowEntity pp) => pp.PtypeId.ToString()).ToList<string>();
                    PtypeBiz pbiz = new PtypeBiz(RetailBaseViewModel.companyId);
                    result = pbiz.GetPromoPTypeModelByIds(pIds);
                    foreach (PtypeShowEntity model in result)
                    {
                        // A loaded model is kept only when some plan row has both the same product
                        // id and the same unit, so a product offered in several units yields one
                        // line per promoted unit.
                        if (RetailBaseViewModel.SelectedPromoModel.PromoShowPlanList.Where<PromotionPlanShowEntity>((PromotionPlanShowEntity x) => x.PtypeId.ToString() == model.Id && model.Unit == x.Unit).Any<PromotionPlanShowEntity>())
                        {
                            list.Add(model);
                        }
                    }
                    // Every copy of an id and unit pair that occurs more than once is dropped, not
                    // only the extras; for example, two rows for id 7 in unit 'box' both disappear
                    // and neither reaches the result.
                    list = list.Where((PtypeShowEntity r) => 
                        list.Where((PtypeShowEntity x) => x.Id == r.Id && x.Unit == r.Unit).Count() == 1
                        ).ToList<PtypeShowEntity>();
                    foreach (PtypeShowEntity item in list)
                    {
                        // The quantity comes from the first matching plan row's Num. A match
                        // always exists because each remaining model passed the same id and unit
                        // test above.
                        item.Count = RetailBaseViewModel.SelectedPromoModel.PromoShowPlanList.Where<PromotionPlanShowEntity>((PromotionPlanShowEntity x) => x.PtypeId.ToString() == item.Id && x.Unit == item.Unit).FirstOrDefault<PromotionPlanShowEntity>().Num;
                    }
                }
            }
            result = list;
            return result;
        }
        /// <summary>
        /// 获取助记符对应的规格和类型
        /// </summary>
        /// <param name="item"></param>
        /// <param name="pbiz"></param>
        private void GetStandardAndType(PtypeShowEntity item, PtypeBiz pbiz)
        {
            // Only the first returned row is used. If nothing is found, the item keeps its
            // existing Standard, Type and Brand.
            List<PtypeShowEntity> ptypelist = pbiz.GetPTypeModelByPtypeId(item.Id);
            if (ptypelist != null && ptypelist.Any<PtypeShowEntity>())
            {
                item.Standard = ptypelist[0].Standard;
                item.Type = ptypelist[0].Type;
                item.Brand = ptypelist[0].Brand;
            }
        }
        /// <summary>
        /// 判断商品是否存在唯一序列号
        /// </summary>
        private bool IsHasSamePtype()
        {
            // Lines that have serial numbers disabled, or a blank Snno, are ignored, so a bill
            // without serial-numbered lines returns false without querying stock.
            var snnoList = this.PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable && !string.IsNullOrWhiteSpace(a.Snno)).Select(a => a.Snno);
            if (snnoList == null || !snnoList.Any()) return false;
            SerialNoBiz serialNoBiz = new SerialNoBiz(RetailBaseViewModel.companyId);
            // Stock is looked up for the current order type and the current user's store. StoreID
            // must convert to an unsigned 64-bit number, otherwise Convert throws.
            var serialnoList = serialNoBiz.GetSnnoList(orderType, Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID), snnoList.ToList());
            if (serialnoList == null || !serialnoList.Any()) return false;
            foreach (SerialnoStockEntity model in serialnoList)
            {
                // Returns true when any two of a stock record's SnNo, Sn1 and Sn2 codes both
                // appear among the entered serial numbers. For example, a record with SnNo A and
                // Sn1 B matches if both A and B were scanned.
                if ((snnoList.Contains(model.SnNo) && snnoList.Contains(model.Sn1))
                    || (snnoList.Contains(model.SnNo) && snnoList.Contains(model.Sn2))
                    || (snnoList.Contains(model.Sn1) && snnoList.Contains(model.Sn2)))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 合并订单商品
        /// </summary>
        /// <param name="ptypeEntityList"></param>
        private ObservableCollection<PtypeShowEntity> MergeOrderPtype(IList<PtypeShowEntity> ptypeEntityList)
        {
            //要移除的索引集合
            List<int> removeIndexs = new List<int>();
            // Indexes already used, either as a merge target or as absorbed lines, are collected
            // here so that each line is merged at most once.
            List<int> oldIndexs = new List<int>();
            //重新装入Index
            var tempIndex = 1;
            // Indexes are renumbered 1..n first because the removal step below turns Index
            // straight into a list position.
            foreach (var psEntity in ptypeEntityList)
            {
                psEntity.Index = tempIndex;
                tempIndex++;
            }
            // Merging runs only when accumulation is on and serial numbers are off, or always for
            // home-textile users.
            if ((!SysConfigManager.IsSerialNoEnabled() && SysConfigManager.IsCumulation()) || CurrentAuthHelper.CurrentUser.IsHomeTextile)
            {
                //商品+条码唯一+商品非组合商品+数量>0+序列号未使能且累积参数使能
                foreach (PtypeShowEntity entity in ptypeEntityList.Where(x => !string.IsNullOrEmpty(x.Id) && !x.Merged).ToList())
                {
                    // Lines are visited in list order, so the earliest of a group of identical
                    // lines becomes the one that keeps the combined count.
                    if (oldIndexs.Contains(entity.Index)) continue;
                    oldIndexs.Add(entity.Index);
                    // Lines count as identical only when product, giveaway flag, promotion code,
                    // SKU, unit and selection state are all equal; the same product in another
                    // unit or promotion stays on its own line.
                    var sameList = ptypeEntityList.Where(en => en.Index != entity.Index && en.Id == entity.Id && en.IsGiveaway == entity.IsGiveaway && en.PromoVchCode == entity.PromoVchCode
                        && en.SkuId == entity.SkuId && en.Unit == entity.Unit && en.IsSelected == entity.IsSelected && !oldIndexs.Contains(en.Index));
                    if (sameList != null && sameList.Any())
                    {
                        foreach (PtypeShowEntity sameEntity in sameList)
                        {
                            oldIndexs.Add(sameEntity.Index);
                            removeIndexs.Add(sameEntity.Index);
                            // The counts are added together and the price stays the same. For
                            // example, lines of 2 and 3 at JPrice 10 become one line of Count 5
                            // with LightTotal 50.
                            entity.Count += sameEntity.Count;
                        }
                        ///重新计算小计
                        entity.LightTotal = entity.Count * entity.JPrice;
                    }
                }
                //排序索引值
                removeIndexs.Sort();
                //需要减去的数量
                int currentInt = 0;
                // Indexes are sorted ascending, and each earlier removal shifts the later lines
                // left by one. For example, removing indexes 2 and 4 calls RemoveAt(1) and then
                // RemoveAt(4 - 1 - 1 = 2).
                foreach (int i in removeIndexs)
                {
                    ptypeEntityList.RemoveAt(i - currentInt - 1);
                    currentInt++;
                }
            }
            // gobi is the line that the saved Gobindex pointed to before any reordering. It is
            // used to move Gobindex along with that line.
            PtypeShowEntity gobi = null;
            //存在套餐商品的情况强制不排序
            bool isHaveCombos = ptypeEntityList.Where(x => x.IsCombos).Any();
            // With combos present, home-textile lists are reordered so that combo lines come
            // first, then lines grouped by promotion code and Prop1Id, in descending order.
            if (CurrentAuthHelper.CurrentUser.IsHomeTextile & isHaveCombos)
            {
                //Bug21344:如果原先商品为套餐 则意见跟套餐一起移动
                PtypeShowEntity entityIndexafter = ptypeEntityList.Where(x => x.Index == this.Gobindex).FirstOrDefault();
                ptypeEntityList = ptypeEntityList.OrderByDescending(x => x.IsCombos)
                            .ThenByDescending(x => x.PromoVchCode)
                            .ThenByDescending(x => x.Prop1Id).ToList();
                //重新装入Index
                tempIndex = 1;
                foreach (var psEntity in ptypeEntityList)
                {
                    psEntity.Index = tempIndex;
                    tempIndex++;
                }
                // The search is by reference, so this finds the same object at its new position.
                PtypeShowEntity entityIndexbefore = ptypeEntityList.Where(x => x == entityIndexafter).FirstOrDefault();
                if (entityIndexafter != null)
                {
                    gobi = ptypeEntityList.Where(x => x.Index == entityIndexbefore.Index).FirstOrDefault();
                }
                foreach (PtypeShowEntity entity in ptypeEntityList)
                {
                    if (entity == gobi)
                    {
                        //如果换过来指向的Ptype是普通商品 则保存Index
                        if (!gobi.IsCombos)
                        {
                            // Gobindex follows a plain line to its new Index. If that line is a
                            // combo, Gobindex keeps its old value.
                            this.Gobindex = entity.Index;
                        }
                    }
                }
            }
            else
            {
                //Bug21497 逻辑修改 回车后自定义颜色尺码和结算界面的商品资料不对应
                gobi = ptypeEntityList.Where(x => x.Index == this.Gobindex).FirstOrDefault();
                // No reordering happens on this path, so Gobindex already matches its line and
                // setting it again changes nothing.
                foreach (PtypeShowEntity entity in ptypeEntityList)
                {
                    if (entity == gobi)
                    {
                        if (!gobi.IsCombos)
                        {
                            this.Gobindex = entity.Index;
                        }
                    }
                }
            }
            // A new ObservableCollection is returned, so callers must assign it for views bound to
            // the old collection to see the merge.
            var result = new ObservableCollection<PtypeShowEntity>(ptypeEntityList);

            return result;
        }

        /// <summary>
        /// 修改商品数量
        /// </summary>
        /// <param name="arg"></param>
        private void ModifyNumber(PtypeShowEntity arg)
        {
            // Any other line still marked as being edited is reset first, so at most one line
            // stays in input mode.
            PromoBiz promoBiz = new PromoBiz(RetailBaseViewModel.companyId);

            //删除之前，清零重置输入方式
            var model = PTypeModelList.Where(x => x.IsInOperation && x != arg).FirstOrDefault();
            if (model != null) model.IsInOperation = false;

            //拆分
            SplitPtypeCount(arg);

            //商品资料切换的时候
            ChangePtype(arg);

            // The index and a clone of the line are captured before AfterAlterOrder, which may
            // remove or reorder lines.
            int oldIndex = arg.Index;

            //记录之前的商品
            PtypeShowEntity OldPtypeItem = arg.CloneEntity();
            string oldpromoId = arg.PromoVchCode;

            //小于1删除商品
            AfterAlterOrder();
            //如果该商品没有套餐和促销活动，切这种情况是修改数量会提示“本商品存在组合商品”，点击确定后这个商品移动到第一行”
            if (string.IsNullOrEmpty(oldpromoId) && string.IsNullOrEmpty(arg.PromoVchCode) && !arg.IsPromo)
            {
                //切换原来的商品
                ChangePtype(OldPtypeItem);
                //重新计算相关数量
                SetAllCountAndJtotal(null, "list");
                //结算数量改变
                RiseChange();
            }

            // The selection is set again by the old position rather than by object, so after a
            // removal the line now in that slot is selected.
            foreach (PtypeShowEntity p in PTypeModelList)
            {
                if (p.Index == oldIndex)
                {
                    SelectItem = p;
                }
            }
        }
        private void OpenPtype(string filter, object parentUI = null)
        {
            PtypeShowEntity selectPtype = null;
            Type parentType = null;
            if (parentUI != null)
            {
                // parentUI must be a Type when it is given, otherwise this cast throws.
                parentType = (Type)parentUI;
            }

            // The selector callback only stores the chosen product and resets the search box. The
            // product is applied later, once the popup closes.
            PtypeSelectorNew q = new PtypeSelectorNew(filter,
                arg =>
                {
                    if (PTypeModelList == null)
                        PTypeModelList = new ObservableCollection<PtypeShowEntity>();

                    if (arg != null)
                    {
                        selectPtype = arg;
                    }          
                    txtPtypeBox.Text = string.Empty;
                    txtPtypeBox.Focus();
                });

            PopWindowHelperNew.PopWindow(q, 780, 500, "商品选择", arg =>
            {
                if (selectPtype != null)
                {
                    ClearChangeHint();

                    // The change hint is cleared before the stored choice is passed on, with
                    // AlterPtypeSelected as its follow-up.
                    PtypeSelected(selectPtype, AlterPtypeSelected);
                }

                // When the popup reports false, the search box is cleared and focused again so the
                // cashier can keep typing.
                if (!arg)
                {
                    txtPtypeBox.Text = string.Empty;
                    txtPtypeBox.Focus();
                }
            }, false, parentType);
        }
        /// <summary>
        /// 折扣条件发生变化，重算SKU对象的折扣值，重算订单商品日均值
        /// </summary>
        private void PromoReloadDiscount(object sender)
        {
            // An empty InputDiscount means no discount (factor 1). Text that is not a decimal
            // makes Parse throw.
            var discount = string.IsNullOrWhiteSpace(InputDiscount) ? 1 : decimal.Parse(InputDiscount);
            PtypeShowEntity model = sender as PtypeShowEntity;
            ChangeDiscount(model, discount);
        }

        /// <summary>
        /// 套餐机制还原为商品
        /// </summary>
        /// <param name="billModel"></param>
        /// <param name="isDraft"></param>
        void SetComboDetails(OrderBillEntity billModel, bool isDraft = false)
        {
            PromoBiz promoModel = new PromoBiz(companyId);
            // Combo lines use their PromoVchCode as the combo id. The names are looked up in a
            // single batch call.
            List<string> strCombols = billModel.OrderDetails.Where(x => x.IsCombos == true).Select(x => x.PromoVchCode.ToString()).ToList();
            if (strCombols != null && strCombols.Any())
            {
                List<ComboShowEntity> comboList = promoModel.GetComboShowEntity(strCombols);
                if (this.orderType == VchTypes.RetailBill)
                {
                    billModel.OrderDetails.ForEach(orderDly =>
                    {
                        // The combo id is compared as a string with the line's PromoVchCode. Lines
                        // that match no combo keep their current PromoName.
                        ComboShowEntity model = comboList.FirstOrDefault(x => x.Id.ToString() == orderDly.PromoVchCode);
                        if (model != null)
                        {
                            orderDly.PromoName = model.PromoName;
                        }
                    });
                }
            }
            billModel.OrderDetails.ForEach(orderDly =>
            {
                if (orderDly.IsGift)
                {
                    if (string.IsNullOrEmpty(orderDly.PromoVchCode))
                        orderDly.PromoVchCode = orderDly.PromoVchCode;
                }
            });
        }

        /// <summary>
        /// 赋值相关套餐信息
        /// </summary>
        /// <param name="combo"></param>
        private void SetComboPtypes(PTypeComboEntity combo)
        {
            if (combo != null)
            {
                //为了合并套餐（固定价，合并数量自增）
                var gourpByComboList = PTypeModelList.FirstOrDefault(x => x.PromoVchCode == combo.ID && combo.ComboType == 0 && x.Merged);
                if (gourpByComboList != null)
                {
                    // One more package of an already merged fixed-price combo raises its count by
                    // one. The component lines are then adjusted through AlterMergeComboCount.
                    gourpByComboList.Count = gourpByComboList.Count + 1;
                    //把已有的套餐商品数量修改
                    AlterMergeComboCount(gourpByComboList);
                }
                else
                {
                    // Without registered combo handlers, nothing is added for a new combo.
                    if (comboExecuteList != null && comboExecuteList.Any())
                    {
                        ComboDAL model = new ComboDAL(RetailBaseViewModel.companyId);
                        List<PtypeShowEntity> comboPtypeList = model.GetComboPtypeList(combo);
                        //执行套餐的操作
                        foreach (var item in comboPtypeList)
                        {
                            // Stock is requested for each combo component before it is added to
                            // the order.
                            new GetGoodsStcok().RequestStockNum(item);
                        }

                        // Each combo is registered in ComboList only once, even if it is chosen
                        // again.
                        if (!ComboList.Where(x => x.ID == combo.ID).Any())
                        {
                            ComboList.Add(combo);
                        }
                        // The handler is chosen by matching the combo's ComboType to the handler's
                        // PromoType.
                        ICombo excuteCombo = comboExecuteList.FirstOrDefault(x => combo.ComboType == (int)x.PromoType);
                        if (excuteCombo != null)
                        {
                            excuteCombo.OperateOrderPtype(combo, comboPtypeList);
                            // After the handler has processed all components, only the first
                            // component is passed to AddPtype.
                            AddPtype(comboPtypeList.First(), false, false);
                        }
                        else
                        {
                            TipMessageManager.ShowMessage("选择的套餐没有合适的处理模式！");
                            //如果套餐不符合条件则将套餐商品添加为促销商品
                            if (comboPtypeList != null && comboPtypeList.Any())
                            {
                                // If no handler fits, each component is added as a separate
                                // product line after the message is shown.
                                foreach (PtypeShowEntity ps in comboPtypeList)
                                {
                                    AddPtype(ps, false, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 赋值顾显列表信息
        /// </summary>
        /// <param name="vm"></param>
        private void SetCusScrenListInfo(CustomerScrenViewModel vm)
        {
            // The display list is reset before copying, so it always mirrors the current order.
            vm.InitNewModels();
            if (this.PTypeModelList == null)
                return;
            foreach (var ptypeItem in this.PTypeModelList)
            {
                if (string.IsNullOrWhiteSpace(ptypeItem.Id))
                    continue;// 忽略不是商品id的记录
                ScrenPtypeShowEntity cp = new ScrenPtypeShowEntity();
                cp.clone(ptypeItem);
                vm.setListInfo(cp);
            }
        }

        /// <summary>
        ///  赋值顾显其他信息
        /// </summary>
        /// <param name="vm"></param>
        private void SetCusScrenOtherInfo(CustomerScrenViewModel vm)
        {
            // Without member business, the display shows an empty customer name.
            var mname = this.VipMemberBusiness == null ? "" : this.VipMemberBusiness.VipMemberEntity.CustomerName;
            vm.SettleContent= SettleContent;
            vm.SetCusScrenOtherInfo(mname);
        }



        /// <summary>
        /// 设置营业员相关
        /// </summary>
        private void SetEtypeInfo()
        {
            SysConfigEntity entity = SysConfigManager.GetSysConfigByName("RememberEtype", CurrentAuthHelper.CurrentUser.CompanyID);
            // A missing RememberEtype setting, or any value other than "1", resets the salesperson
            // to the "其他" placeholder and clears the typed text.
            if (entity == null || !entity.ConfigValue.Equals("1"))
            {
                SelectedEmployeeEntity = null;
                this.InputEmployeeEntity = new EmployeeEntity() { FullName = "其他" };
                this.InputEtypeStr = string.Empty;
            }
        }
    }
}
