/*
 * Handles client login against a local database. Online login stores the server's token details
 * for the operator. Offline login checks the stored password hash instead, and both paths fill the
 * shared curr object and register it through CurrentAuthHelper.SetLoginUser. After an online login
 * the class resolves or creates the local company ID and creates a SysInit row when no usable one
 * exists. It sets LoginHelper.IsRebulid when the server's rebuild flag differs from the local one.
 * Later calls such as IsExitsSysInit, GetSysInitInfo, CreateWorkShift and IsInitData read
 * CurrentAuthHelper.CurrentUser, so they depend on a login having run first; the class also opens,
 * takes over or closes work shifts and compares local and server version numbers.
 */
using System;
using System.Linq;
using Welrera.Retail.Client.DB;
using Welrera.Retail.Client.ViewModel;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Response;

namespace Welrera.Retail.Client.Model
{
    public class LoginBiz
    {

        /// <summary>
        /// Logs in without the server: the password is hashed together with company and user name
        /// by AuthBiz.GetEncryptPassword and looked up in the local operator table. On a match, the
        /// token, company and name stored in that row become the current user; it returns false
        /// when no row comes back.
        /// </summary>
        public bool OfflineLoginBussiness(LoginViewModel model)
        {
            var companyname = model.CompanyName;
            var encryptPass = AuthBiz.GetEncryptPassword(companyname, model.UserName, model.Password);
            var passAes = TextOperateHelper.AESEncrypt(model.Password, AuthParameters.AESKey);

            var Operator = new OperatorDB().GetOperatorEntity(companyname, model.UserName, encryptPass);

            if (Operator == null) return false;


            // GetOperatorEntity already receives the hash, so this comparison rejects any returned
            // row whose stored LoginPass still differs from it.
            if (Operator.LoginPass != encryptPass)
            {
                return false;
            }
            var mac = NetworkUtils.GetMac();
            // curr is the single CurAuthUser held by this LoginBiz; each login path overwrites its
            // fields before handing it to SetLoginUser.
            curr.AuthToken = Operator.AuthToken;
            curr.CompanyID = Operator.CompanyID;
            curr.CompanyName = Operator.CompanyName;
            curr.UserID = Operator.ID;
            curr.UserName = Operator.FullName;
            curr.UserPwd = encryptPass;
            // An empty MAC address falls back to the company ID, e.g. no MAC and CompanyID "c1"
            // gives MacIp "c1".
            curr.MacIp = string.IsNullOrEmpty(mac) ? curr.CompanyID : mac;
            curr.UserPwdAes = passAes;
            CurrentAuthHelper.SetLoginUser(curr);
            return true;

        }
        /// <summary>
        /// 登录业务
        /// </summary>
        /// <param name="model"></param>
        /// <param name="authTokenEntity"></param>
        /// <returns></returns>
        public bool UserLoginBussiness(LoginViewModel model, AuthTokenResponse authTokenEntity)
        {

            // Mirrors the token response the server already returned into the local operator row
            // keyed by Employee_Id. It stores the same salted hash that OfflineLoginBussiness
            // later compares, so the same credentials can log in without a connection.
            var CompanyName = model.CompanyName;
            var encryptPass = AuthBiz.GetEncryptPassword(CompanyName, model.UserName, model.Password);
            var passAes = TextOperateHelper.AESEncrypt(model.Password, AuthParameters.AESKey);
            // GetCompanyId may create a local company row and mark curr as a new client; if that
            // insert fails it returns an empty string, and that empty ID is stored on the
            // operator.
            string CompanyID = GetCompanyId(CompanyName);

            var Operator = new OperatorDB().GetOperatorEntity(authTokenEntity.Employee_Id);

            // Expiry times are made absolute from the response time stamp, e.g. TimeStamp 10:00:00
            // with Expires_In 7200 gives TokenExpires 12:00:00.
            var op = new OperatorEntity
            {
                ID = authTokenEntity.Employee_Id.ToString(),
                AuthToken = authTokenEntity.Auth_Token,
                RefreshToken = authTokenEntity.Refresh_Token,
                TokenExpires = authTokenEntity.TimeStamp.AddSeconds(authTokenEntity.Expires_In),
                ReExpiresTime = authTokenEntity.TimeStamp.AddSeconds(authTokenEntity.Re_Expires_In),
                CompanyID = CompanyID,
                CompanyName = CompanyName,
                FullName = model.UserName,
                ModifiedTime = DateTime.Now,
                LastLoginTime = DateTime.Now,
                AuthTime = authTokenEntity.TimeStamp,
                LoginPass = encryptPass

            };

            if (Operator == null)
            {
                new OperatorDB().AddOperator(op);
            }
            else
            {
                // Reusing the existing row's ID makes this an update of that operator instead of a
                // second row.
                op.ID = Operator.ID;
                new OperatorDB().UpdateOperator(op);
            }



            var mac = NetworkUtils.GetMac();
            // Unlike the offline path, the current user is built from the freshly written op, so
            // the token and company come from this login.
            curr.AuthToken = op.AuthToken;
            curr.CompanyID = op.CompanyID;
            curr.CompanyName = op.CompanyName;
            curr.UserID = op.ID;
            curr.UserName = op.FullName;
            curr.UserPwd = encryptPass;
            curr.MacIp = string.IsNullOrEmpty(mac) ? curr.CompanyID : mac;
            curr.UserPwdAes = passAes;
            CurrentAuthHelper.SetLoginUser(curr);

            //重新获取重建数据标识
            var syscongiBiz = new SysConfigBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
            // The server's rebuild flag is fetched once and used twice: saved locally for a new
            // client, then compared with the local flag further down.
            string rebuildflag = syscongiBiz.GetRebuildFalg();

            // Only a new client stores the server flag here; an existing client keeps its stored
            // flag, so a change on the server shows up in the comparison below.
            if (CurrentAuthHelper.CurrentUser.IsnewClient)
            {
                //保存重建数据标识
                SysConfigEntity flagentity = new SysConfigEntity()
                {
                    ConfigName = "rebuildflag",
                    ConfigValue = rebuildflag,
                    ConfigComment = ""
                };
                syscongiBiz.SaveRebulidFlag(flagentity);


            }
            // A SysInit row that is missing, deleted or stopped counts as absent, so a new one is
            // added and its ID kept as ClientCompanyID. When a usable row exists, IsExitsSysInit
            // has already copied its POS and store fields onto the current user.
            if (!IsExitsSysInit())
            {
                //新建SysInit信息
                SysInitEnity entity = new SysInitEnity()
                {
                    ID = Cuid.NewCuid(),
                    CompanyName = op.CompanyName,
                    CompanyId = op.CompanyID,
                    ModifiedTime = DateTime.Now
                };
                new SysInitDB().AddSysInit(entity);
                CurrentAuthHelper.CurrentUser.ClientCompanyID = entity.ID;
            }


            //获取客户端的重建数据标识
            if (!string.IsNullOrEmpty(rebuildflag))
            {
                // An empty server flag skips this check and leaves LoginHelper.IsRebulid as it
                // was. Otherwise a rebuild is requested when the local flag is absent or differs,
                // e.g. server "B" against local "A".
                Welrera.Retail.Entity.SysConfigEntity localflag = syscongiBiz.GetConfigRebuildflag(CurrentAuthHelper.CurrentUser.CompanyID);
                //如果本地没有重建数据标识或者本地数据库还有重建数据标识与服务器在的不一样就弹出定时更新数据库
                if (localflag == null || localflag != null && rebuildflag != localflag.ConfigValue)
                    LoginHelper.IsRebulid = true;


            }

            //获取门店profileId

            GetProfileId(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);

            // Every path that completes returns true; this method has no false result.
            return true;
        }

        /// <summary>
        /// 获取门店profileId
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="token"></param>
        public void GetProfileId(string companyId, string token)
        {
            //ProfileIdBiz，用于为数据库表添加profileId
            var profileIdBiz = new ProfileIdBiz(companyId, token);
            // The profile ID sync goes through SyncFactory with false as the second argument, the
            // same way StoreViewModel syncs StoreIDBiz.
            var synnFac = new SyncFactory();
            synnFac.SyncData(profileIdBiz, false);
        }

        /// <summary>
        /// Looks up the local company by name. When none exists, it marks curr as a new client and
        /// creates a row with a fresh Cuid and the name in lower case, returning that ID or an
        /// empty string if the insert reports failure.
        /// </summary>
        public string GetCompanyId(string companyName)
        {
            var localCompany = new LocalCompanyDB();
            var com = localCompany.GetCompanyEntity(companyName);

            if (com == null)
            {
                // IsnewClient is set before the insert, so it stays set even when creating the row
                // fails.
                curr.IsnewClient = true;
                string newCuid = Cuid.NewCuid();
                bool isAcc = localCompany.CreateCompany(new LocalCompanyEntity
                {
                    ID = newCuid,
                    CreateTime = DateTime.Now,
                    CompanyName = companyName.ToLower()
                });
                if (!isAcc) return string.Empty;

                return newCuid;
            }
            return com.ID;
        }

        /// <summary>
        /// 检查是否存在SysInit
        /// </summary>
        /// <returns></returns>
        public bool IsExitsSysInit()
        {
            // Besides answering, this copies POS name, ID and code and store ID and code onto the
            // current user whenever the row is usable; a null POSId or StoreId becomes an empty
            // string.
            var sysInitEntity= new SysInitDB().GetSysInitisDeleted(CurrentAuthHelper.CurrentUser.CompanyID);

            if (sysInitEntity==null || sysInitEntity.PosIsDeleted || sysInitEntity.PosIsStop)
                return false;

            CurrentAuthHelper.CurrentUser.PosName = sysInitEntity.PosName;
            CurrentAuthHelper.CurrentUser.PosID = sysInitEntity.POSId == null ? string.Empty : sysInitEntity.POSId;
            CurrentAuthHelper.CurrentUser.StoreID = sysInitEntity.StoreId == null ? string.Empty : sysInitEntity.StoreId;
            CurrentAuthHelper.CurrentUser.PosCode = sysInitEntity.POSCode;
            CurrentAuthHelper.CurrentUser.StoreCode = sysInitEntity.StoreCode;

            return true;
        }

        /// <summary>
        /// 获取已初始化的门店机器信息
        /// </summary>
        /// <returns></returns>
        public SysInitEnity GetSysInitInfo()
        {
            // Same usability test as IsExitsSysInit, but it returns the row itself or null and
            // also copies StoreName.
            var sysInitEntity = new SysInitDB().GetSysInitisDeleted(CurrentAuthHelper.CurrentUser.CompanyID);
            if (sysInitEntity == null || sysInitEntity.PosIsDeleted || sysInitEntity.PosIsStop)
                return null;

            CurrentAuthHelper.CurrentUser.PosName = sysInitEntity.PosName;
            CurrentAuthHelper.CurrentUser.PosID = sysInitEntity.POSId == null ? string.Empty : sysInitEntity.POSId;
            CurrentAuthHelper.CurrentUser.StoreID = sysInitEntity.StoreId == null ? string.Empty : sysInitEntity.StoreId;
            CurrentAuthHelper.CurrentUser.PosCode = sysInitEntity.POSCode;
            CurrentAuthHelper.CurrentUser.StoreName = sysInitEntity.StoreName;
            CurrentAuthHelper.CurrentUser.StoreCode = sysInitEntity.StoreCode;

            return sysInitEntity;
        }
        /// <summary>
        /// 获取SysInit信息
        /// </summary>
        /// <returns></returns>
        public SysInitEnity GetSysInit()
        {
            // Reads SysInit without any company filter, unlike GetSysInitInfo.
            return new SysInitDB().GetSysInit();
        }

        /// <summary>
        /// 更新SysInit
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateSysInit(SysInitEnity entity)
        {
            new SysInitDB().UpdateSysInit(entity);
        }

        /// <summary>
        /// 创建每天本地班次
        /// </summary>
        public void CreateWorkShift()
        {
            // Builds a fresh shift for the current user with all counts at zero; it is only stored
            // in the cases handled further down.
            WorkShiftsEntity model = new WorkShiftsEntity()
            {
                ID = Cuid.NewCuid(),
                CompanyID = CurrentAuthHelper.CurrentUser.CompanyID,
                ETypeID = CurrentAuthHelper.CurrentUser.UserID,
                ETypeName = CurrentAuthHelper.CurrentUser.UserName,
                StoreID = CurrentAuthHelper.CurrentUser.StoreID,
                POSId = CurrentAuthHelper.CurrentUser.PosID,
                WorkStatus = (int)WorkStatusEnum.Start,
                StartTime = DateTime.Now,
                SaleCount = 0,
                SaleTotal = 0,
                ReturnCount = 0,
                ReturnTotal = 0,
                UploadStatus = (int)WorkShiftUploadStatus.Uploading,
                EndTime = null
            };

            //加载上一次的金额
            var biz = new WorkShiftAddBiz(CurrentAuthHelper.CurrentUser.CompanyID, null);
            var cf = biz.GetGlobalMoney();

            // Opening cash carries over the last global amount rounded to two places away from
            // zero, e.g. 12.125 becomes 12.13; with no record it is 0.
            model.IniCash = cf == null ? 0 : Math.Round(cf.GlobalMoney, 2, MidpointRounding.AwayFromZero);

            Loger.WriteErrorLog("开始查询数据库班次信息");

            Loger.WriteErrorLog("公司id：" + model.CompanyID);

            var result = new WorkShiftsDB().GetWorkShiftsEntity(model.CompanyID);
            Loger.WriteErrorLog("model：" + result);

            Loger.WriteErrorLog("结束查询数据库班次信息");

            // There are three cases for the shift GetWorkShiftsEntity returns. With none, the new
            // shift is created. One from another employee is closed with its totals before the new
            // shift is created. The same employee's shift is reused by taking its ID.
            if (result == null)
                new WorkShiftsDB().CreateWorkShift(model);
            else if (result.ETypeID != model.ETypeID)
            {
                CloseWork(result);
                new WorkShiftsDB().CreateWorkShift(model);
            }
            else
                model.ID = result.ID;

            // WorkId is what GetCurrentWorkInfo later uses to read this shift back.
            CurrentAuthHelper.CurrentUser.WorkId = model.ID;
        }

        /// <summary>
        /// Finishes a shift: sales and return totals come from GetOrderToday, cash movements are
        /// summed with Type false as cash in and true as cash out, and the end time and End status
        /// are set before WorkShiftBiz.CloseWork saves it. E.g. entries in 100 and 50 and out 30
        /// give InCash 150 and OutCash 30.
        /// </summary>
        public int CloseWork(WorkShiftsEntity model)
        {
            var id = model.ID;
            var company = model.CompanyID;
            var biz = new WorkShiftBiz(id, company);
            var result = biz.GetOrderToday();
            var cashbiz = new WorkShiftInoutcashEntityBiz(id, company);
            var cashEntities = cashbiz.GetCashEntity();
            var cashin = cashEntities.Where(m => !m.Type).Sum(m => m.Cash);
            var cashout = cashEntities.Where(m => m.Type).Sum(m => m.Cash);
            model.InCash = cashin;
            model.OutCash = cashout;
            model.cashEntities = biz.GetCashEntities();
            model.EndTime = DateTime.Now;
            model.SaleCount = result.SaleCount;
            model.SaleTotal = result.SaleTotal;
            model.WorkStatus = (int)WorkStatusEnum.End;
            model.ReturnCount = result.ReturnCount;
            model.ReturnTotal = result.ReturnTotal;
            int rint = biz.CloseWork(model);

            // The LoginStatusBiz sync, with the value 2, is only sent when CloseWork returned a
            // positive count and the server is reachable; offline, nothing is sent.
            if (rint > 0)
            {
                if (ClientUtils.ServerConnected())
                {
                    var authtoken= CurrentAuthHelper.CurrentUser.AuthToken;

                    var syncFac = new SyncFactory(CurrentAuthHelper.CurrentUser.CompanyID,authtoken);
                    syncFac.SyncData(new LoginStatusBiz(CurrentAuthHelper.CurrentUser.CompanyID,authtoken, 2),true);
                }
            }


            return rint;
        }

        public WorkShiftsEntity GetCurrentWorkInfo()
        {
            return new WorkShiftsDB().GetCurrentWorkInfo(CurrentAuthHelper.CurrentUser.CompanyID,
                                                         CurrentAuthHelper.CurrentUser.WorkId);
        }

        /// <summary>
        /// 判断是否初始化过数据
        /// </summary>
        /// <returns></returns>
        public bool IsInitData()
        {
            // Data counts as initialised only when the company has at least one POS and at least
            // one store locally.
            int postCount = new POSDB().GetPostCount(CurrentAuthHelper.CurrentUser.CompanyID);
            int storeCount = new StoreDB().GetStores(CurrentAuthHelper.CurrentUser.CompanyID);
            return postCount > 0 && storeCount > 0;
        }


        public bool IsHasData(string companyName)
        {
            return new OperatorDB().IsHadOperator(companyName);
        }

        /// <summary>
        /// 检查新版本：服务器版本号大于本地版本号（BF_SysConfig 的 VersionNumber）时返回服务器的版本，否则返回 null；
        /// 勾选了不再提示的版本（NewVersionNumber）不是强制升级时也返回 null
        /// </summary>
        public ClientVersionResponse GetNewVersion(out SysConfigEntity verModel)
        {
            // verModel is assigned before any return, so callers get the local VersionNumber row
            // even when null is returned.
            var versions = new SysVersionConfigDAL().GetVersionConfigEntity();
            verModel = versions.Find(m => m.ConfigName == "VersionNumber");
            var skipped = versions.Find(m => m.ConfigName == "NewVersionNumber");
            string localNumber = verModel == null ? null : verModel.ConfigValue;
            var response = new VersionBiz().CheckVersionResponse(localNumber);
            // A missing local version counts as 0; e.g. local 105 and server 106 offers the
            // update, while server 105 does not.
            if (response == null || response.VersionNumber <= Convert.ToInt32(localNumber ?? "0"))
            {
                return null;
            }
            // A skipped version is hidden only when the server does not mark it IsUpgrade; a
            // forced upgrade is still returned.
            if (!response.IsUpgrade && skipped != null && skipped.ConfigValue == response.VersionNumber.ToString())
            {
                return null;
            }
            return response;
        }

        /// <summary>
        /// Shared by both login paths and GetCompanyId; GetCompanyId may set IsnewClient on it
        /// before UserLoginBussiness passes it to SetLoginUser.
        /// </summary>
        private CurAuthUser curr = new CurAuthUser();

    }
}
