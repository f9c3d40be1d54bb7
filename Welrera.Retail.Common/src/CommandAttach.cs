/*
 * Provides an attached bool property for TextBoxes that adds a shared command binding to the box.
 * Running OpenKeyboardCommand on such a box starts the on-screen keyboard and then focuses the
 * box. The keyboard starts only when the "TouchMode" system config for the current user's company
 * equals "1". Lookup failures are logged and focus still happens. SoftKeyboardInputCommand does
 * the same for a TextBox passed as its parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Business;
using GalaSoft.MvvmLight.Command;

namespace Welrera.Retail.Common {
    public static class CommandAttach {
        public static readonly DependencyProperty AttachKeyboardProperty =
            DependencyProperty.RegisterAttached ("AttachKeyboard", typeof (bool), typeof (CommandAttach),
                new FrameworkPropertyMetadata (false, IsAttachKeyboardChanged));
        public static RoutedUICommand OpenKeyboardCommand { get; private set; }
        public static RelayCommand<object> SoftKeyboardInputCommand { get; private set; }
        /// <summary>
        /// One binding instance, created in the static constructor, is shared by every TextBox that
        /// gets the attached property.
        /// </summary>
        private static readonly CommandBinding OpenKeyboardCommandBinding = null;
        [AttachedPropertyBrowsableForType (typeof (TextBox))]
        public static bool GetAttachKeyboard (DependencyObject d) {
            return (bool)d.GetValue (AttachKeyboardProperty);
        }
        public static void SetAttachKeyboard (DependencyObject obj, bool value) {
            obj.SetValue (AttachKeyboardProperty, value);
        }
        private static void IsAttachKeyboardChanged (DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // Targets that are not TextBoxes are ignored, so the property has no effect on them.
            var textBox = d as TextBox;
            if (e.OldValue != e.NewValue && textBox != null) {
                textBox.CommandBindings.Add (OpenKeyboardCommandBinding);
            }
        }
        static CommandAttach () {
            OpenKeyboardCommand = new RoutedUICommand ();
            OpenKeyboardCommandBinding = new CommandBinding (OpenKeyboardCommand);
            OpenKeyboardCommandBinding.Executed += OpenKeybordClick;
            SoftKeyboardInputCommand = new RelayCommand<object> (
                args => {
                    try {
                        // The config lookup runs on every invocation. If
                        // CurrentAuthHelper.CurrentUser is null, or the config value is null, the
                        // exception is caught and logged below instead of stopping the focus step.
                        var info = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                        if (info != null && info.ConfigValue.Equals("1")) {
                            SoftKeyboard.Instance.Start();
                        }
                    } catch (Exception ex) {
                        Loger.WriteErrorLog("调用软件盘失败", ex);
                    }

                    var textBox = args as TextBox;
                    if (textBox != null) {
                        textBox.Focus();
                    }

                }
            );
        }
        private static void OpenKeybordClick (object sender, ExecutedRoutedEventArgs e) {
            // e.Source is the element the command was raised on. Anything that is not a
            // FrameworkElement returns early, and then neither the keyboard nor focus is touched.
            var text = e.Source as FrameworkElement;
            if (text == null)
                return;

            try {
                var info = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                if (info != null && info.ConfigValue.Equals("1")) {
                    SoftKeyboard.Instance.Start();
                }
            } catch (Exception ex) {
                Loger.WriteErrorLog("调用软件盘失败", ex);
            }
            text.Focus();
        }

    }
}
