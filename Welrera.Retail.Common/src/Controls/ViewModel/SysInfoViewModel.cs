/*
 * Shows a framework element as a modal popup on a canvas and removes it again. Show adds a
 * translucent blurred rectangle over the canvas and centres the element above it. The confirm,
 * escape and Close paths each remove both, drop the entry from PopWindowHelperNew, and report the
 * outcome through two callbacks with opposite flags. Escape first asks the view model of the
 * hosted control whether it is busy and stays open if so. A static z-index counter stacks each new
 * popup above earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    public class SysInfoViewModel : ViewModelBase
    {
        public delegate void CloseDelegate();
        public Canvas MainCanvas { get; set; }


        public RelayCommand<object> ConfirmCommand { get; private set; }
        public RelayCommand<object> EscCommand { get; set; }


        /// <summary>
        /// Only its Name is read, to let Esc act as confirm for a work-shift popup.
        /// </summary>
        private Type workShiftType;

        private Visibility cancelVisibility;
        private bool useAnimation;

        public bool UseAnimation
        {
            get { return useAnimation; }
            set
            {
                useAnimation = value;
                RaisePropertyChanged("UseAnimation");
            }
        }
        public Visibility CancelVisibility
        {
            get { return cancelVisibility; }
            set
            {
                cancelVisibility = value;
                RaisePropertyChanged("CancelVisibility");
                // VisableColumnCount is derived from CancelVisibility, so its change is raised
                // here too.
                RaisePropertyChanged("VisableColumnCount");
            }
        }

        private Visibility closeVisibility;
        public Visibility CloseVisibility
        {
            get { return closeVisibility; }
            set
            {
                closeVisibility = value;
                RaisePropertyChanged("CloseVisibility");
            }
        }

        private Visibility icoVisibility;
        public Visibility IcoVisibility
        {
            get { return icoVisibility; }
            set
            {
                icoVisibility = value;
                RaisePropertyChanged("IcoVisibility");
            }
        }

        private Visibility cancelVisibilityOk;
        public Visibility CancelVisibilityOk
        {
            get { return cancelVisibilityOk; }
            set
            {
                cancelVisibilityOk = value;
                RaisePropertyChanged("CancelVisibilityOk");
            }
        }


        /// <summary>
        /// 可见数
        /// </summary>
        public int VisableColumnCount
        {
            get
            {
                // Collapsed gives 2; Visible or Hidden gives 1.
                if (CancelVisibility == Visibility.Collapsed)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// 图片路径
        /// </summary>
        private string icoPath;
        public string IcoPath
        {
            get { return icoPath; }
            set
            {
                icoPath = value;
                RaisePropertyChanged("IcoPath");
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public SysInfoViewModel()
        {
        }


        /// <summary>
        /// Nothing is displayed until Show is called; with the parameterless constructor
        /// MainCanvas, element and the commands stay unset.
        /// </summary>
        public SysInfoViewModel(Canvas canvas, FrameworkElement element, Action<bool> callback, Type type = null, Action<bool> cancelCallBack = null)
        {
            this.workShiftType = type;
            this.MainCanvas = canvas;
            this.element = element;
            this.callback = callback;
            this.cancelCallBack = cancelCallBack;
            RegisterMVVMCommand();
        }
        public FrameworkElement element;
        Action<bool> callback;
        Action<bool> cancelCallBack;

        /// <summary>
        /// 注册命令
        /// </summary>
        private void RegisterMVVMCommand()
        {
            ConfirmCommand = new RelayCommand<object>(new Action<object>(arg =>
            {
                // The overlay and element leave the canvas before the callbacks run, so the
                // callbacks see the popup already gone.
                MainCanvas.Children.Remove(rect);
                MainCanvas.Children.Remove(element);
                PopWindowHelperNew.RemoveItem();
                if (element is CustomerSysInfo)
                {
                    CustomerSysInfo csysinfo = element as CustomerSysInfo;
                    // Clearing the layout view detaches the control hosted inside the
                    // CustomerSysInfo.
                    csysinfo.layoutView.Children.Clear();
                }
                // Confirm reports true to callback and false to cancelCallBack; the cancel paths
                // report the reverse.
                if (callback != null) callback(true);
                if (cancelCallBack != null) cancelCallBack(false);
            }));
            EscCommand = new RelayCommand<object>(new Action<object>(arg =>
            {
                try
                {
                    SoftKeyboard.Instance.Close();
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("关闭键盘出错。", ex);
                }
                // When the command runs with a null parameter and the type's name is exactly
                // "WorkShiftsViewModel", escape runs ConfirmCommand instead, which reports success
                // and skips the busy check below.
                if (arg == null && workShiftType != null && workShiftType.Name == "WorkShiftsViewModel")
                {
                    ConfirmCommand.Execute(null);
                }
                else
                {
                    if (element is CustomerSysInfo)
                    {
                        CustomerSysInfo csysinfo = element as CustomerSysInfo;
                        // Expects layoutView to hold a UserControl as its first child; an empty
                        // layout or a different child type makes this path throw.
                        var subViewContainer = csysinfo.layoutView.Children[0];
                        var viewContainer = subViewContainer as UserControl;
                        var ctrlmodel = viewContainer.DataContext as SelectorBaseViewModel;

                        // A busy hosted view model (Handling true) blocks the escape: its message
                        // is shown, and the popup, overlay and callbacks are left untouched.
                        if (ctrlmodel != null && ctrlmodel.Handling)
                        {
                            TipMessageManager.ShowMessage(ctrlmodel.HandleString);
                            return;
                        }

                        csysinfo.layoutView.Children.Clear();                          
                    }

                    // CustomerSysInfoNew gets the same busy check and clearing as CustomerSysInfo.
                    if (element is CustomerSysInfoNew)
                    {
                        CustomerSysInfoNew csysinfo = element as CustomerSysInfoNew;
                        var subViewContainer = csysinfo.layoutView.Children[0];
                        var viewContainer = subViewContainer as UserControl;
                        var ctrlmodel = viewContainer.DataContext as SelectorBaseViewModel;

                        if (ctrlmodel != null && ctrlmodel.Handling)
                        {
                            TipMessageManager.ShowMessage(ctrlmodel.HandleString);
                            return;
                        }

                        csysinfo.layoutView.Children.Clear();
                    }
                    MainCanvas.Children.Remove(rect);
                    MainCanvas.Children.Remove(element);
                    PopWindowHelperNew.RemoveItem();
                    if (callback != null) callback(false);
                    if (cancelCallBack != null) cancelCallBack(true);
                }
            }));
        }

        /// <summary>
        /// Static, so the counter is shared by every instance and is only ever incremented.
        /// </summary>
        private static int zindex = 999;

        public void Show()
        {
            //生成屏幕镜像
            var border = new Border();
            var vb = new VisualBrush();
            vb.Visual = MainCanvas.Children[0];
            vb.Stretch = Stretch.Uniform;
            ////生成灰色背景
            rect = new Rectangle();
            // Sized from the canvas's laid-out size at the time Show runs.
            rect.Width = MainCanvas.ActualWidth;
            rect.Height = MainCanvas.ActualHeight;
            rect.SetValue(Panel.ZIndexProperty, zindex);
            // An alpha of 60 out of 255 keeps the content beneath visible through the grey.
            var solidColorBrsh = new SolidColorBrush(Color.FromArgb(60, 55, 56, 57));
            rect.Fill = solidColorBrsh;
            rect.Effect = new BlurEffect { Radius = 5, RenderingBias = RenderingBias.Performance };
            MainCanvas.Children.Add(rect);


            // Centring example: a 1024 by 768 canvas and a 400 by 300 element give left 312 and
            // top 234.
            double l = MainCanvas.ActualWidth / 2 - element.Width / 2;

            double t = MainCanvas.ActualHeight / 2 - element.Height / 2;

            // An unset Height is NaN, and NaN > 0 is false, so a NaN or zero height falls back to
            // half the canvas height minus 300, for example 84 on a 768-high canvas.
            if (!(element.Height > 0))
            {
                t = MainCanvas.ActualHeight / 2 - 300;
            }
            //弄错了必须设置Left,Top属性
            element.SetValue(Canvas.LeftProperty, l);
            element.SetValue(Canvas.TopProperty, t);
            // The overlay got the same z value before the increment, and since it was added first,
            // the element draws above it. The next Show gives its overlay the incremented value,
            // which covers this popup; for example, the first popup uses 999 for both and the
            // second uses 1000.
            element.SetValue(Panel.ZIndexProperty, zindex++);
            MainCanvas.Children.Add(element);
        }

        Rectangle rect;

        /// <summary>
        /// Closes as a cancel, without the busy check or the clearing of hosted content that
        /// EscCommand does.
        /// </summary>
        internal void Close()
        {
            MainCanvas.Children.Remove(rect);
            MainCanvas.Children.Remove(element);
            PopWindowHelperNew.RemoveItem();
            if (callback != null) callback(false);
            if (cancelCallBack != null) cancelCallBack(true);
        }
    }
    
}
