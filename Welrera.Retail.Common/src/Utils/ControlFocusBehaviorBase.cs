/*
 * Provides an attached IsFocused property that gives keyboard focus to a control of type T when
 * the value is set to true. Subclasses fix T to a concrete control type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Welrera.Retail.Common.Utils
{
    public class ControlFocusBehaviorBase<T> : Behavior<FrameworkElement> where T : Control
    {
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(Boolean), typeof(ControlFocusBehaviorBase<T>), new PropertyMetadata(IsFocusedPropertyChanged));

        private static void IsFocusedPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            T ctl = dependencyObject as T;
            if (ctl == null)
                return;

            // Only a change to true focuses. Setting true again while the value is already true
            // raises no change, so set it to false first if focus must be taken again.
            if (e.NewValue is bool && (bool)e.NewValue) ctl.Focus();
        }

        public static bool GetIsFocused(T p)
        {
            return p.GetValue(IsFocusedProperty) is bool ? (bool)p.GetValue(IsFocusedProperty) : false;
        }

        public static void SetIsFocused(T p, bool value)
        {
            p.SetValue(IsFocusedProperty, value);
        }
    }
}
