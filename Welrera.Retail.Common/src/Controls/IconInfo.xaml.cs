/*
 * Builds a small notice or confirmation window on a canvas whose buttons, optional success icon
 * and close button are driven by visibility flags on a SysInfoViewModel. Every constructor runs
 * InitializeComponent first. The icon constructor chains through the button constructor, so the
 * view model exists before the icon is applied. Show and Cancel simply forward to the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// IconInfo.xaml 的交互逻辑
    /// </summary>
    public partial class IconInfo : UserControl, IMessageWindow
    {
        private SysInfoViewModel viewmodel;
        private Type parentUI;

        /// <summary>
        /// Only Success has an image; every other type, listed or not, returns an empty path, which
        /// hides the icon.
        /// </summary>
        private string GetIcoPath(InfoType t)
        {
            switch (t)
            {
                case InfoType.Success:
                    return "/Welrera.Retail.Common;component/Images/success.png";
                case InfoType.Warn:
                case InfoType.Error:
                case InfoType.Failure:
                default:
                    return string.Empty;
            }
        }
        public IconInfo()
        {
            InitializeComponent();
        }

        public Type ParentUI
        {
            get { return parentUI; }
            set { parentUI = value; }
        }

        public IconInfo(string message, MessageBoxButton button, Canvas canvas, Action<bool> callback, Type type = null)
            : this()
        {
            msg.Text = message;
            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            DataContext = viewmodel;

            // An OK-only box hides the cancel button; other button sets leave it at the view
            // model's default.
            if (button == MessageBoxButton.OK)
            {
                viewmodel.CancelVisibility = Visibility.Collapsed;
            }
            // Focus waits for Loaded because the button cannot take focus before the control is in
            // the visual tree.
            this.Loaded += (sener, arg) =>
            {
                okbtn.Focus();
            };
        }

        public IconInfo(string message, MessageBoxButton button, InfoType infoType, Canvas canvas, Action<bool> callback, Type type = null)
            : this(message, button, canvas, callback, type)
        {
            string path = GetIcoPath(infoType);
            if (string.IsNullOrEmpty(path))
                viewmodel.IcoVisibility = Visibility.Collapsed;
            else
            {
                // With an icon shown, the close button is hidden but keeps its layout space.
                viewmodel.CloseVisibility = Visibility.Hidden;
                viewmodel.IcoPath = path;
            }
        }
        public IconInfo(string message, Canvas canvas, Action<bool> callback, Type type = null)
            : this()
        {
            msg.Text = message;
            viewmodel = new SysInfoViewModel(canvas, this, callback, type);
            DataContext = viewmodel;
            // Both cancel flags are collapsed, so this message-only form shows neither button.
            viewmodel.CancelVisibility = Visibility.Collapsed;
            viewmodel.CancelVisibilityOk = Visibility.Collapsed;
        }

        #region IMessageWindow 成员

        public void Show()
        {
            viewmodel.Show();
        }

        public bool Cancel()
        {
            viewmodel.Close();
            return true;
        }

        #endregion

        #region IMessageWindow 成员


        public System.Windows.UIElement Content
        {
            // This window hosts no separate view, so it reports no content.
            get { return null; }
        }

        #endregion
    }
}
