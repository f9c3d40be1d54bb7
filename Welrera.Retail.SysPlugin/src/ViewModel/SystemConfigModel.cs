/*
 * Loads per-company system settings into bindable properties when constructed, and saves them back
 * when a command runs. The constructor reads each setting by name through SysConfigManager for the
 * current user's company, then creates DoCheckCommand. Running the command builds one config
 * entity per saved setting from the current property values and passes the list to InsertOrUpdate
 * in a single call. A tip message then reports success or failure. Flags are saved as "1" or "0".
 * On load, touch mode and the two Etype flags count as on only for an exact "1".
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    public class SystemConfigModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// The command's argument is ignored, and each run saves every setting in SetSysConfigList,
        /// not only the animation one.
        /// </summary>
        public RelayCommand<Object> DoCheckCommand { get; private set; }

        int selectedAnimation;
        /// <summary>
        /// Holds a key of AnimationList; 99 is the "无" entry and is also the value used when
        /// nothing was saved.
        /// </summary>
        public int SelectedAnimation
        {
            get { return selectedAnimation; }
            set
            {
                selectedAnimation = value;
                RaisePropertyChanged("SelectedAnimation");
            }
        }

        bool isTouchMode;
        public bool IsTouchMode
        {
            get { return isTouchMode; }
            set
            {
                isTouchMode = value;
                RaisePropertyChanged("IsTouchMode");
            }
        }

        bool isRememberEtype;
        public bool IsRememberEtype
        {
            get { return isRememberEtype; }
            set
            {
                isRememberEtype = value;
                RaisePropertyChanged("IsRememberEtype");
            }
        }

        bool isRemindInputEtype;
        public bool IsRemindInputEtype
        {
            get { return isRemindInputEtype; }
            set
            {
                isRemindInputEtype = value;
                RaisePropertyChanged("IsRemindInputEtype");
            }
        }

        bool isCumulation;
        public bool IsCumulation
        {
            get { return isCumulation; }
            set
            {
                isCumulation = value;
                RaisePropertyChanged("IsCumulation");
            }
        }

        /// <summary>
        /// Is false when the serialnoenabled setting is exactly "1" and true otherwise; it is only
        /// read at load and is not part of the saved list.
        /// </summary>
        bool isEnabledCumulationCfg;
        public bool IsEnabledCumulationCfg
        {
            get { return isEnabledCumulationCfg; }
            set
            {
                isEnabledCumulationCfg = value;
                RaisePropertyChanged("IsEnabledCumulationCfg");
            }
        }

        IDictionary<int, string> animationList;
        public IDictionary<int, string> AnimationList
        {
            get { return animationList; }
            set
            {
                animationList = value;
                RaisePropertyChanged("AnimationList");
            }
        }

        /// <summary>
        /// Settings are loaded before the command exists, so every property has its stored value
        /// before a save can run.
        /// </summary>
        public SystemConfigModel()
        {
            InitOreginData();
            RegisterCommand();
        }
        public void InitOreginData()
        {
            //加载动画列表
            var maplist = EnumHelper.GetEnumDescription(typeof(Common.CommonEnums.WindowShowStoryEnum));
            // Key 99 is added by hand on top of the enum descriptions, so it can stand for no
            // animation.
            maplist.Add(99, "无");
            this.AnimationList = maplist;

            //设置当前值
            var configinfo = SysConfigManager.GetSysConfigByName("animationconfig", CurrentAuthHelper.CurrentUser.CompanyID);
            if (configinfo == null)
            {
                this.SelectedAnimation = 99;
            }
            else
            {
                // Parses the stored text as an integer, e.g. "3" gives 3; text that is not a
                // number makes Convert throw out of the constructor.
                this.SelectedAnimation = Convert.ToInt32(configinfo.ConfigValue);
            }

            configinfo = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
            // Any value other than "1" leaves the property at its default of false, because
            // nothing sets it false here.
            if (configinfo != null && configinfo.ConfigValue.Equals("1")) //设置触屏模式
                this.IsTouchMode = true;

            configinfo = SysConfigManager.GetSysConfigByName("RememberEtype", CurrentAuthHelper.CurrentUser.CompanyID);
            if (configinfo != null && configinfo.ConfigValue.Equals("1")) //记录上单营业员
                this.IsRememberEtype = true;

            configinfo = SysConfigManager.GetSysConfigByName("RemindInputEtype", CurrentAuthHelper.CurrentUser.CompanyID);
            if (configinfo != null && configinfo.ConfigValue.Equals("1")) //提示录入营业员
                this.IsRemindInputEtype = true;

            // Unlike the other flags, this one is read through a dedicated manager method rather
            // than by config name.
            this.IsCumulation = SysConfigManager.IsCumulation();

            //获取有序列号配置
            var serialnoenabled = SysConfigManager.GetSysConfigByName("serialnoenabled", CurrentAuthHelper.CurrentUser.CompanyID);
            // Needs a non-blank value equal to "1"; the ToString call on the string returns the
            // same text.
            if (serialnoenabled != null && !string.IsNullOrWhiteSpace(serialnoenabled.ConfigValue) && serialnoenabled.ConfigValue.ToString() == "1")
            {
                this.IsEnabledCumulationCfg = false;
            }
            else
            {
                this.IsEnabledCumulationCfg = true;
            }
        }

        public void RegisterCommand()
        {
            DoCheckCommand = new RelayCommand<object>(arg =>
            {
                DoSaveAnimationConfig();
            });
        }

        private void DoSaveAnimationConfig()
        {
            // The list is built before the try, so an exception while building it is not caught or
            // logged here.
            var list = SetSysConfigList();

            try
            {
                SysConfigManager.InsertOrUpdate(list);

                TipMessageManager.ShowMessage("保存成功");
            }
            catch (Exception ex)
            {
                // The error is logged and a generic message shown; the exception is not rethrown,
                // so the caller sees no failure.
                Loger.WriteErrorLog("系统配置保存出错", ex);
                TipMessageManager.ShowMessage("保存出错，请稍后再试！");
            }
        }

        /// <summary>
        /// Builds five entries in a fixed order: animation, touch mode, remember Etype, remind
        /// Etype and cumulation. Each entry gets a new Cuid ID and the current local time, and all
        /// use the current user's company.
        /// </summary>
        private List<SysConfigEntity> SetSysConfigList()
        {
            List<SysConfigEntity> list = new List<SysConfigEntity>();
            SysConfigEntity configinfo = new SysConfigEntity()
            {
                ID = Cuid.NewCuid(),
                CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                ConfigComment = "动画配置",
                ConfigName = "animationconfig",
                ConfigValue = this.SelectedAnimation.ToString(),
                ModifiedTime = DateTime.Now
            };
            list.Add(configinfo);

            configinfo = new SysConfigEntity()
            {
                ID = Cuid.NewCuid(),
                CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                ConfigComment = "触屏模式",
                ConfigName = "TouchMode",
                ConfigValue = Convert.ToInt32(IsTouchMode).ToString(),
                ModifiedTime = DateTime.Now
            };
            list.Add(configinfo);

            configinfo = new SysConfigEntity()
            {
                ID = Cuid.NewCuid(),
                CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                ConfigComment = "记录上单营业员",
                ConfigName = "RememberEtype",
                ConfigValue = Convert.ToInt32(IsRememberEtype).ToString(),
                ModifiedTime = DateTime.Now
            };
            list.Add(configinfo);

            configinfo = new SysConfigEntity()
            {
                ID = Cuid.NewCuid(),
                CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                ConfigComment = "提示录入营业员",
                ConfigName = "RemindInputEtype",
                ConfigValue = Convert.ToInt32(IsRemindInputEtype).ToString(),
                ModifiedTime = DateTime.Now
            };
            list.Add(configinfo);

            configinfo = new SysConfigEntity()
            {
                ID = Cuid.NewCuid(),
                CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                ConfigComment = "相同商品累加",
                ConfigName = "IsCumulation",
                ConfigValue = Convert.ToInt32(IsCumulation).ToString(),
                ModifiedTime = DateTime.Now
            };
            list.Add(configinfo);

            return list;
        }
    }
}
