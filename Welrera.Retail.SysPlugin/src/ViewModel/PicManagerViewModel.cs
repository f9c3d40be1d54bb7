/*
 * Manages the pictures shown on a customer-facing screen: one WeChat image, one Alipay image and a
 * set of advertisement images, each kept in a per-company folder under the assembly's directory.
 * The constructor creates those folders, reads two on/off settings through SysBiz and loads the
 * advertisement list, in that order, because the list is read from the folder. Upload commands
 * open a file picker and place the chosen file in the matching folder. They then refresh the bound
 * image and tell the customer screen's view model to reload. The previous and next commands step a
 * 1-based index through the advertisements, which are sorted newest first.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.SysPlugin.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Net;
using System.IO;
using System.Reflection;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    public class PicManagerViewModel : ViewModelBase
    {
        private string filePath;
        private string imageName;
        private string servicePath;
        /// <summary>
        /// These controls are not assigned in this class; UploadCommand uses imageWechat, imageAli
        /// and hidenText, so they must be set before the upload commands run.
        /// </summary>
        public Image imageAli;
        public Image imageWechat;
        public Image imageOnMouse;
        public TextBox hidenText;
        public string companyId;

        /// <summary>
        /// Root of the image folders, whose layout is
        /// savePath\CusScrenImage\{Wechat|Ali|Adv}\{companyId}\.
        /// </summary>
        public string savePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public string defaultPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Icon\default.png";
        public string defaultAdvPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Icon\advdefault.png";

        private bool needScrenWechat;
        private bool needScrenAli;

        private ObservableCollection<ImageInfo> advPicInfos;

        private Visibility visiThisPic;
        private Visibility hasAdvs;

        private BitmapImage thisPicSource;
        private BitmapImage advPic;
        private int advIndex;
        private int advCount;

        /// <summary>
        /// The config flags are set through their properties, so each read value is also written
        /// back by UpdateSysConfig.
        /// </summary>
        public PicManagerViewModel()
        {
            VisiThisPic = Visibility.Collapsed;
            this.companyId = CurrentAuthHelper.CurrentUser.CompanyID;
            InitImageFile();
            var model = new SysBiz();
            var isScrenAli = model.GetConfigEntity("NeedScrenAli");
            NeedScrenAli = isScrenAli.ConfigValue == "1";
            var isScrenWechat = model.GetConfigEntity("NeedScrenWechat");
            NeedScrenWechat = isScrenWechat.ConfigValue == "1";
            InitAdvPics();
            RegisterMVVMCommand();
        }

        #region 页面命令属性
        public RelayCommand<object> UploadWechatCommand { get; set; }
        public RelayCommand<object> UploadAliCommand { get; set; }
        public RelayCommand<object> UploadAdvCommand { get; set; }
        public RelayCommand<object> ViewLastAdvCommand { get; set; }
        public RelayCommand<object> ViewNextAdvCommand { get; set; }
        #endregion
        #region 页面绑定
        /// <summary>
        /// Each assignment saves the flag right away as "1" or "0", including the initial load in
        /// the constructor.
        /// </summary>
        public bool NeedScrenWechat
        {
            get { return needScrenWechat; }
            set { needScrenWechat = value; RaisePropertyChanged("NeedScrenWechat"); UpdateSysConfig("NeedScrenWechat", needScrenWechat); }
        }

        public bool NeedScrenAli
        {
            get { return needScrenAli; }
            set { needScrenAli = value; RaisePropertyChanged("NeedScrenAli"); UpdateSysConfig("NeedScrenAli", needScrenAli); }
        }

        public ObservableCollection<ImageInfo> AdvPicInfos
        {
            get { return advPicInfos; }
            set { advPicInfos = value; RaisePropertyChanged("AdvPicInfos"); }
        }

        public Visibility VisiThisPic
        {
            get { return visiThisPic; }
            set { visiThisPic = value; RaisePropertyChanged("VisiThisPic"); }
        }

        public Visibility HasAdvs
        {
            get { return hasAdvs; }
            set { hasAdvs = value; RaisePropertyChanged("HasAdvs"); }
        }

        public BitmapImage ThisPicSource
        {
            get { return thisPicSource; }
            set { thisPicSource = value; RaisePropertyChanged("ThisPicSource"); }
        }

        public BitmapImage AdvPic
        {
            get { return advPic; }
            set { advPic = value; RaisePropertyChanged("AdvPic"); }
        }

        /// <summary>
        /// 1-based position of the shown advertisement; 0 means none is selected.
        /// </summary>
        public int AdvIndex
        {
            get { return advIndex; }
            set { advIndex = value; RaisePropertyChanged("AdvIndex"); }
        }

        public int AdvCount
        {
            get { return advCount; }
            // HasAdvs becomes Visible only when the count is zero or less, so it is the element
            // shown when there are no advertisements.
            set { if (value > 0) { HasAdvs = Visibility.Collapsed; } else { HasAdvs = Visibility.Visible; } advCount = value; RaisePropertyChanged("AdvCount"); }
        }
       #endregion

        #region 方法
        /// <summary>
        /// 刷新客显界面 更换 广告图片 主题图片
        /// </summary>
        private void RefreshCusScren()
        {
            // When the static viewModel is null, no customer screen is open and nothing needs
            // reloading.
            var cusScrenWin = CustomerScren.viewModel;
            if (cusScrenWin == null) return;
            cusScrenWin.SetPicVisi();
            cusScrenWin.InitScrenImages();
            cusScrenWin.InitAdvPics();
        }

        /// <summary>
        /// 文件初始化
        /// </summary>
        private void InitImageFile()
        {
            //广告图标文件夹
            var advPath = savePath + @"\CusScrenImage\Adv\" + companyId + @"\";
            // The folders must exist before InitAdvPics, because Directory.GetFileSystemEntries
            // throws on a missing directory.
            if (!Directory.Exists(advPath))
            {
                Directory.CreateDirectory(advPath);
            }
            //微信图片文件
            var wechatPath = savePath + @"\CusScrenImage\Wechat\" + companyId + @"\";
            if (!Directory.Exists(wechatPath))
            {
                Directory.CreateDirectory(wechatPath);
            }
            //支付宝图片文件
            var aliPath = savePath + @"\CusScrenImage\Ali\" + companyId + @"\";
            if (!Directory.Exists(aliPath))
            {
                Directory.CreateDirectory(aliPath);
            }
        }

        /// <summary>
        /// 根据图片路径返回图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private BitmapImage GetBiImage(string path)
        {
            BitmapImage wechatDefault = new BitmapImage();
            wechatDefault.BeginInit();
            // OnLoad reads the whole image into memory during EndInit, so the file is not held
            // open and can later be deleted or replaced.
            wechatDefault.CacheOption = BitmapCacheOption.OnLoad;
            wechatDefault.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            wechatDefault.EndInit();
            return wechatDefault;
        }

        /// <summary>
        /// 删除图片：广告删除单个文件，其他删除文件夹中所有文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type"></param>
        private void DeleteImg(string path, string type)
        {
            // For "Adv", path is a single file. Any other type treats path as a folder and removes
            // every file in it, leaving subfolders alone.
            if (type == "Adv")
            {
                File.Delete(path);
            }
            else
            {
                foreach (string d in Directory.GetFileSystemEntries(path))
                {
                    if (File.Exists(d))
                        File.Delete(d);
                }
            }
        }

        /// <summary>
        /// This nested delegate is what Action means inside the class; it is used to queue the
        /// image refresh through the control's Dispatcher.
        /// </summary>
        delegate void Action();

        private void ChangeAliImg()
        {
            // Reads the shared servicePath field when the queued call runs, so it shows the file
            // most recently stored by UploadCommand.
            imageAli.Source = GetBiImage(this.servicePath);
        }

        private void ChangeWechatImg()
        {
            imageWechat.Source = GetBiImage(this.servicePath);
        }

        private void UploadCommand(string type)
        {
            var openDia = new OpenFileDialog();
            openDia.Filter = "图片|*.jpg;*.png;*.gif;*.bmp;*.jpeg";
            var resultDia = openDia.ShowDialog();
            if (resultDia == true)
            {
                this.filePath = openDia.FileName;
                // The file name is the part after the last backslash, for example C:\pics\qr.png
                // gives qr.png.
                var names = this.filePath.Split('\\');
                this.imageName = names[names.Length - 1];
                var serverPath = this.savePath + @"\CusScrenImage\" + type + @"\" + this.companyId + @"\";
                if (type != "Adv")
                {
                    // WeChat and Alipay hold only one picture each, so the folder is emptied
                    // before the new file goes in.
                    DeleteImg(serverPath, "");
                }
                else 
                {
                    // With fewer than three advertisements, the new one is simply added. With
                    // three or more, the one currently shown (AdvIndex - 1) is deleted. For
                    // example, three ads at AdvIndex 2 removes AdvPicInfos[1].
                    if (this.AdvPicInfos == null || this.AdvPicInfos.Count < 3)
                    {
                    }
                    else
                        DeleteImg(AdvPicInfos[AdvIndex - 1].MyPath, "Adv");
                }
                this.servicePath = serverPath + this.imageName;
                WebClient wc = new WebClient();
                // Writes the picked file to the local target path; a file with the same name
                // already there is replaced by this write.
                wc.UploadFile(this.servicePath, this.filePath);
                if (type == "Wechat")
                {
                    Action a = new Action(this.ChangeWechatImg);
                    this.imageWechat.Dispatcher.BeginInvoke(a);
                }
                else if (type == "Ali")
                {
                    Action a = new Action(this.ChangeAliImg);
                    this.imageAli.Dispatcher.BeginInvoke(a);
                }
                else
                {
                    // Reloading the list resets AdvIndex to 1, so the newest file, normally the
                    // one just added, is shown.
                    this.InitAdvPics();
                }
                RefreshCusScren();
                // Moves keyboard focus to the hidden text box once the dialog has closed.
                this.hidenText.Focus();
            }
        }

        /// <summary>
        /// "next" moves forward and stops at AdvCount; any other value moves back and stops at 1.
        /// For example, with AdvCount 3 and AdvIndex 3, "next" does nothing.
        /// </summary>
        private void ChangeAdvPic(string type)
        {
            if (this.AdvCount == 0) return;
            if (type == "next")
            {
                if (this.AdvIndex == this.AdvCount) return;
                this.AdvIndex += 1;
                // AdvIndex is 1-based, so the list slot is AdvIndex - 1.
                AdvPic = AdvPicInfos[AdvIndex - 1].ImgSource;
            }
            else
            {
                if (this.AdvIndex == 1) return;
                this.AdvIndex -= 1;
                AdvPic = AdvPicInfos[AdvIndex - 1].ImgSource;
            }
        }

        #endregion
        #region 注册命令

        private void RegisterMVVMCommand()
        {
            this.UploadWechatCommand = new RelayCommand<object>(args =>
            {
                this.UploadCommand("Wechat");
            });
            this.UploadAliCommand = new RelayCommand<object>(args =>
            {
                this.UploadCommand("Ali");
            });
            this.UploadAdvCommand = new RelayCommand<object>(args =>
            {
                this.UploadCommand("Adv");
            });
            this.ViewLastAdvCommand = new RelayCommand<object>(args =>
            {//查看上一张广告
                this.ChangeAdvPic("last");
            });
            this.ViewNextAdvCommand = new RelayCommand<object>(args =>
            {//查看下一张广告
                this.ChangeAdvPic("next");
            });
        }
        #endregion

        /// <summary>
        /// "on" shows the given picture in the hover preview. Any other type only hides the preview
        /// and leaves ThisPicSource as it was.
        /// </summary>
        public void InitOnMousePic(string type, BitmapImage sourece = null)
        {
            if (type == "on")
            {
                ThisPicSource = sourece;
                VisiThisPic = Visibility.Visible;
            }
            else
                VisiThisPic = Visibility.Collapsed;
        }


        /// <summary>
        /// 图片加载到列表中
        /// </summary>
        public void InitAdvPics()
        {
            // Resetting the index and count first means the view shows an empty state while the
            // folder is re-read.
            AdvIndex = 0;
            AdvCount = 0;
            string path = savePath + @"\CusScrenImage\Adv\" + companyId + @"\";
            AdvPicInfos = new ObservableCollection<ImageInfo>();
            foreach (string d in Directory.GetFileSystemEntries(path))
            {
                if (File.Exists(d))
                {
                    ImageInfo imageInfo = new ImageInfo();
                    imageInfo.ImgSource = GetBiImage(d);
                    // Directory.GetCreationTime also works on a file path and gives the time used
                    // for sorting.
                    imageInfo.CreateTime = Directory.GetCreationTime(d);
                    imageInfo.MyPath = d;
                    AdvPicInfos.Add(imageInfo);
                }
            }
            // Replaces the collection with a newest-first copy, so index 0 is the most recently
            // created file.
            AdvPicInfos = new ObservableCollection<ImageInfo>(AdvPicInfos.OrderByDescending(p => p.CreateTime));
            AdvCount = AdvPicInfos.Count;
            if (AdvCount > 0)
            {
                AdvPic = AdvPicInfos[0].ImgSource;

                AdvIndex = 1;
            }
            else
            {
                // With no advertisement files, a bundled default picture is shown instead and
                // AdvIndex stays 0.
                AdvPic = GetBiImage(defaultAdvPath);
            }

        }
        /// <summary>
        /// 修改系统配置
        /// </summary>
        /// <param name="sysName"></param>
        /// <param name="isNeed"></param>
        public void UpdateSysConfig(string sysName, bool isNeed)
        {
            var model = new SysBiz();
            // Settings are stored as the strings "1" and "0", which the constructor compares
            // against "1" when reading.
            var value = isNeed ? "1" : "0";

            model.UpdateConfigEntity(sysName, value);
        }
    }
    /// <summary>
    /// One advertisement entry: its loaded image, the file path used when it is deleted, and the
    /// creation time used for ordering.
    /// </summary>
    public class ImageInfo
    {
        public BitmapImage ImgSource { get; set; }
        public string MyPath { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
