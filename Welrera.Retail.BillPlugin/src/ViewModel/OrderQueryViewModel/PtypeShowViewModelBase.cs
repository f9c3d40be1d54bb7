/*
 * Publishes three product attribute slots, each a title and an enabled flag, and a serial-number
 * flag, for views bound through MVVM Light's ViewModelBase. The constructor runs SetProp, which
 * fetches the company's attribute list and copies entries by position into the slots, then
 * SetSnnoShow, which copies the system serial-number setting. Both methods are public and can be
 * called again to refresh the values. Each setter stores the new value and raises PropertyChanged
 * with the property name, even when the value did not change.
 */
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace Welrera.Retail.BillPlugin.ViewModel.OrderQueryViewModel
{
    /// <summary>
    /// Same attribute and serial-number setup as PtypeSelectorShowModelBase, but built on
    /// ViewModelBase for non-selector views.
    /// </summary>
    public class PtypeShowViewModelBase : ViewModelBase
    {
        private string prop1Title;
        public string Prop1Title
        {
            get
            {
                return prop1Title;
            }
            set
            {
                prop1Title = value;
                this.RaisePropertyChanged("Prop1Title");
            }
        }

        private string prop2Title;
        public string Prop2Title
        {
            get
            {
                return prop2Title;
            }
            set
            {
                prop2Title = value;
                this.RaisePropertyChanged("Prop2Title");
            }
        }

        private string prop3Title;
        public string Prop3Title
        {
            get
            {
                return prop3Title;
            }
            set
            {
                prop3Title = value;
                this.RaisePropertyChanged("Prop3Title");
            }
        }

        private bool prop1Enabled;
        public bool Prop1Enabled
        {
            get
            {
                return prop1Enabled;
            }
            set
            {
                prop1Enabled = value;
                this.RaisePropertyChanged("Prop1Enabled");
            }
        }

        private bool prop2Enabled;
        public bool Prop2Enabled
        {
            get
            {
                return prop2Enabled;
            }
            set
            {
                prop2Enabled = value;
                this.RaisePropertyChanged("Prop2Enabled");
            }
        }

        private bool prop3Enabled;
        public bool Prop3Enabled
        {
            get
            {
                return prop3Enabled;
            }
            set
            {
                prop3Enabled = value;
                this.RaisePropertyChanged("Prop3Enabled");
            }
        }

        private bool isShowSnNo;
        public bool IsShowSnNo
        {
            get
            {
                return isShowSnNo;
            }
            set
            {
                isShowSnNo = value;
                this.RaisePropertyChanged("IsShowSnNo");
            }
        }

        /// <summary>
        /// Needs CurrentAuthHelper.CurrentUser, since SetProp reads its CompanyID without a null
        /// check; the two calls write separate properties, so their order does not affect the
        /// result.
        /// </summary>
        public PtypeShowViewModelBase()
        {
            this.SetProp();
            this.SetSnnoShow();
        }

        public void SetSnnoShow()
        {
            this.IsShowSnNo = SysConfigManager.IsSerialNoEnabled();
        }

        /// <summary>
        /// Every slot is cleared before the lookup, so a null or empty result disables all three.
        /// </summary>
        public void SetProp()
        {
            PtypeBiz ptypeBiz = new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            // Fetched before the reset, so an exception from the lookup leaves the earlier slot
            // values untouched.
            IList<PTypePropEntity> props = ptypeBiz.GetPTypePropEntities();

            // The reset raises notifications for all six properties, and a slot that is then
            // filled raises a second time with its real value.
            Prop1Enabled = false;
            Prop2Enabled = false;
            Prop3Enabled = false;
            Prop1Title = string.Empty;
            Prop2Title = string.Empty;
            Prop3Title = string.Empty;

            if (props == null || props.Count == 0)
            {
                return;
            }
            int i = 0;
            // Attributes fill slots 1 to 3 in the order returned; extras beyond the third are
            // skipped.
            foreach (PTypePropEntity prop in props)
            {
                // Example: attributes X (enabled), Y (enabled), Z (disabled) and W give slot 1
                // X/true, slot 2 Y/true and slot 3 Z/false, while W reaches no branch.
                if (i == 0)
                {
                    this.Prop1Enabled = prop.Enabled;
                    this.Prop1Title = prop.Title;
                }
                else if (i == 1)
                {
                    this.Prop2Enabled = prop.Enabled;
                    this.Prop2Title = prop.Title;

                }
                else if (i == 2)
                {
                    this.Prop3Enabled = prop.Enabled;
                    // The title is copied as is, so an attribute with a null Title leaves the
                    // slot's title null rather than the reset empty string.
                    this.Prop3Title = prop.Title;
                }
                i++;
            }
        }
    }
}
