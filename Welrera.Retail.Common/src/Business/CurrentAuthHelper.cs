/*
 * Holds the logged-in cashier's session for the whole process in one static field. Login code
 * stores a CurAuthUser through SetLoginUser. Data-access code then reads it back through
 * CurrentUser to get the company, store, POS and user IDs that scope its queries. CurrentUser
 * throws instead of returning null, so a read before SetLoginUser, or after it was given null,
 * surfaces as an exception. CurAuthUser itself is a plain set of settable properties with no
 * checks of its own.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Business.Entity;
using System;
using Dapper;
using System.Windows;


namespace Welrera.Retail.Common.Business
{
    public class CurrentAuthHelper
    {
        /// <summary>
        /// 收银端版本号
        /// </summary>
        public static string ClientVersionOffLine
        {
            // Independent of the logged-in user: SetLoginUser neither changes nor clears this
            // value, and it stays null until something assigns it.
            get;
            set;
        }

        /// <summary>
        /// 当前授权信息
        /// </summary>
        public static CurAuthUser CurrentUser
        {
            get
            {
                // Callers that build queries from CurrentUser (store, payment and config lookups)
                // pass through this check. A missing login therefore becomes an exception in the
                // caller rather than a query run with null IDs.
                if (m_AuthUser == null)
                {
                    // The message asks the user to log in again; nothing here retries or reloads
                    // the session.
                    throw new Exception("登录已失效，请重新登录");
                }
                return m_AuthUser;
            }
        }
        
        /// <summary>
        /// Shared process-wide with no locking; the last SetLoginUser call wins for all threads.
        /// </summary>
        private static CurAuthUser m_AuthUser;

        public static void SetLoginUser(CurAuthUser user)
        {
            // Stores the reference as given, without validation. Passing null makes every later
            // CurrentUser read throw.
            m_AuthUser = user;
        }
    }

    /// <summary>
    /// 当前登录收银员
    /// </summary>
    public class CurAuthUser
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public string UserID
        {
            get;
            set;
        }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// 用户密码
        /// </summary>
        public string UserPwd
        {
            get;
            set;
        }
        /// <summary>
        /// AES加密密码
        /// </summary>
        public string UserPwdAes
        {
            get;
            set;
        }
        /// <summary>
        /// 用户代码
        /// </summary>
        public string UserCode
        {
            get;
            set;
        }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string StoreID
        {
            get;
            set;
        }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName
        {
            get;
            set;
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public string KTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string StoreCode
        {
            get;
            set;
        }
        /// <summary>
        /// POS主键ID
        /// </summary>
        public string PosID
        {
            get;
            set;
        }
        /// <summary>
        /// POS编码
        /// </summary>
        public string PosCode
        {
            get;
            set;
        }
        /// <summary>
        /// 1:自营POS 0：租赁POS
        /// </summary>
        public bool PosSelfSale
        {
            // Held as a bool, so the 1/0 in the summary maps to true for self-operated and false
            // for leased.
            get;
            set;
        }
        /// <summary>
        /// 授权唯一码
        /// </summary>
        public string AuthToken
        {
            get;
            set;
        }
        /// <summary>
        /// POS名称
        /// </summary>
        public string PosName
        {
            get;
            set;
        }
        /// <summary>
        /// POS工作号
        /// </summary>
        public string WorkId
        {
            get;
            set;
        }
        /// <summary>
        /// 商户ID
        /// </summary>
        public string CompanyID
        {
            get;
            set;
        }
        /// <summary>
        /// 商户名称
        /// </summary>
        public string CompanyName
        {
            get;
            set;
        }
        /// <summary>
        /// 本机IP
        /// </summary>
        public string MacIp
        {
            get;
            set;
        }
        /// <summary>
        /// 当前版本号
        /// </summary>
        public string ClientVersion
        {
            get;
            set;
        }
        /// <summary>
        /// 标示是否可以进入单品码模式
        /// </summary>
        public bool IsnewClient
        {
            get;
            set;
        }
        /// <summary>
        /// 是否家纺版本
        /// </summary>
        public bool IsHomeTextile 
        { 
            get; 
            set; 
        }
        public string ClientCompanyID
        { get; set; }

        public string ProfileID 
        { get; set; }
        
        /// <summary>
        /// 是否挂失
        /// </summary>
        public bool IsLost 
        { 
            get;
            set;
        }
    }
}
