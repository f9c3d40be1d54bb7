/*
 * Shows a Wechat image and an Ali image and passes hover and function-key input on to a
 * PicManagerViewModel. The constructor builds the view model and gives it the named image and text
 * controls after InitializeComponent, so it can update them later. It then sets the view model as
 * the data context. On load, each image comes from its company folder under savePath, or from
 * defaultPath when that folder has no file. Mouse enter and leave forward "on" or "leave" to the
 * view model, and F1–F7 toggle its flags or run its commands.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Welrera.Retail.Common;
using Welrera.Retail.SysPlugin.ViewModel;

namespace Welrera.Retail.SysPlugin.View
{
    public partial class PicManagerNew : UserControl
    {
        private PicManagerViewModel viewModel;

        public PicManagerNew()
        {
            viewModel = new PicManagerViewModel();
            this.InitializeComponent();
            // These assignments need the controls that InitializeComponent creates, which is why
            // they follow that call.
            viewModel.imageAli = this.imgAli;//用于广告切换时倒计时使用
            viewModel.imageWechat = this.imgWx;//用于广告切换时倒计时使用
            viewModel.hidenText = this.hidenText;
            this.DataContext = viewModel;
            // Gives focus to the hidden text element at construction, so key presses have a
            // focused target inside this control from the start.
            hidenText.Focus();
        }

        private void PicManager_OnLoaded(object sender, RoutedEventArgs e)
        {
            PicManagerViewModel vm = this.DataContext as PicManagerViewModel;
            // Does nothing if the data context has been replaced by something other than a
            // PicManagerViewModel.
            if (vm == null) return;
            InitWxAndAliImg(vm);
        }
        /// <summary>
        /// 专用加载图片方法
        /// </summary>
        /// <param name="path">图片文件路径</param>
        /// <returns></returns>
        private BitmapImage GetBiImage(string path)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // With OnLoad, the file is fully decoded at EndInit and not kept open afterwards, so
            // it can be overwritten while shown.
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            bitmapImage.EndInit();
            return bitmapImage;
        }

        private void InitWxAndAliImg(PicManagerViewModel vm)
        {
            // Example: savePath D:\pos and companyId 7 give D:\pos\CusScrenImage\Wechat\7\; if
            // that folder is missing, GetFileSystemEntries throws out of the Loaded handler.
            string wxPath = vm.savePath + "\\CusScrenImage\\Wechat\\" + vm.companyId + "\\";
            bool IsWxFile = false;//是否有图片文件标志
            bool IsAliFile = false;//是否有图片文件标志
            //1.获取图片文件
            foreach (var file in Directory.GetFileSystemEntries(wxPath))
            {
                // File.Exists is false for subdirectories, so only plain files are taken; the
                // first one in enumeration order wins, and that order is not guaranteed to be by
                // date.
                if( File.Exists(file) )
                {
                    //没有配置取最新上传图片,有图片文件，则获取
                    imgWx.Source = GetBiImage(file);
                    IsWxFile = true;
                    break;
                }
            }

            string aliPath = vm.savePath + "\\CusScrenImage\\Ali\\" + vm.companyId + "\\";
            foreach (var file in Directory.GetFileSystemEntries(aliPath))
            {
                if (File.Exists(file))
                {
                    imgAli.Source = GetBiImage(file);
                    IsAliFile = true;
                    break;
                }
            }

            //2.默认配置图片
            if (!IsAliFile)
            {
                imgAli.Source = GetBiImage(vm.defaultPath);
            }
            if (!IsWxFile)
            {
                imgWx.Source = GetBiImage(vm.defaultPath);
            }
        }

        /// <summary>
        /// 鼠标经过事件：进入显示大图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            PicManagerViewModel vm = this.DataContext as PicManagerViewModel;
            if (vm == null) return;
            Image img = sender as Image;
            if (img == null) return;
            // A source that is not a BitmapImage becomes null before it reaches InitOnMousePic.
            BitmapImage bigImg = img.Source as BitmapImage;
            vm.InitOnMousePic("on", bigImg);
        }
        /// <summary>
        /// 鼠标经过事件：离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            PicManagerViewModel vm = this.DataContext as PicManagerViewModel;
            if (vm == null) return;
            vm.InitOnMousePic("leave");
        }

        /// <summary>
        /// F1开启关闭屏显
        /// </summary>
        private void PicManager_OnKeyUp(object sender, KeyEventArgs e)
        {
            PicManagerViewModel vm = this.DataContext as PicManagerViewModel;
            if (vm == null) return;
            if (e.Key == Key.F1)
            {
                // F1 and F2 toggle NeedScrenWechat and NeedScrenAli; a second press of the same
                // key undoes the first.
                if (vm.NeedScrenWechat)
                {
                    vm.NeedScrenWechat = false;
                }
                else
                    vm.NeedScrenWechat = true;
            }
            else if (e.Key == Key.F2)
            {
                if (vm.NeedScrenAli)
                {
                    vm.NeedScrenAli = false;
                }
                else
                    vm.NeedScrenAli = true;
            }
            else if (e.Key == Key.F3)//上一个广告图片
            {
                // The command keys call Execute with null and skip any CanExecute check.
                vm.ViewLastAdvCommand.Execute(null);
            }
            else if (e.Key == Key.F4)//下一个广告图片
            {
                vm.ViewNextAdvCommand.Execute(null);
            }
            else if (e.Key == Key.F5)
            {
                vm.UploadWechatCommand.Execute(null);
            }
            else if (e.Key == Key.F6)
            {
                vm.UploadAliCommand.Execute(null);
            }
            else if (e.Key == Key.F7)
            {
                vm.UploadAdvCommand.Execute(null);
            }
        }

    }
}
