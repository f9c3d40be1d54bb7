/*
 * Holds one column's display settings (position, name, visibility) and notifies bound views when
 * visibility changes, so a displayed yes/no text stays current.
 */
using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity
{
    public class ColumnSettingEntity : INotifyPropertyChanged
    {
        public int Index { get; set; }

        public string ColumnName { get; set; }

        private bool isVisable;
        public bool IsVisable
        {
            get { return isVisable; }
            set
            {
                isVisable = value;
                RaisePropertyChanged("IsVisable");
                // VisableStr has no setter of its own, so its change is announced here; otherwise
                // bound views would keep showing the old text.
                RaisePropertyChanged("VisableStr");
            }
        }
        public string VisableStr { get { return IsVisable ? "是" : "否"; } }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check avoids a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
