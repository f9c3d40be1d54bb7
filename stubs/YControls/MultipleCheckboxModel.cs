// Stand-in for the maker's YControls control library: the item of a multiple-choice check box list.
using System.ComponentModel;

namespace YControls.Model
{
    /// <summary>
    /// 多选框选项
    /// </summary>
    public class MultipleCheckboxModel : INotifyPropertyChanged
    {
        private bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 选项ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 选项名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }
    }
}
