/*
 * Message pop-up that writes its text into msg and lets a SysInfoViewModel, built from the canvas,
 * this control, the callback and an optional type, handle buttons, showing and closing. Passing
 * MessageBoxButton.OK collapses the cancel button; any other value keeps it. The constructor that
 * takes no button collapses both the cancel and OK buttons. Show and Cancel hand off to the view
 * model, Cancel always reports success, and Content is always null.
 */
using Welrera.Retail.Common.Controls.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// SysInfoNew.xaml 的交互逻辑
    /// </summary>
    public partial class SysInfoNew : UserControl, IMessageWindow
    {
        public SysInfoNew()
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

        public SysInfoNew(string message, MessageBoxButton button, Canvas canvas, Action<bool> callback, Type type = null)
            : this()
        {

            msg.Text = message;
            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            this.DataContext = viewmodel;
            if (button == MessageBoxButton.OK)
            {
                viewmodel.CancelVisibility = Visibility.Collapsed;

            }
            // Moves keyboard focus to the OK button once the control is in the visual tree.
            this.Loaded += (sender, e) =>
            {
                okbtn.Focus();
            };
        }

        public SysInfoNew(string message, Canvas canvas, Action<bool> callback, Type type = null)
            : this()
        {

            msg.Text = message;
            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            this.DataContext = viewmodel;

            // Neither button is shown for this constructor.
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
