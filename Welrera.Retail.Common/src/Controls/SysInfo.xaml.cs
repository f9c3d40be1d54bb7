/*
 * Message pop-up whose text goes into msg and whose buttons, showing and closing are handled by a
 * SysInfoViewModel built from the canvas, this control, the callback and an optional type. With
 * MessageBoxButton.OK the cancel button is collapsed, while other button values leave it visible;
 * the constructor without a button argument collapses both buttons. Show and Cancel hand off to
 * the view model, Cancel always returns true, and Content is always null.
 */
using Welrera.Retail.Common.Controls.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// SysInfo.xaml 的交互逻辑
    /// </summary>
    public partial class SysInfo : UserControl, IMessageWindow
    {
        public SysInfo()
        {
            InitializeComponent();
        }
        Welrera.Retail.Common.Controls.ViewModel.SysInfoViewModel viewmodel;
        private Type parentUI;

        public Type ParentUI
        {
            get { return parentUI; }
            set { parentUI = value; }
        }


        public SysInfo(string message, MessageBoxButton button, Canvas canvas,Action<bool> callback,Type type=null)
            : this()
        {

            msg.Text = message;
            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            this.DataContext = viewmodel;
            if (button == MessageBoxButton.OK)
            {
                viewmodel.CancelVisibility = Visibility.Collapsed;

            } 
            // Gives the OK button keyboard focus once the control is loaded.
            this.Loaded += (sender, e) =>
            {
                okbtn.Focus();
            };
        }

        public SysInfo(string message,  Canvas canvas, Action<bool> callback,Type type = null)
            : this()
        {

            msg.Text = message;
            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            this.DataContext = viewmodel;
            
            // Both buttons collapse, leaving a text-only notice.
            viewmodel.CancelVisibility = Visibility.Collapsed;
            viewmodel.CancelVisibilityOk = Visibility.Collapsed;
           
        }



        public void Show()
        {
            viewmodel.Show();
        }

        public bool Cancel()
        {
            viewmodel.Close();
            return true;
        }

        public System.Windows.UIElement Content
        {
            get { return null; }
        }
    }
}
