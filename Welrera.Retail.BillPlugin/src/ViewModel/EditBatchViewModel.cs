/*
 * Collects batch details for one goods line (batch number, production date, expiration date and
 * shelf-life days) and hands them back through a callback as a one-item list of
 * GoodsStockBatchShowEntity. The production and expiration dates derive each other from
 * ProtectDays when only one of them is set. When constructed with visiCount true, a positive
 * quantity must also be entered, and it travels back as the entry's Total. Confirming and closing
 * both end the dialog through DoClose, and closing sends null instead of a list.
 */
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class EditBatchViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// Receives the one-item batch list on confirm, or null when the dialog is closed, so
        /// callers must treat null as a cancel.
        /// </summary>
        private Action<IList<GoodsStockBatchShowEntity>> callback;
        public Action BackAction;

        public EditBatchViewModel(PtypeShowEntity pModel, bool visiCount, Action<IList<GoodsStockBatchShowEntity>> callback)
        {
            this.callback = callback;
            // VisiCount also acts as the mode switch: OkCommand treats Collapsed as a plain batch
            // entry and Visible as an entry that also needs a quantity.
            this.VisiCount = visiCount ? Visibility.Visible : Visibility.Collapsed;
            this.PtypeShowEntity = pModel;
            // ExpirationDate is assigned before ProduceDate, and ProtectDays is assigned last, so
            // ProtectDays is still null while these setters run and ModifyDate changes nothing;
            // the dates taken from pModel are kept as they are.
            this.ExpirationDate = pModel.ExpirationDate;
            this.ProduceDate = pModel.ProduceDate;
            this.ProtectDays = pModel.ProtectDays;
            this.BatchNo = pModel.BatchNo;
            this.RegisterMVVMCommand();
            
        }

        private string count;
        public string Count
        {
            get { return count; }
            set
            {
                count = value;
                RaisePropertyChanged("Count");
            }
        }

        /// <summary>
        /// 是否显示批号入库数量
        /// </summary>
        private Visibility visiCount;
        public Visibility VisiCount
        {
            get { return visiCount; }
            set
            {
                visiCount = value;
                RaisePropertyChanged("VisiCount");
            }
        }

        /// <summary>
        /// 实体对象
        /// </summary>
        private PtypeShowEntity ptypeShowEntity;
        public PtypeShowEntity PtypeShowEntity
        {
            get { return ptypeShowEntity; }
            set
            {
                ptypeShowEntity = value;
                RaisePropertyChanged("PtypeShowEntity");
            }
        }

        public RelayCommand<object> EnterOkCommand { get; private set; }
          
        private DateTime? produceDate;
        public DateTime? ProduceDate
        {
            get { return produceDate; }
            set
            {
                produceDate = value;
                RaisePropertyChanged("ProduceDate");
                // Derives the expiration date only while it is still empty, so an expiration date
                // already present is never overwritten by a new production date.
                if (ExpirationDate == null)
                {
                    ModifyDate("pro");
                }
            }
        }

        private DateTime? expirationDate;
        public DateTime? ExpirationDate
        {
            get { return expirationDate; }
            set
            {
                expirationDate = value;
                RaisePropertyChanged("ExpirationDate");
                // Mirrors the ProduceDate rule. The ProduceDate setter triggered here sees a
                // non-null ExpirationDate and does not call back, so the two setters cannot loop.
                if (ProduceDate == null)
                {
                    ModifyDate("");
                }                
            }
        }

        private int? protectDays;
        public int? ProtectDays
        {
            get { return protectDays; }
            set
            {
                // Changing the shelf life alone recomputes neither date; a recalculation needs a
                // later date edit while the other date is empty.
                protectDays = value;
                RaisePropertyChanged("ProtectDays");
            }
        }

        private String batchNo;
        public String BatchNo
        {
            get { return batchNo; }
            set
            {
                batchNo = value;
                RaisePropertyChanged("BatchNo");
            }
        }

        /// <summary>
        /// 重新计算日期
        /// </summary>
        /// <param name="type">计算失效日期的类型（pro代表生产日期，其他代表失效日期）</param>
        private void ModifyDate(string type)
        {
            // Example: with ProtectDays 30, a production date set while the expiration date is
            // empty yields an expiration date 30 days later, and in the other branch an expiration
            // date yields a production date 30 days earlier. Both nullable values pass through
            // their string forms before the arithmetic.
            if (type == "pro" && ProduceDate != null && ProtectDays!=null)
            {
                DateTime tempDate = DateTime.Parse(ProduceDate.ToString());
                ExpirationDate = tempDate.AddDays(int.Parse(ProtectDays.ToString()));
            }
            else if (ExpirationDate != null && ProtectDays != null)
            {
                DateTime tempDate = DateTime.Parse(ExpirationDate.ToString());
                ProduceDate = tempDate.AddDays(-int.Parse(ProtectDays.ToString()));
            }
        }

        /// <summary>
        /// 返回结果集
        /// </summary>
        private IList<GoodsStockBatchShowEntity> GetCallback(string strCount = null)
        {
            IList<GoodsStockBatchShowEntity> list = new List<GoodsStockBatchShowEntity>();
            GoodsStockBatchShowEntity model = new GoodsStockBatchShowEntity();
            model.ProduceDate = this.ProduceDate;
            model.ExpirationDate = this.ExpirationDate;
            // A blank or whitespace batch number becomes an empty string; any other batch number
            // is trimmed of surrounding spaces.
            model.BatchNo = string.IsNullOrWhiteSpace(BatchNo) ? "" : BatchNo.Trim();

            // Total stays unset in batch-only mode; in quantity mode it carries the raw Count text
            // already checked by OkCommand.
            if (strCount != null)
            {
                model.Total = strCount;
            }
            list.Add(model);
            return list;
        }
        public void OkCommand()
        {
            if (VisiCount == Visibility.Collapsed) //批次进货
            {
                IList<GoodsStockBatchShowEntity> batchs = new List<GoodsStockBatchShowEntity>();
                GoodsStockBatchShowEntity temp = new GoodsStockBatchShowEntity();
                temp.ProduceDate = this.ProduceDate;
                temp.ExpirationDate = this.ExpirationDate;
                temp.BatchNo = string.IsNullOrWhiteSpace(BatchNo) ? "" : BatchNo.Trim();
                batchs.Add(temp);
                callback(GetCallback());
                this.DoClose();
            }
            else if (VisiCount == Visibility.Visible) //库存调整
            {

                #region 有效性验证
                // On a validation failure a message is shown and the method returns without
                // calling back, leaving the dialog open for correction.
                if (string.IsNullOrWhiteSpace(Count))
                {
                    TipMessageManager.ShowMessage("请填写入库数量");
                    return;
                }

                decimal result;
                // Rejects text that is not a decimal and values of zero or below, such as "abc",
                // "0" or "-1"; "2.5" passes.
                if (!decimal.TryParse(Count, out result) || result <= 0)
                {
                    TipMessageManager.ShowMessage("请填写正确的入库数量");
                    return;
                }
                #endregion

                callback(GetCallback(Count));
                this.DoClose();
            }
        }

        private void RegisterMVVMCommand()
        {
            #region 子窗体返回
            // Replaces the base close command so that closing reports null through the callback
            // before the dialog closes.
            base.CloseCommand = new RelayCommand<object>(args =>
            {
                callback(null);
                this.DoClose();
            });
            EnterOkCommand = new RelayCommand<object>((args) =>
            {
                OkCommand();
            });
            #endregion
        }
    }
}
