/*
 * Code-behind for the login window. It builds a LoginViewModel bound to the window, passes it the
 * password box and a shake storyboard, and forwards Enter and Escape to the view model's login and
 * close commands. Up and Down move focus between inputs by their numeric Tag values, collected
 * once at construction. Each input shows or hides a placeholder label named "lbl" plus the
 * control's name, depending on whether the input holds text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business.Entity;
using System.Windows.Threading;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Client.ViewModel;
using WelreraWpfCommon;
using Welrera.Retail.Common.Controls;
using System.Runtime.InteropServices;
using Welrera.Retail.Client.Init;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// LoginNew.xaml 的交互逻辑
    /// </summary>
    public partial class LoginNew : BaseWindow
    {

        /// <summary>
        /// Every Control under mainGrid with a non-null Tag, in depth-first visual-tree order. It
        /// is filled once in the constructor, so controls added later are not included.
        /// </summary>
        private List<Control> tagControls;

        /// <summary>
        /// Win32 entry points from user32 for posting window messages, finding a window by class or
        /// title, and registering a named message.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32", EntryPoint = "RegisterWindowMessage", 
        CharSet = CharSet.Auto, SetLastError = true)]
        static extern int RegisterWindowMessage(string lpString);

        private const Int32 WM_SYSCOMMAND = 0x0112;
        private const UInt32 SC_CLOSE = 0xF060;

        public LoginNew()
        {

            InitializeComponent();
            Company.Focus();

            AppInit.Init(loginCanvas);  


            var viewModel = new LoginViewModel(this);
            // The password box itself is handed to the view model because PasswordBox.Password is
            // not a bindable dependency property.
            viewModel.passwordBox = Password;
            DataContext = viewModel;

            // The storyboard may be null when the Shake2 resource is not a Storyboard.
            viewModel.sb = GetShakeSb();
             
            // Runs after InitializeComponent so that mainGrid and its children exist to be
            // collected.
            tagControls = this.GetChildObjectsByTag<Control>(mainGrid, typeof(Control));


            ShowInputPanel();

        }



        private void Login_OnKeyDown(object sender, KeyEventArgs e)
        {
            var viewModel = DataContext as LoginViewModel;
            if (e.Key == Key.Return)
            {
                // Enter is ignored while the view model's Enabled is false.
                if (!viewModel.Enabled)
                    return;
                viewModel.LoginCommand.Execute(null);
            }
            else if (e.Key == Key.Escape)
            {
                viewModel.CloseCommand.Execute(null);
            }

            // Tab from UserName jumps straight to Password, and marking the event handled skips
            // the default tab order.
            if (e.Key == Key.Tab && UserName.IsFocused)
            {
                Password.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reads the focused control's Tag as a number and focuses the control whose Tag is one
        /// higher for Down or one lower for Up. For example, with focus on Tag "2", Down focuses
        /// the control tagged 3. If no control matches, focus stays put. The focused element must
        /// be a Control with a numeric Tag for the conversion to succeed.
        /// </summary>
        private void MyKeyChange(Key keyType)
        {
            var temp = Keyboard.FocusedElement;
            var index = 1;



            if (temp != null)
            {
                index = Convert.ToInt16((temp as Control).Tag.ToString());
                // The loop does not stop at a match, so when several controls share a Tag each is
                // focused in turn and the last one keeps focus.
                foreach (var item in tagControls)
                {
                    if (keyType == Key.Down)
                    {
                        if (index + 1 == Convert.ToInt16(item.Tag)) item.Focus();
                    }
                    else
                    {
                        if (index - 1 == Convert.ToInt16(item.Tag)) item.Focus();
                    }
                }
            }
        }

        private void TextBox_OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                MyKeyChange(e.Key);
            }
        }

        /// <summary>
        /// Walks the visual tree recursively and adds each element of type T that has a non-null
        /// Tag, with a parent listed before its descendants.
        /// </summary>
        public List<T> GetChildObjectsByTag<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T && ((T)child).Tag != null)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjectsByTag<T>(child, typename));
            }
            return childList;
        }

        private void TxtError_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Focus landing on the error text is passed on to the password box.
            Password.Focus();
        }

        private void TextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var txt = (Control)sender;



            var length = 0;
            if (sender is TextBox)
            {
                var textBox = (TextBox)sender;

                length = textBox.Text.Length;
            }
            if (sender is PasswordBox)
            {
                var passwordBox = (PasswordBox)sender;
                length = passwordBox.Password.Length;
            }

            // The placeholder is hidden on focus only when the input already has content. The
            // label is found by name, so a box named UserName uses lblUserName.
            if (length > 0)
                ((Control)mainGrid.FindName("lbl" + txt.Name)).Visibility = Visibility.Hidden;
        }

        private void TextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {

            // On leaving an empty input, its placeholder label is shown again.
            if (sender is TextBox)
            {
                if (String.IsNullOrEmpty(((TextBox)sender).Text))
                {
                    ((Control)mainGrid.FindName("lbl" + ((TextBox)sender).Name)).Visibility =
                        Visibility.Visible;
                }

            }

            if (sender is PasswordBox)
            {
                if (String.IsNullOrEmpty(((PasswordBox)sender).Password))
                {
                    ((Control)mainGrid.FindName("lbl" + ((PasswordBox)sender).Name)).Visibility =
                        Visibility.Visible;
                }

            }

        }

        private void UserName_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every IsEnabled change, whether the box is enabled or disabled.
            UserName.Background = Brushes.Transparent;
        }

        private void Company_OnLoaded(object sender, RoutedEventArgs e)
        {
            var txt = (TextBox)sender;
            // When Company already holds text at load time, focus moves on to UserName.
            if (txt.Text.Length > 0)
            {
                UserName.Focus();
            }
        }

        private void txt_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = (TextBox)sender;
            var txtCon = (Control)sender;

            // Keeps the placeholder in step with the content on every edit, independent of focus.
            if (txt.Text.Length > 0)
            {
                ((Control)mainGrid.FindName("lbl" + txtCon.Name)).Visibility = Visibility.Hidden;
            }
            else
            {
                ((Control)mainGrid.FindName("lbl" + txtCon.Name)).Visibility = Visibility.Visible;
            }
        }

        private void Password_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var txt = (PasswordBox)sender;
            var txtCon = (Control)sender;

            // Same placeholder rule as for text boxes, driven by the password length.
            if (txt.Password.Length > 0)
            {
                ((Control)mainGrid.FindName("lbl" + txtCon.Name)).Visibility = Visibility.Hidden;
            }
            else
            {
                ((Control)mainGrid.FindName("lbl" + txtCon.Name)).Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Returns 0; the catch branch returns 255. It is called from the constructor and on a
        /// touch on Company.
        /// </summary>
        public static int ShowInputPanel()
        {
            try
            {
                return 0;
            }
            catch (Exception ex)
            {
                return 255;
            }
        }

        public Storyboard GetShakeSb()
        {
            // Resolves the Shake2 resource and returns it as a Storyboard, or null when the cast
            // fails.
            var shakeSb = FindResource("Shake2");
            if (shakeSb != null)
            {
                try
                {
                    return (Storyboard)shakeSb;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }


        private void Company_TouchDown(object sender, TouchEventArgs e)
        {
            // The return value of ShowInputPanel is discarded here.
            ShowInputPanel();
        }
    }

}
