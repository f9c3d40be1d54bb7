/*
 * Shows the item lines of one chosen combo package inside a bill, with a serial-number column and
 * up to three spec columns shown or hidden by shop settings. The constructor stores the combo and
 * bill type, then InitPage reads the current user's company id into the static companyId, loads
 * the serial-number setting, copies and rounds the combo's detail rows, builds the remark line and
 * spec headers, and creates the commands. The private helpers split a row carrying several
 * comma-separated serial numbers into one row per number plus a remainder row, and copy values
 * between the display and detail entity types.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class ComboDetailViewModel : SelectorBaseViewModel
    {
        #region 套餐明细
        /// <summary>
        /// 单店id，用于查询商品数据
        /// </summary>
        static string companyId = string.Empty;

        /// <summary>
        /// Receives the result when the window closes; both OK and Close pass null.
        /// </summary>
        public Action<ComboShowEntity> callback;
        public Action BackAction;
        private ComboShowEntity comboShowEntity;
        public TextBox txtHideBox;       //文本框聚焦 回车事件 

        /// <summary>
        /// Static, so it is shared by every instance; each constructor call overwrites it with its
        /// bill type.
        /// </summary>
        static VchTypes orderType = VchTypes.AllBill;

        //构造函数
        public ComboDetailViewModel(ComboShowEntity showEntity, VchTypes vchType, Action<ComboShowEntity> callback)
        {
            comboShowEntity = showEntity;
            orderType = vchType;
            InitPage(showEntity); //初始化界面
            // Set after InitPage has built the commands; the command lambdas read this field only
            // when they run, so the order still works.
            this.callback = callback;
        }

        #region 界面绑定的属性
        public RelayCommand<object> ChangeCountCommand { get; set; }
        public RelayCommand<object> OkCommand { get; set; }
        public RelayCommand<object> ChangeSnnoCommand { get; set; }

        private Visibility visiSnno;
        /// <summary>
        /// Visible only when the serialnoenabled setting equals "1", as decided in InitPage.
        /// </summary>
        public Visibility VisiSnno
        {
            get { return visiSnno; }
            set
            {
                visiSnno = value;
                base.RaisePropertyChanged("VisiSnno");
            }
        }

        private PtypeShowEntity selectItem;
        /// <summary>
        /// Row in focus: InitPage sets it to the first detail row, and ChangeSnno moves it to the
        /// split row or to a new remainder row.
        /// </summary>
        public PtypeShowEntity SelectItem
        {
            get { return selectItem; }
            set
            {
                selectItem = value;
                base.RaisePropertyChanged("SelectItem");
            }
        }

        private string remarkStr;
        public string RemarkStr
        {
            get { return remarkStr; }
            set
            {
                remarkStr = value;
                base.RaisePropertyChanged("RemarkStr");
            }
        }

        private string prop1Title;
        public string Prop1Title
        {
            get { return prop1Title; }
            set
            {
                prop1Title = value;
                base.RaisePropertyChanged("Prop1Title");
            }
        }

        private string prop2Title;
        public string Prop2Title
        {
            get { return prop2Title; }
            set
            {
                prop2Title = value;
                base.RaisePropertyChanged("Prop2Title");
            }
        }

        private string prop3Title;
        public string Prop3Title
        {
            get { return prop3Title; }
            set
            {
                prop3Title = value;
                base.RaisePropertyChanged("Prop3Title");
            }
        }

        /// <summary>
        /// Visibility of the three spec columns, filled by SetProp from the first three spec
        /// definitions.
        /// </summary>
        private Visibility prop1Enabled;
        public Visibility Prop1Enabled
        {
            get { return prop1Enabled; }
            set
            {
                prop1Enabled = value;
                base.RaisePropertyChanged("Prop1Enabled");
            }
        }

        private Visibility prop2Enabled;
        public Visibility Prop2Enabled
        {
            get { return prop2Enabled; }
            set
            {
                prop2Enabled = value;
                base.RaisePropertyChanged("Prop2Enabled");
            }
        }

        private Visibility prop3Enabled;
        public Visibility Prop3Enabled
        {
            get { return prop3Enabled; }
            set
            {
                prop3Enabled = value;
                base.RaisePropertyChanged("Prop3Enabled");
            }
        }

        private ObservableCollection<PtypeShowEntity> pTypeComboDetailShowEntitys;
        /// <summary>
        /// Rows shown in the grid, built from the combo's PTypeComboDetailEntities and grown when
        /// ChangeSnno splits a row.
        /// </summary>
        public ObservableCollection<PtypeShowEntity> PTypeComboDetailShowEntitys
        {
            get { return pTypeComboDetailShowEntitys; }
            set
            {
                pTypeComboDetailShowEntitys = value;
                base.RaisePropertyChanged("PTypeComboDetailShowEntitys");
            }
        }

        private decimal ptypeCount;
        /// <summary>
        /// Sum of Count over all rows, recomputed after loading and after each serial-number split.
        /// </summary>
        public decimal PtypeCount
        {
            get { return ptypeCount; }
            set
            {
                ptypeCount = value;
                base.RaisePropertyChanged("PtypeCount");
            }
        }
        #endregion

        //设置商品规格标导航显示名称
        private void SetProp()
        {
            // Uses the static companyId, so it relies on InitPage having read the company id
            // before calling this.
            var ptypeBiz = new PtypeBiz(companyId);
            IList<PTypePropEntity> propList = ptypeBiz.GetPTypePropEntities();

            //默认隐藏， 用户定义显示的属性标签
            Prop1Enabled = Visibility.Collapsed;
            Prop2Enabled = Visibility.Collapsed;
            Prop3Enabled = Visibility.Collapsed;

            //需要显示或者隐藏属性标签
            Prop1Title = string.Empty;
            Prop2Title = string.Empty;
            Prop3Title = string.Empty;

            // On a null or empty list, all three columns stay collapsed with the empty titles set
            // just above.
            if (propList == null || propList.Count == 0)
            {
                return;
            }

            // List position picks the column: index 0 goes to Prop1, 1 to Prop2 and 2 to Prop3, so
            // with four definitions the fourth is read but changes nothing.
            int i = 0;
            foreach (PTypePropEntity item in propList)
            {
                if (i == 0)
                {
                    Prop1Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop1Title = item.Title;
                }
                else if (i == 1)
                {
                    Prop2Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop2Title = item.Title;
                }
                else if (i == 2)
                {
                    Prop3Enabled = item.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop3Title = item.Title;
                }
                i++;
            }
        }

        //修改套餐数量
        public void AlterCount()
        {
        }

        //设置绑定集合
        private void SetViewInfos(ComboShowEntity showEntity)
        {
            // Wraps the detail list in a new ObservableCollection so the grid sees later Add
            // calls; a null list would throw here, which is why InitPage checks it first.
            PTypeComboDetailShowEntitys = new ObservableCollection<PtypeShowEntity>(showEntity.PTypeComboDetailEntities);
        }

        //选择序列号修改数据的方法
        private void ChangePtype(PtypeShowEntity pmodel)
        {
            // Finds the first row equal to pmodel by ==, copies price, discounted price and line
            // total from pmodel, and selects that row.
            foreach (var item in PTypeComboDetailShowEntitys)
            {
                if (item == pmodel)
                {
                    item.Price = pmodel.Price;
                    item.JPrice = pmodel.JPrice;
                    item.LightTotal = pmodel.LightTotal;
                    SelectItem = item;
                    break;
                }
            }
        }

        //按批次添加商品
        private PtypeShowEntity GetComboPtypeShowEntity(PtypeShowEntity item, string snno, GoodsStockBatchShowEntity batchShowEntity = null, decimal defaultCount = -1)
        {
            // Builds a new row copied from item but with snno as its serial number; a defaultCount
            // of -1 means no explicit quantity was given.
            PtypeShowEntity pmodel = new PtypeShowEntity();
            pmodel.Id = item.Id;
            pmodel.FullName = item.FullName;
            pmodel.UserCode = item.UserCode;
            pmodel.P_BarCode = item.P_BarCode;
            pmodel.Unit1 = item.Unit1;

            pmodel.Prop1Id = item.Prop1Id;
            pmodel.Prop2Id = item.Prop2Id;
            pmodel.Prop3Id = item.Prop3Id;
            pmodel.Prop1Name = item.Prop1Name;
            pmodel.Prop2Name = item.Prop2Name;
            pmodel.Prop3Name = item.Prop3Name;
            pmodel.SkuId = item.SkuId;
            pmodel.Unit = item.Unit;
            pmodel.UnitRate = item.UnitRate;
            pmodel.Price = item.Price;
            pmodel.Discount = item.Discount;
            // The discounted price is Price times Discount formatted to 4 places, e.g. Price 10
            // and Discount 0.85 give 8.5.
            pmodel.JPrice = StringUtils.GetDecimalFormat(pmodel.Price * item.Discount, 4);
            pmodel.IsGift = item.IsGift;
            pmodel.Snno = snno;
            pmodel.SnEnabled = item.SnEnabled;
            pmodel.ProtectDays = item.ProtectDays;

            if (batchShowEntity != null)
            {
                // With a batch and no explicit count, the quantity comes from parsing the batch's
                // Total string, and decimal.Parse throws if that text is not a number.
                if (defaultCount == -1)
                {
                    pmodel.Count = decimal.Parse(batchShowEntity.Total);
                    pmodel.LightTotal = pmodel.Count * pmodel.JPrice;
                }
                else
                {
                    pmodel.Count = defaultCount;
                    pmodel.LightTotal = pmodel.Count * pmodel.JPrice;
                }
                pmodel.BatchNo = batchShowEntity.BatchNo;
                pmodel.ProduceDate = batchShowEntity.ProduceDate;
                pmodel.ExpirationDate = batchShowEntity.ExpirationDate;
            }
            else
            {
                // Without a batch, the quantity defaults to 1 and the batch number and dates come
                // from item; e.g. count 2 at JPrice 8.5 gives LightTotal 17.
                pmodel.Count = defaultCount == -1 ? 1 : defaultCount;
                pmodel.BatchNo = item.BatchNo;
                pmodel.ProduceDate = item.ProduceDate;
                pmodel.ExpirationDate = item.ExpirationDate;
                pmodel.LightTotal = pmodel.Count * pmodel.JPrice;
            }
            return pmodel;
        }

        //拼装界面绑定的集合属性
        private PTypeComboDetailShowEntity GetPTypeComboDetailEntity(PtypeShowEntity ptype)
        {
            // Maps a display row to the detail entity: Id becomes PTypeID, FullName becomes
            // PTypeName and Count becomes Qty, while the other fields copy across under the same
            // names.
            PTypeComboDetailShowEntity pmodel = new PTypeComboDetailShowEntity();
            pmodel.PTypeID = ptype.Id;
            pmodel.PTypeName = ptype.FullName;
            pmodel.UserCode = ptype.UserCode;
            pmodel.P_BarCode = ptype.P_BarCode;
            pmodel.Unit1 = ptype.Unit1;

            pmodel.Prop1Id = ptype.Prop1Id;
            pmodel.Prop2Id = ptype.Prop2Id;
            pmodel.Prop3Id = ptype.Prop3Id;
            pmodel.Prop1Name = ptype.Prop1Name;
            pmodel.Prop2Name = ptype.Prop2Name;
            pmodel.Prop3Name = ptype.Prop3Name;
            pmodel.SkuID = ptype.SkuId;
            pmodel.Unit = ptype.Unit;
            pmodel.UnitRate = ptype.UnitRate;
            pmodel.Qty = ptype.Count;
            pmodel.Price = ptype.Price;
            pmodel.Discount = ptype.Discount;
            pmodel.JPrice = ptype.JPrice;
            pmodel.LightTotal = ptype.LightTotal;
            pmodel.IsGift = ptype.IsGift;
            pmodel.Snno = ptype.Snno;
            pmodel.SnEnabled = ptype.SnEnabled;

            pmodel.BatchNo = ptype.BatchNo;
            pmodel.ProduceDate = ptype.ProduceDate;
            pmodel.ProtectDays = ptype.ProtectDays;
            pmodel.ExpirationDate = ptype.ExpirationDate;
            return pmodel;
        }

        //序列号不为空时修改商品序列号
        private void ChangeSnno(PtypeShowEntity pmodel)
        {
            // Serial numbers that will each become a new row of their own.
            var snnoList = new List<string>();
            // Counts the serial numbers read from pmodel.Snno, including the one that ends the
            // loop.
            var currentExpectSnnoCount = default(decimal);
            // Quantity of the selected row before splitting; SelectItem must be non-null here.
            var currentCount = SelectItem.Count;

            // Keeps the selected row's batch number and dates so that a remainder row can carry
            // them.
            var tempBatch = new GoodsStockBatchShowEntity
            {
                ProduceDate = SelectItem.ProduceDate,
                BatchNo = SelectItem.BatchNo,
                ExpirationDate = SelectItem.ExpirationDate
            };

            #region 根据商品数量，拆分序列号条次位置
            foreach (PtypeShowEntity item in PTypeComboDetailShowEntitys)
            {
                if (item == pmodel)
                {
                    //商品数量等于1不需要处理
                    if (item.Count == 1)
                    {
                        // A row with quantity 1 takes pmodel.Snno whole, without splitting it on
                        // commas.
                        item.Snno = pmodel.Snno;
                        currentExpectSnnoCount = 1;
                    }
                    else
                    {
                        //多个序列号拆分成多条记录
                        List<string> snnoListTemp = pmodel.Snno.Split(',').ToList();
                        // Because i starts at -1, the first serial number stays on the existing
                        // row and later ones go to snnoList, and the loop stops once Count numbers
                        // are placed; e.g. Count 3 with "A,B,C,D" keeps A, queues B and C, and
                        // stops at D with currentExpectSnnoCount 4.
                        int i = -1;
                        foreach (string snno in snnoListTemp)
                        {
                            currentExpectSnnoCount++;
                            //根据条次重新拆分商品和序列号
                            if (item.Count - i == 1)
                            {
                                break;
                            }
                            if (i == -1)
                            {
                                item.Snno = snno;
                            }
                            else
                            {
                                snnoList.Add(snno);
                            }
                            i++;
                        }
                        //第一条从0开始到序列号的条次停止
                        item.Count = 1;
                        //计算金额
                        item.LightTotal = item.Count*item.Price*item.Discount;
                    }

                    //选中的商品等于 序列二维码中的商品
                    SelectItem = item;
                    break; //存在相同的序列号商品防止覆盖操作
                }
            }
            #endregion

            //添加剩余批次商品和序列号
            if (snnoList.Count > 0)
            {
                foreach (string snno in snnoList)
                {
                    // Each queued serial number becomes its own row copied from pmodel with
                    // quantity 1, since neither a batch nor a count is passed.
                    PTypeComboDetailShowEntitys.Add(GetComboPtypeShowEntity(pmodel, snno, null, -1));
                }
            }

            //重点注意 此处一定要拆分集合 1.表达式写法可以这么做使用索引找到拆分后最后一个批次的商品实体 
            if (currentCount > currentExpectSnnoCount)
            {
                //序列二维码中的数量小于选中的商品可能是一行也可能有两行，此时考虑两种情况【商品数量：请领数量】
                var occupiedCount = currentCount - currentExpectSnnoCount;
                // When fewer serial numbers than the quantity were given, the rest goes to one new
                // row with no serial number, the saved batch data and the leftover count; e.g.
                // Count 3 with "A,B" gives rows A, B and a remainder row of 1.
                PTypeComboDetailShowEntitys.Add(GetComboPtypeShowEntity(SelectItem, "", tempBatch, occupiedCount));
                // The remainder row is the last one added, so it is picked by the final index.
                SelectItem = PTypeComboDetailShowEntitys[PTypeComboDetailShowEntitys.Count - 1];
            }

            PtypeCount = PTypeComboDetailShowEntitys.Select(p => p.Count).Sum();
        }

        //修改序列号
        public void AlterSnno()
        {
        }

        //初始化界面
        private void InitPage(ComboShowEntity showEntity)
        {
            // The company id feeds PtypeBiz and PromoBiz; with no current user, the static
            // companyId keeps whatever value it already held.
            var authEntity = CurrentAuthHelper.CurrentUser;
            if (authEntity != null)
            {
                //获取companyId
                companyId = authEntity.CompanyID;
            }

            // Hidden by default; only a serialnoenabled value of "1" shows the serial-number
            // column.
            VisiSnno = Visibility.Collapsed;
            var ptypeBiz = new PtypeBiz(companyId);
            SysConfigEntity snEnabledConfigEntity = ptypeBiz.GetSysConfigEntity("serialnoenabled");
            SysConfigEntity snStrictEnabledConfigEntity = ptypeBiz.GetSysConfigEntity("启用序列号严格管理");//扫描序列号时同时检查数量


            if (snEnabledConfigEntity != null && snEnabledConfigEntity.ConfigValue == "1")
            {
                VisiSnno = Visibility.Visible;
            }

            // With no detail list, only a message is shown and the commands below are never
            // created.
            if (showEntity.PTypeComboDetailEntities == null)
            {
                TipMessageManager.ShowMessage("套餐明细错误，请删除套餐重新选择！");
            }
            else
            {
                SetViewInfos(showEntity);
                // Selecting the first row requires at least one detail line.
                SelectItem = PTypeComboDetailShowEntitys[0];

                foreach (var item in PTypeComboDetailShowEntitys)
                {
                    // Rounds quantity and prices to 4 places, and discount and line total to 2,
                    // before display.
                    item.Count = StringUtils.GetDecimalFormat(item.Count, 4);
                    item.Price = StringUtils.GetDecimalFormat(item.Price, 4);
                    item.Discount = StringUtils.GetDecimalFormat(item.Discount, 2);
                    item.JPrice = StringUtils.GetDecimalFormat(item.JPrice, 4);
                    item.LightTotal = StringUtils.GetDecimalFormat(item.LightTotal, 2);
                }

                var promoBiz = new PromoBiz(companyId);
                PtypeCount = PTypeComboDetailShowEntitys.Select(p => p.Count).Sum();
                // The remark shows the combo's own quantity, not the sum of its rows.
                decimal beginCount = showEntity.Count;
                string remark = "套餐名称：{0}，套餐编号：{1}，套餐数量：{2}";

                if (showEntity != null)
                {
                    // Fills the combo name, code and quantity into the remark template.
                    RemarkStr = string.Format(remark, showEntity.PromoName, showEntity.MCode, beginCount);
                }

                //设置商品规格标导航显示名称
                SetProp();

                // Confirm passes null to the callback, just as Close does, and then closes the
                // window.
                OkCommand = new RelayCommand<object>(args =>
                {
                    callback.Invoke(null);
                    DoClose();
                });

                CloseCommand = new RelayCommand<object>(args =>
                {
                    callback(null);
                    DoClose();
                });

                ChangeCountCommand = new RelayCommand<object>(args =>
                {
                    AlterCount();
                });

                ChangeSnnoCommand = new RelayCommand<object>(ars =>
                {
                    AlterSnno();
                });
            }
        }

        #region 内部类
        /// <summary>
        /// 临时保存库存不存在单品套餐中
        /// </summary>
        private class TempleBatch
        {
            /// <summary>
            /// Pairs a quantity still needed with a stock batch.
            /// </summary>
            public decimal NeedCount { get; set; }
            public GoodsStockBatchShowEntity GoodsStockBatch { get; set; }
        }
        #endregion

        #endregion
    }
}
