/*
 * Confirmation pop-up built on BaseMoveWindow whose buttons, showing and closing are handled by a
 * SysInfoViewModel. The constructor taking a button splits the message around a fixed marker
 * string and draws the marker in its own colour, collapsing the cancel button for
 * MessageBoxButton.OK. The other constructor shows plain text with both buttons collapsed. Show
 * and Cancel hand off to the view model, Cancel always returns true and Content is null.
 */
using Welrera.Retail.Common.Controls.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// WorkConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class WorkConfirm : BaseMoveWindow, IMessageWindow
    {
        public WorkConfirm()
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

        public WorkConfirm(string message, MessageBoxButton button, Canvas canvas, Action<bool> callback, Type type = null)
            : this()
        {
            // Brush for the marker text only; the text before and after it keeps the default
            // foreground.
            Color color = Color.FromRgb(88, 77, 44);
            SolidColorBrush co = new SolidColorBrush(color);
            // The message must contain this marker, or IndexOf returns -1 and Substring throws;
            // with the marker at index 5 of a 20-character message and 10 characters long, the
            // runs are characters 0 to 4, the marker, then characters 15 to 19.
            string str = "【设置】-【数据同步】";
            msg.Inlines.Clear();
            msg.Inlines.Add(new Run(message.Substring(0,message.IndexOf(str))));
            msg.Inlines.Add(new Run(str) { Foreground=co});
            msg.Inlines.Add(new Run(message.Substring(message.IndexOf(str)+str.Length)));


            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            this.DataContext = viewmodel;
            if (button == MessageBoxButton.OK)
            {
                viewmodel.CancelVisibility = Visibility.Collapsed;

            }
            InitEvents();
        }

        /// <summary>
        /// Focus goes to the OK button once the window has loaded.
        /// </summary>
        private void InitEvents()
        {
            this.Loaded += (sender, e) => { 
                okbtn.Focus(); 
            };
        }

        public WorkConfirm(string message, Canvas canvas, Action<bool> callback, Type type = null)
            : this()
        {

            msg.Text = message;
            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            this.DataContext = viewmodel;
            // Both buttons collapse, so this form only shows text.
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
