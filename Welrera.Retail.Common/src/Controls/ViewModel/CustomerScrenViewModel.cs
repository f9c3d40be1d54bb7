/*
 * Holds what the customer-facing screen shows: cart rows, the amount due, the member name, payment
 * QR images and a rotating advert. Rows are added through setListInfo, and showPtype exposes at
 * most the last ten of them through ShowPTypeList. The amount arrives by messenger. Image files
 * are read from per-company folders under the application directory, and image, imageAli and
 * imageWechat must be assigned before InitAdvPics or InitScrenImages run, because both write to
 * their Source directly.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.CommonEnums;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    /// <summary>
    /// 客显屏：购物车、应付金额、会员、收款码和广告图片
    /// </summary>
    public class CustomerScrenViewModel : ViewModelBase
    {
        /// <summary>
        /// 客显一屏最多显示的商品行数
        /// </summary>
        private const int MaxShowCount = 10;

        /// <summary>
        /// 图片目录：设置插件保存在它的 dll 旁，Plugins\SysPlugin\CusScrenImage\{Adv|Ali|Wechat}\公司ID\
        /// </summary>
        private static readonly string imageRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "SysPlugin", "CusScrenImage");

        /// <summary>
        /// Public so the owner can supply the control; the advert timer keeps writing into it after
        /// InitAdvPics.
        /// </summary>
        public Image image;
        public Image imageAli;
        public Image imageWechat;
        public double imgWidth = 600;
        public double imgHeight = 400;

        /// <summary>
        /// Advert file paths in sorted order; an empty array (missing folder) leaves the advert
        /// blank and the timer idle.
        /// </summary>
        private string[] advPics = new string[0];
        private int advIndex;
        /// <summary>
        /// Created on the first InitAdvPics only; later calls reload the list and restart from the
        /// first picture without adding a second timer.
        /// </summary>
        private DispatcherTimer advTimer;

        private decimal allCount;
        private string settleContent = "0";
        private string memberName = string.Empty;
        private string cusCollectOrRefundTip = "应付总额";
        private Visibility visiHintStr = Visibility.Collapsed;
        private Visibility visiAli = Visibility.Collapsed;
        private Visibility visiWechat = Visibility.Collapsed;
        private ObservableCollection<ScrenPtypeShowEntity> showPTypeList = new ObservableCollection<ScrenPtypeShowEntity>();

        public CustomerScrenViewModel()
        {
            PTypeModelList = new ObservableCollection<ScrenPtypeShowEntity>();
            // 消息格式为 "金额|类型"
            Messenger.Default.Register<string>(this, MessengerEnum.CusScreen, arg => SettleContent = arg.Split('|')[0]);
            Messenger.Default.Register<string>(this, MessengerEnum.ShowMoneyOnScreen, arg => SettleContent = arg.Split('|')[0]);
        }

        /// <summary>
        /// 购物车的全部商品
        /// </summary>
        public ObservableCollection<ScrenPtypeShowEntity> PTypeModelList { get; private set; }

        /// <summary>
        /// 当前显示的商品（最后 MaxShowCount 行）
        /// </summary>
        public ObservableCollection<ScrenPtypeShowEntity> ShowPTypeList
        {
            get { return showPTypeList; }
            set { showPTypeList = value; RaisePropertyChanged("ShowPTypeList"); }
        }

        /// <summary>
        /// 商品总数
        /// </summary>
        public decimal AllCount
        {
            get { return allCount; }
            set { allCount = value; RaisePropertyChanged("AllCount"); }
        }

        /// <summary>
        /// 应付（应退）总额
        /// </summary>
        public string SettleContent
        {
            get { return settleContent; }
            set { settleContent = value; RaisePropertyChanged("SettleContent"); }
        }

        public string MemberName
        {
            get { return memberName; }
            set { memberName = value; RaisePropertyChanged("MemberName"); }
        }

        /// <summary>
        /// "应付总额"或"应退总额"
        /// </summary>
        public string CusCollectOrRefundTip
        {
            get { return cusCollectOrRefundTip; }
            set { cusCollectOrRefundTip = value; RaisePropertyChanged("CusCollectOrRefundTip"); }
        }

        /// <summary>
        /// 上单结算提示
        /// </summary>
        public Visibility VisiHintStr
        {
            get { return visiHintStr; }
            set { visiHintStr = value; RaisePropertyChanged("VisiHintStr"); }
        }

        public Visibility VisiAli
        {
            get { return visiAli; }
            set { visiAli = value; RaisePropertyChanged("VisiAli"); }
        }

        public Visibility VisiWechat
        {
            get { return visiWechat; }
            set { visiWechat = value; RaisePropertyChanged("VisiWechat"); }
        }

        /// <summary>
        /// 清空购物车
        /// </summary>
        public void InitNewModels()
        {
            // ShowPTypeList is a separate collection and keeps its old rows until showPtype is
            // called again.
            PTypeModelList.Clear();
            VisiHintStr = Visibility.Collapsed;
        }

        public void setListInfo(ScrenPtypeShowEntity entity)
        {
            // Index is 1-based from the current count: the first row gets 1, the fourth gets 4,
            // and after InitNewModels clears the list numbering restarts at 1.
            entity.Index = PTypeModelList.Count + 1;
            PTypeModelList.Add(entity);
        }

        /// <summary>
        /// 显示 count 行中的最后 MaxShowCount 行
        /// </summary>
        public void showPtype(int count)
        {
            // Takes the first count rows and skips all but the last ten of them: with count 13,
            // rows 4 to 13 are shown; with count 5, all five are.
            ShowPTypeList = new ObservableCollection<ScrenPtypeShowEntity>(PTypeModelList.Take(count).Skip(Math.Max(0, count - MaxShowCount)));
        }

        /// <summary>
        /// 显示购物车的最后 MaxShowCount 行
        /// </summary>
        public void showPtype()
        {
            showPtype(PTypeModelList.Count);
        }

        public void SetCusScrenOtherInfo(string CustomerName)
        {
            MemberName = CustomerName;
        }

        /// <summary>
        /// 按系统配置 NeedScrenAli / NeedScrenWechat 显示收款码
        /// </summary>
        public void SetPicVisi()
        {
            VisiAli = IsConfigOn("NeedScrenAli") ? Visibility.Visible : Visibility.Collapsed;
            VisiWechat = IsConfigOn("NeedScrenWechat") ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 加载支付宝、微信收款码图片
        /// </summary>
        public void InitScrenImages()
        {
            SetPicVisi();
            // The first file by sorted path is used; a missing folder gives null, which clears the
            // image.
            imageAli.Source = LoadImage(GetImages("Ali").FirstOrDefault());
            imageWechat.Source = LoadImage(GetImages("Wechat").FirstOrDefault());
        }

        /// <summary>
        /// 加载广告图片，每5秒轮换一张
        /// </summary>
        public void InitAdvPics()
        {
            advPics = GetImages("Adv");
            advIndex = 0;
            image.Source = LoadImage(advPics.FirstOrDefault());
            if (advTimer == null)
            {
                advTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
                advTimer.Tick += (s, e) =>
                {
                    // With zero or one advert there is nothing to rotate, so the tick returns
                    // early.
                    if (advPics.Length < 2)
                        return;
                    // Wraps around: with three pictures the index runs 0, 1, 2, 0.
                    advIndex = (advIndex + 1) % advPics.Length;
                    image.Source = LoadImage(advPics[advIndex]);
                };
                advTimer.Start();
            }
        }

        private static bool IsConfigOn(string name)
        {
            var config = SysConfigManager.GetSysConfigByName(name, CurrentAuthHelper.CurrentUser.CompanyID);
            // A missing setting counts as off; only the exact value "1" turns it on.
            return config != null && config.ConfigValue == "1";
        }

        private static string[] GetImages(string type)
        {
            var dir = Path.Combine(imageRoot, type, CurrentAuthHelper.CurrentUser.CompanyID);
            // The folder is the root, then the type, then the company ID; every file in it is
            // taken whatever its extension, in string order.
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).ToArray() : new string[0];
        }

        private static BitmapImage LoadImage(string file)
        {
            if (file == null)
                return null;
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad decodes the whole file during EndInit, so the bitmap does not keep the file
            // open afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(file, UriKind.Absolute);
            bitmap.EndInit();
            return bitmap;
        }
    }
}
