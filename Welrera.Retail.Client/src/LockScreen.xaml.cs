/*
 * Keeps the screen locked until the typed password matches the current user's stored one.
 */
using System.Windows;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// 锁屏：输入当前收银员的登录密码才能关闭
    /// </summary>
    public partial class LockScreen : Window
    {
        public LockScreen()
        {
            InitializeComponent();
            Loaded += (s, e) => txtPassword.Focus();
        }

        private void Unlock_Click(object sender, RoutedEventArgs e)
        {
            var user = CurrentAuthHelper.CurrentUser;
            // The typed text is encrypted with the company and user name and compared with
            // UserPwd, the same form the stored password is kept in.
            if (AuthBiz.GetEncryptPassword(user.CompanyName, user.UserName, txtPassword.Password) == user.UserPwd)
            {
                Close();
                return;
            }
            lblInfo.Text = "密码错误";
            // The box is cleared so each retry starts empty.
            txtPassword.Clear();
        }
    }
}
