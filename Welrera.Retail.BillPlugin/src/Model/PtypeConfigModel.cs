/*
 * Holds the titles and visibility of up to three product extension properties for WPF binding,
 * loaded from PtypeDAL for the current user's company. The constructor captures the company ID and
 * then calls SetProp, and SetProp can be called again later to reload. Each property setter raises
 * PropertyChanged through MvvmLight's ObservableObject, so bound controls update whenever SetProp
 * assigns a value.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Welrera.Retail.BillPlugin.Model
{
    public class PtypeConfigModel : ObservableObject
    {
        private string companyId;

        /// <summary>
        /// 商品扩展属性1名称
        /// </summary>
        private string prop1Title;
        /// <summary>
        /// 商品扩展属性2名称
        /// </summary>
        private string prop2Title;
        /// <summary>
        /// 商品扩展属性3名称
        /// </summary>
        private string prop3Title;

        /// <summary>
        /// Stored as Visibility rather than bool so views can bind them straight to a Visibility
        /// property.
        /// </summary>
        private Visibility prop1Enabled;
        private Visibility prop2Enabled;
        private Visibility prop3Enabled;

        public PtypeConfigModel()
        {
            // Must be set before SetProp runs, because SetProp builds its PtypeDAL from this
            // company ID.
            companyId = CurrentAuthHelper.CurrentUser.CompanyID;
            SetProp();
        }


        public void SetProp()
        {
            PtypeDAL ptypeDAL = new PtypeDAL(companyId);
            IList<PTypePropEntity> ptypes = ptypeDAL.GetPTypePropEntities();
            // All slots are reset to Collapsed with empty titles first, so a reload that returns
            // fewer entries, or none, leaves no stale values from an earlier call.
            Prop1Enabled = Visibility.Collapsed;
            Prop2Enabled = Visibility.Collapsed;
            Prop3Enabled = Visibility.Collapsed;
            Prop1Title = string.Empty;
            Prop2Title = string.Empty;
            Prop3Title = string.Empty;
            if (ptypes == null || ptypes.Count == 0)
                return;
            // Entries map to slots by list position only: the first fills Prop1, the second Prop2,
            // the third Prop3, and any further entries are ignored. For example, two entries where
            // the first has Enabled false give Prop1 Collapsed but still titled, Prop2 from the
            // second entry, and Prop3 left Collapsed and empty.
            int i = 0;
            foreach (var p in ptypes)
            {
                if (i == 0)
                {
                    Prop1Enabled = p.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop1Title = p.Title;
                }
                else if (i == 1)
                {
                    Prop2Enabled = p.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop2Title = p.Title;
                }
                else if (i == 2)
                {
                    Prop3Enabled = p.Enabled ? Visibility.Visible : Visibility.Collapsed;
                    Prop3Title = p.Title;
                }
                i++;
            }
        }

        /// <summary>
        /// 商品扩展属性1名称
        /// </summary>
        public string Prop1Title
        {
            get { return prop1Title; }
            set
            {
                // Raises the notification on every assignment, even when the value is unchanged,
                // so both SetProp's reset and its refill notify bindings.
                prop1Title = value;
                RaisePropertyChanged("Prop1Title");
            }
        }

        /// <summary>
        /// 商品扩展属性2名称
        /// </summary>
        public string Prop2Title
        {
            get { return prop2Title; }
            set
            {
                prop2Title = value;
                RaisePropertyChanged("Prop2Title");
            }
        }

        /// <summary>
        /// 商品扩展属性3名称
        /// </summary>
        public string Prop3Title
        {
            get { return prop3Title; }
            set
            {
                prop3Title = value;
                RaisePropertyChanged("Prop3Title");
            }
        }

        public Visibility Prop1Enabled
        {
            get { return prop1Enabled; }
            set
            {
                prop1Enabled = value;
                RaisePropertyChanged("Prop1Enabled");
            }
        }
        public Visibility Prop2Enabled
        {
            get { return prop2Enabled; }
            set
            {
                prop2Enabled = value;
                RaisePropertyChanged("Prop2Enabled");
            }
        }
        public Visibility Prop3Enabled
        {
            get { return prop3Enabled; }
            set
            {
                prop3Enabled = value;
                RaisePropertyChanged("Prop3Enabled");
            }
        }
    }
}
