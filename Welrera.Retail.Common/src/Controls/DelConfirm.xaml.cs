/*
 * Shows a movable confirmation or notice window. The message text is set directly, while buttons,
 * callbacks and showing or closing are handed to a SysInfoViewModel bound as the DataContext. A
 * caller builds it with one of the message constructors and then calls Show; Cancel closes it
 * through the same view model. The two message constructors differ in which buttons stay visible
 * and in whether the OK button takes focus on load.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// DelConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class DelConfirm : BaseMoveWindow, IMessageWindow
    {
        private Controls.ViewModel.SysInfoViewModel viewmodel;
        private Type parentUI;
        public DelConfirm()
        {
            InitializeComponent();

        }
        public Type ParentUI
        {
            get { return parentUI; }
            set { parentUI = value; }
        }

        public DelConfirm(string message, MessageBoxButton button, Canvas canvas, Action<bool> callback, Type type = null, Action<bool> cancleCallBack = null)
            : this()
        {
            System.Windows.Media.Color color = System.Windows.Media.Color.FromRgb(0x58, 0x4D, 0x2C);
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(color);
            this.msg.Inlines.Clear();
            this.msg.Text = message;
            viewmodel = new Controls.ViewModel.SysInfoViewModel(canvas, this, callback, type, cancleCallBack);
            this.DataContext = viewmodel;
            // Only MessageBoxButton.OK hides the cancel button; any other value, such as OKCancel
            // or YesNo, leaves the view model's visibility as it was.
            if (button == MessageBoxButton.OK)
            {
                viewmodel.CancelVisibility = System.Windows.Visibility.Collapsed;
            }
            InitEvents();
        }

        private void InitEvents()
        {
            this.Loaded += new RoutedEventHandler((sender, e) =>
            {
                this.okbtn.Focus();
            });
        }
        /// <summary>
        /// Collapses both CancelVisibility and CancelVisibilityOk and, unlike the other message
        /// constructor, does not hook the Loaded focus handler.
        /// </summary>
        public DelConfirm(string message, Canvas canvas, Action<bool> callback, Type type = null)
            : this()
        {
            this.msg.Text = message;
            viewmodel = new Controls.ViewModel.SysInfoViewModel(canvas, this, callback, type);
            this.DataContext = viewmodel;
            viewmodel.CancelVisibility = System.Windows.Visibility.Collapsed;
            viewmodel.CancelVisibilityOk = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Relies on viewmodel, which only the message constructors set, so after the parameterless
        /// constructor Show and Cancel throw a NullReferenceException.
        /// </summary>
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
