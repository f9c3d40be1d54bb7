/*
 * Backs a pop-up dialog that records the shipment of one e-shop delivery: the user picks a
 * logistics company and enters a tracking number, and both are sent to the server. The constructor
 * keeps the delivery and a callback. When online it loads the companies and preselects the first;
 * otherwise, or on error, it shows a tip message. DoSave checks the selection and the number
 * format, then builds a modify-freight request with the current user's name and the delivery's
 * trade ID and voucher code. On success it calls back with true and closes the top window; server
 * failures go to ErrorInfo and keep the dialog open.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class SendGoodsViewModel:ViewModelBase
    {
        public RelayCommand<object> SaveCommand { get; private set; }
        public RelayCommand<object> SelectCommand { get; private set; }
        public Action<bool> callback { get; set; }
        public RelayCommand CancleCommand { get; private set; }

        public EshopDeliverEntity SelectedItem { get; set; }

        /// <summary>
        /// Shared by the constructor's list load and DoSave's modify request.
        /// </summary>
        private FreightBiz fBiz = new FreightBiz();

        string freightNo;
        public string FreightNo
        {
            get
            {
                return freightNo;
            }
            set
            {
                freightNo = value;
                RaisePropertyChanged("FreightNo");
            }
        }
        ErpFreightEntity freightSelect;
        public ErpFreightEntity FreightSelect
        {
            get
            {
                return freightSelect;
            }
            set
            {
                freightSelect = value;
                RaisePropertyChanged("FreightSelect");
            }
        }
        private List<ErpFreightEntity> freightList;
        public List<ErpFreightEntity> FreightList
        {
            get
            {
                return freightList;
            }
            set
            {
                freightList = value;
                // Preselects the first company; on an empty list FreightSelect stays null, and
                // DoSave then refuses to save.
                if(this.FreightList.Count>=1)
                    this.FreightSelect = this.FreightList.ElementAt(0);
                RaisePropertyChanged("FreightList");
            }
        }


        private string errorInfo;
        public string ErrorInfo
        {
            get
            {
                return errorInfo;
            }
            set
            {
                errorInfo = value;
                RaisePropertyChanged("ErrorInfo");
            }
        }

        /// <summary>
        /// 初始化物流公司列表
        /// </summary>
        private void initFreightList()
        {
            // The request is sent without setting any of its fields.
            FreightGetRequest req = new FreightGetRequest();
            // An offline or failed load leaves FreightList unset, so FreightSelect stays null and
            // every save stops at DoSave's first check.
            if (ClientUtils.ServerConnected())
            {
                WelreraResult<FreightGetResponse> respon = fBiz.GetFreightList(req);
                if (respon.IsError)
                {
                    TipMessageManager.ShowMessage(respon.ErrorMessage);
                }
                else
                {
                    // The response's FreightInfos are turned into a list, which the setter needs
                    // for its Count check and preselection.
                    FreightList = respon.Response.FreightInfos.ToList();
                }
            }
            else
            {
                TipMessageManager.ShowMessage("离线状态无法获取物流公司");
            }
        }

        /// <summary>
        /// There is no mode flag here; every save sends the same freight change.
        /// </summary>
        public SendGoodsViewModel(Action<bool> action, EshopDeliverEntity item)
        {
            this.callback = action;
            this.SelectedItem = item;
            this.initFreightList();
            RegisterCommand();
        }

        #region RegisterCommand
        private void RegisterCommand()
        {
            this.SaveCommand = new RelayCommand<object>(e =>
            {
                DoSave();
            });

            this.CancleCommand = new RelayCommand(() =>
            {
                PopWindowHelperNew.CloseLastWindow();
            });
        }

        private void DoSave()
        {
            ErrorInfo = "";
            // A null selection or an empty number stops with a tip; a number made only of spaces
            // gets past this check but fails the pattern below.
            if (this.FreightSelect == null || string.IsNullOrEmpty(FreightNo))
            {
                TipMessageManager.ShowMessage("请选择物流公司并录入物流单号");
                return;
            }

            // Allows only ASCII letters, digits and underscores, 5 to 50 characters: "SF12345"
            // passes, while "AB12" (four characters) and "SF-123456" (hyphen) fail. A new compiled
            // Regex is built on every save.
            Regex rx = new Regex("^[_a-zA-Z0-9]{5,50}$", RegexOptions.Compiled);
            if (!rx.IsMatch(FreightNo))
            {
                TipMessageManager.ShowMessage("物流单号格式错误，仅支持数字、字母、下划线组合，且长度在5-50");
                return;
            }

            EShopDeliverModifyFreightRequest req = new EShopDeliverModifyFreightRequest();
            // EtypeName carries the logged-in user's name.
            req.EtypeName = CurrentAuthHelper.CurrentUser.UserName;
            req.FreightBillNo = FreightNo;
            req.FreightId = FreightSelect.Id;
            req.TradeId = SelectedItem.TradeId;
            req.Vchcode = Convert.ToUInt64(SelectedItem.Vchcode);
            var respon = fBiz.EshopDeliverModifyFreight(req);
            // IsError means the call itself failed; a returned response with IsSuccess false is a
            // rejection by the server. Either message is shown as is in ErrorInfo, with no prefix,
            // and the dialog stays open.
            if (respon.IsError)
            {
                ErrorInfo = respon.ErrorMessage;
                return;
            }
            else
            {
                if (!respon.Response.IsSuccess)
                {
                    ErrorInfo = respon.Response.ErrMsg;
                    return;
                }
            }
            // Reached only on success; the callback runs before the window closes.
            if (this.callback != null)
            {
                callback(true);
            }
            PopWindowHelperNew.CloseLastWindow();
        }
        #endregion
    }
}
