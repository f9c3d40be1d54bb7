/*
 * Exposes the serial-port settings of a price-computing scale as bindable properties and saves
 * them as one JSON config row. The constructor registers the save command and then runs
 * InitOreginData. InitOreginData fills every option list and then calls Init, which copies the
 * cached SysConfigManager.steelConfig into the selections. DoCheckCommand collects the current
 * selections into a SteelConfig and writes it through SysConfigManager.InsertOrUpdate. A messenger
 * subscription rebuilds the lists and reapplies the config later. ComModify is computed from
 * UseSteel, IsPopWeight and IsFast, so each of those setters also raises it.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.SysPlugin.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    /// <summary>
    /// Serial-port settings for a price-computing scale, loaded from and saved to the "steelconfig"
    /// system config as JSON.
    /// </summary>
    public class SteelYardViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds a brand code, not a list index. It is written to config.Brand on save and read
        /// back from it in Init, so it should equal a BrandList key such as 1 or 100.
        /// </summary>
        private int selectedBrand;
        /// <summary>
        /// Keys are the brand codes stored in the config; values are the labels shown.
        /// </summary>
        private IDictionary<int, string> brandList;
        /// <summary>
        /// Holds a port name such as one returned by SerialPort.GetPortNames. Init writes it from
        /// config.ComName without raising a change.
        /// </summary>
        private string selectedCom;
        private List<string> comList;
        private int selectedDatabyte;
        private List<int> dataByteList;
        private int selectedBaudRate;
        private List<int> baudRateList;
        private int selectedStop;
        private List<int> stopList;
        /// <summary>
        /// Holds one of the CheckList values 0 to 4, not a label.
        /// </summary>
        private int selectedCheck;
        /// <summary>
        /// Keys are the labels shown; the values 0 to 4 are the stored check setting.
        /// </summary>
        private IDictionary<string, int> checkList;
        private int selectedTime;
        private List<int> timeList;
        private bool isFast;
        private bool isPopWeight;
        private bool isModel;
        /// <summary>
        /// AutoCloseTime has no option list, so whatever integer the view supplies is saved as-is.
        /// </summary>
        private int autoCloseTime;
        private bool comModify;
        private bool useSteel;


        /// <summary>
        /// Assigned only in RegisterCommand. The private setter keeps the view from replacing it.
        /// </summary>
        public RelayCommand<object> DoCheckCommand
        {
            get;
            private set;
        }

        public int SelectedBrand
        {
            get
            {
                return selectedBrand;
            }

            set
            {
                selectedBrand = value;
                RaisePropertyChanged("SelectedBrand");
            }
        }

        public IDictionary<int, string> BrandList
        {
            get
            {
                return brandList;
            }

            set
            {
                brandList = value;
                RaisePropertyChanged("BrandList");
            }
        }

        public string SelectedCom
        {
            get
            {
                return selectedCom;
            }

            set
            {
                selectedCom = value;
                RaisePropertyChanged("SelectedCom");
            }
        }

        public List<string> ComList
        {
            get
            {
                return comList;
            }

            set
            {
                comList = value;
                RaisePropertyChanged("ComList");
            }
        }

        public int SelectedDatabyte
        {
            get
            {
                return selectedDatabyte;
            }

            set
            {
                selectedDatabyte = value;
                RaisePropertyChanged("SelectedDatabyte");
            }
        }

        public List<int> DataByteList
        {
            get
            {
                return dataByteList;
            }

            set
            {
                dataByteList = value;
                RaisePropertyChanged("DataByteList");
            }
        }

        public int SelectedBaudRate
        {
            get
            {
                return selectedBaudRate;
            }

            set
            {
                selectedBaudRate = value;
                RaisePropertyChanged("SelectedBaudRate");
            }
        }

        public List<int> BaudRateList
        {
            get
            {
                return baudRateList;
            }

            set
            {
                baudRateList = value;
                RaisePropertyChanged("BaudRateList");
            }
        }

        public int SelectedStop
        {
            get
            {
                return selectedStop;
            }

            set
            {
                selectedStop = value;
                RaisePropertyChanged("SelectedStop");
            }
        }

        public List<int> StopList
        {
            get
            {
                return stopList;
            }

            set
            {
                stopList = value;
                RaisePropertyChanged("StopList");
            }
        }

        public int SelectedCheck
        {
            get
            {
                return selectedCheck;
            }

            set
            {
                selectedCheck = value;
                RaisePropertyChanged("SelectedCheck");
            }
        }

        public IDictionary<string, int> CheckList
        {
            get
            {
                return checkList;
            }

            set
            {
                checkList = value;
                RaisePropertyChanged("CheckList");
            }
        }

        public int SelectedTime
        {
            get
            {
                return selectedTime;
            }

            set
            {
                selectedTime = value;
                RaisePropertyChanged("SelectedTime");
            }
        }

        public List<int> TimeList
        {
            get
            {
                return timeList;
            }

            set
            {
                timeList = value;
                RaisePropertyChanged("TimeList");
            }
        }

        public bool IsFast
        {
            get
            {
                return isFast;
            }

            set
            {
                isFast = value;
                RaisePropertyChanged("IsFast");
                // Raised here because the ComModify getter reads IsFast.
                RaisePropertyChanged("ComModify");
            }
        }

        public bool IsPopWeight
        {
            get
            {
                return isPopWeight;
            }

            set
            {
                isPopWeight = value;
                RaisePropertyChanged("IsPopWeight");
                // Raised here because the ComModify getter reads IsPopWeight.
                RaisePropertyChanged("ComModify");
            }
        }

        public bool IsModel
        {
            get
            {
                return isModel;
            }

            set
            {
                isModel = value;
                RaisePropertyChanged("IsModel");
            }
        }

        public int AutoCloseTime
        {
            get
            {
                return autoCloseTime;
            }

            set
            {
                autoCloseTime = value;
                RaisePropertyChanged("AutoCloseTime");
            }
        }

        /// <summary>
        /// Derived, not stored: true only when the scale is in use and either pop-weight or fast
        /// mode is on. The setter's value is never read back, which is why the three inputs also
        /// raise ComModify.
        /// </summary>
        public bool ComModify
        {
            get { return UseSteel && (IsPopWeight || IsFast);}
            set { comModify = value; RaisePropertyChanged("ComModify");}
        }

        public bool UseSteel
        {
            get
            {
                return useSteel;
            }

            set
            {
                useSteel = value;
                RaisePropertyChanged("UseSteel");
                RaisePropertyChanged("ComModify");
            }
        }

        /// <summary>
        /// The option lists must exist before Init selects values from the config, so
        /// InitOreginData runs first; it also calls Init, so Init runs twice here.
        /// </summary>
        public SteelYardViewModel()
        {
            RegisterCommand();
            InitOreginData("");
            Init();
            // Rebuilds the port and option lists when the add-client-id message arrives; the
            // message text is ignored.
            Messenger.Default.Register<string>(this, Common.CommonEnums.MessengerEnum.SUBJECT_ADDCLIENTID, new Action<string>(InitOreginData));
        }

        public void Init()
        {
            // Reads the cached static config rather than calling GetSteelConfig. When it is null,
            // every selection keeps its default: SelectedBrand 0 and SelectedBaudRate 0 match no
            // list entry, and all flags stay false.
            var config = SysConfigManager.steelConfig;
            if (config != null)
            {
                SelectedBaudRate = config.BraudRate;
                SelectedBrand = config.Brand;
                SelectedCheck = config.CheckByte;
                // Sets the field directly, so no SelectedCom change is raised here.
                selectedCom = config.ComName;
                SelectedDatabyte = config.DataByte;
                SelectedStop = config.StopByte;
                SelectedTime = config.ResTime;
                AutoCloseTime = config.AutoCloseTime;
                IsFast = config.IsFast;
                IsPopWeight = config.IsPopWeight;
                IsModel = config.IsModal;
                // IsFast, IsPopWeight and UseSteel each raise ComModify, so a single Init raises
                // it three times. Only the value after this last assignment reflects all three
                // inputs.
                UseSteel = config.UseSteel;
            }
        }

        /// <summary>
        /// Port names are re-read each call. With no ports found, ComList keeps its previous value,
        /// which is null the first time.
        /// </summary>
        public void InitOreginData(string rec = "")
        {

            // The names come from the operating system on every call, in no guaranteed order. A
            // port added or removed since the last call shows up only after this runs again.
            List<string> ss = SerialPort.GetPortNames().ToList<string>();
            if (ss != null && ss.Any())
            {
                ComList = ss;
            }
            // Each call assigns a new dictionary instance, so bound controls get a change
            // notification even when the contents are the same.
            BrandList = new Dictionary<int, string>()
            {
                {1,"顶尖Aclas-PS1X"},
                {100,"顶尖Aclas-OS2X"}
            };

            // Only 8 data bits are offered. A saved DataByte with any other value still goes into
            // SelectedDatabyte but matches no entry.
            DataByteList = new List<int>(){8};
            BaudRateList = new List<int>(){1200, 4800,9600,19200,115200};
            // The values 1 and 2 equal the numeric values of StopBits.One and StopBits.Two.
            StopList = new List<int>() { 1,2};
            // The numbers 0 to 4 equal the numeric values of System.IO.Ports.Parity from None
            // through Space, in the same order.
            CheckList = new Dictionary<string, int>()
            {
                {"无",0},
                {"奇",1},
                {"偶",2},
                {"标志",3},
                {"空格",4}
            };
            TimeList = new List<int>(){1,3,5,10,20,50};
            // Reapplies the config after the lists are replaced so that selections line up with
            // the new lists. This also runs when the messenger triggers InitOreginData.
            Init();
        }

        public void RegisterCommand()
        {
            // The command argument is ignored; every execution saves the current selections.
            DoCheckCommand = new RelayCommand<object>(arg =>
            {
                DoSaveSteelConfig();
            });
        }
        /// <summary>
        /// Returns null when no config row exists or its value is empty.
        /// </summary>
        private SteelConfig GetSteelConfig()
        {
            // This name must match the ConfigName written in DoSaveSteelConfig, or saved settings
            // would never be found.
            string key = "steelconfig";
            var entity = SysConfigManager.GetSysConfigByName(key, CurrentAuthHelper.CurrentUser.CompanyID);
            if (entity == null || string.IsNullOrEmpty(entity.ConfigValue))
            {
                return null;
            }
            // Fields missing from the JSON keep their defaults (0 or false), while malformed JSON
            // makes JsonConvert throw out of this method.
            SteelConfig config = JsonConvert.DeserializeObject<SteelConfig>(entity.ConfigValue);
            return config;
        }

        /// <summary>
        /// Saves every field as a new row with a fresh ID and lets InsertOrUpdate merge it by name
        /// and company. On success the bill plugin is told to reload the scale settings.
        /// </summary>
        private void DoSaveSteelConfig()
        {
            // Twelve stored settings are copied here. ComModify is left out because it is always
            // recomputed from UseSteel, IsPopWeight and IsFast.
            SteelConfig config = new SteelConfig();
            config.Brand = SelectedBrand;
            config.AutoCloseTime = AutoCloseTime;
            config.BraudRate = SelectedBaudRate;
            config.CheckByte = SelectedCheck;
            config.ComName = SelectedCom;
            config.DataByte = SelectedDatabyte;
            config.IsFast = IsFast;
            config.IsPopWeight = IsPopWeight;
            config.IsModal = IsModel;
            config.ResTime = SelectedTime;
            config.StopByte = SelectedStop;
            config.UseSteel = UseSteel;

            List<SysConfigEntity> entities = new List<SysConfigEntity>();
            // The fresh Cuid and the local-time ModifiedTime are set on every save. Whether an
            // existing row keeps its own ID depends on how InsertOrUpdate matches rows.
            SysConfigEntity model = new SysConfigEntity()
            {
                ID = Cuid.NewCuid(),
                CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                ConfigComment = "计价秤配置",
                ConfigName = "steelconfig",
                ConfigValue = JsonConvert.SerializeObject(config),
                ModifiedTime = DateTime.Now
            };
            entities.Add(model);

            try
            {
                // If this throws, neither the success tip nor the plugin message is sent, and the
                // catch block below handles the failure.
                SysConfigManager.InsertOrUpdate(entities);
                TipMessageManager.ShowMessage("保存成功");
				// Sent only after InsertOrUpdate returns without throwing, so the bill plugin
				// never reloads settings that failed to save.
				MessagerManager.SendMessage(new MainMessage { Type = MessageType.PluginAction, Sender = new PluginMessage { Message = "steelconfig", UniqueMark = "BillPlugin" } });
            }
            catch (Exception ex)
            {
                // The whole row, including its serialized JSON value, is written to the error log
                // alongside the exception.
                Loger.WriteErrorLog("保存计价秤配置出错" + JsonConvert.SerializeObject(model), ex);
                TipMessageManager.ShowMessage("保存出错，请稍后再试！");
            }
        }
    }
}
