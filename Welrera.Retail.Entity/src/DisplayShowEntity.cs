/*
 * Bindable row with an Id, a name, a count and a comment; only setting Name or Count raises
 * PropertyChanged, so changes to Id or Comment after binding do not refresh a view.
 */
using System.ComponentModel;

namespace Welrera.Retail.Entity
{
    public class DisplayShowEntity:INotifyPropertyChanged
    {
        public string Id { get; set; }

        string name;
        public string Name {
            get { return name; }
            set { name = value; RaisePropertyChanged("Name"); }
        }

        decimal count;
        public decimal Count {
            get { return count; }
            set { count = value; RaisePropertyChanged("Count"); }
        }
        public string Comment { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        { 
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
