/*
 * Holds the member rules between the add/edit view model and CustomerDB. ValidModel checks a
 * UserAddViewModel and returns an error text, or an empty string when the form is acceptable.
 * AddCustomerBiz and EditCustomerBiz then turn the form, or an already filled entity, into a
 * stored record. GetEntities adds display labels to search results. Every database call is scoped
 * to the company ID taken from the current user when the object is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.MembersPlugin.DB;
using Welrera.Retail.MembersPlugin.ViewModel;
using YControls.Model;

namespace Welrera.Retail.MembersPlugin.Model
{
    /// <summary>
    /// 会员管理Biz
    /// </summary>
    public class CustomerBiz
    {
        private string companyId;
        /// <summary>
        /// 会员管理Biz
        /// </summary>
        public CustomerBiz()
        {
            // Captured once here, so a CustomerBiz kept after the user changes still queries the
            // earlier company.
            companyId = CurrentAuthHelper.CurrentUser.CompanyID;
        }
        public int IsOrderUsed(string cusid)
        {
            return new CustomerDB().IsOrderUsed(companyId, cusid);

        }
        /// <summary>
        /// 修改会员
        /// </summary>
        /// <param name="entity">会员实体</param>
        /// <returns>修改成功(true)失败(false)</returns>
        public bool EditCustomerBiz(CustomerEntity entity)
        {

            // A blank creator, or the value "0", is replaced by the current user so that an edited
            // record always has a creator.
            if (string.IsNullOrWhiteSpace(entity.CreatorID) || entity.CreatorID == "0")
            {
                entity.CreatorID = CurrentAuthHelper.CurrentUser.UserID;
            }
            return new CustomerDB().Edit(entity);
        }

        /// <summary>
        /// 添加会员
        /// </summary>
        /// <param name="model">会员添加视图模型</param>
        /// <returns>添加成功(true)失败(false)</returns>
        public bool AddCustomerBiz(UserAddViewModel model)
        {
            // Builds the new record from the form. Balance starts at zero, the issue date is
            // today, and the record is flagged NeedUpload. CustomerID and Number are left empty.
            var entity = new CustomerEntity
            {
                ID = Cuid.NewCuid(),
                CustomerName = model.CustomerName,
                CardNumber = model.CardNumber,
                Balance = 0.00M,
                CardTypeID = model.CardTypeSelect.CardTypeID,
                CompanyID = companyId,
                CustomerID = string.Empty,
                Number = string.Empty,
                Discount = model.Discount ?? 1.00M,
                HolderID = model.HolderID == null ? string.Empty : model.HolderID,
                Points = decimal.Parse(string.IsNullOrEmpty(model.Points) ? "0" : model.Points),
                HandOutDate = DateTime.Now.Date,
                ValidDate = model.EndDate,
                CardStatus = model.VipStatuSelect.VipStatusKey,
                Deleted = false,
                ModifiedTime = DateTime.Now,
                NeedUpload = true,
                CreatorID = CurrentAuthHelper.CurrentUser.UserID,
                PlatformType = (int)Common.CommonEnums.PlatformTypeEnum.LocalVip,
                PhoneNumber = model.PhoneNumber,
                VipPassword = model.VipPassWord,
                StoreIds = model.OtBeds.Where(x => x.IsSelected == true && x.Title != "全部").Select(x => Convert.ToUInt64(x.Id)).ToList()
            };
            // An empty store list is what marks a card as usable in all stores, so any ticked
            // boxes are discarded.
            if (model.IsAllStores)
            {
                entity.StoreIds = new List<ulong>();
            }
            return new CustomerDB().Add(entity);
        }

        /// <summary>
        /// 验证会员模型
        /// </summary>
        /// <param name="model">会员添加视图模型</param>
        /// <returns></returns>
        public string ValidModel(UserAddViewModel model)
        {
            const int discountMin = 1;//折扣最小值
            const int discountMax = 10;//折扣最大值
            // The checks run in a fixed order, and the first failure's message is returned. The
            // required fields are checked first, so later steps can rely on PhoneNumber and
            // CardNumber being non-empty.
            if (string.IsNullOrEmpty(model.PhoneNumber) || string.IsNullOrEmpty(model.CustomerName) ||
                model.CardTypeSelect == null || string.IsNullOrEmpty(model.CardNumber) || model.VipStatuSelect == null
                || model.EndDate == default(DateTime))
                return "带*号的编辑项必填";

            // Writes back to the view model: a missing discount becomes 1 before the range check.
            // That value also stays on the form.
            if (model.Discount == null)
                model.Discount = discountMin;
             
            // Accepts values above 0 up to 10. For example 0.9 passes, while 0 and 10.5 are
            // rejected.
            if (model.Discount <= 0 || model.Discount > discountMax)
                return "折扣请输入0-10之间的数(0.9为9折)";
            decimal points;
            // Points may be empty; otherwise it must parse as a decimal, so "12.5" passes and
            // "abc" fails.
            if (!string.IsNullOrEmpty(model.Points) && !decimal.TryParse(model.Points, out points))
                return "积分请输入正确的数字";
            // Requires exactly 11 digits starting with 1, such as 13800000000.
            var paraphone = new Regex("^1\\d{10}$");
            if (!paraphone.IsMatch(model.PhoneNumber))
            {
                return "请写入正确的手机号";
            }
            var cardNumber = model.CardNumber.TrimEnd().TrimStart();
            // The uniqueness check uses the trimmed card number, together with cusId, which is
            // empty when adding.
            if (!string.IsNullOrEmpty(model.CardNumber) && new CustomerDB().IsExist(cardNumber, companyId, model.cusId))
            {
                return "该会员卡号已存在";
            }
            if (!string.IsNullOrEmpty(model.HolderID))
            {
                // Accepts an 18-character ID (a digit, 16 digits, then a digit or X/x) or a
                // 15-character one (a digit, 13 digits, then a digit or X/x).
                var rg = new Regex(@"(^[0-9]\d{16}[0-9Xx]$)|(^[0-9]\d{13}[0-9Xx]$)");
                var match = rg.Match(model.HolderID);
                if (!match.Success)
                {
                    return "错误的身份证信息！";
                }
            }
            // This second duplicate check passes the untrimmed card number together with the phone
            // number.
            if (new CustomerDB().IsExistUser(model.CardNumber, model.PhoneNumber, companyId, model.cusId))
            {
                return "该会员信息已存在";
            }
            // Fails only when specific stores are chosen (PartStores) but no store box is ticked.
            if (!model.OtBeds.ToList().Where(x => x.IsSelected).Any() && model.PartStores)
            {
                return "部分门店必须要选择具体门店!";
            }
                
            return  string.Empty;
        }

        /// <summary>
        /// 获取会员实体
        /// </summary>
        /// <param name="key">关键字</param>
        /// <param name="searchType">查询类型</param>
        /// <returns></returns>
        public List<CustomerEntity> GetEntities(string key, VipSeachTypeEnum searchType)
        {
            // A null or blank key becomes "", and the key is trimmed before querying.
            key = string.IsNullOrWhiteSpace(key) ? "" : key;
            var db = new CustomerDB();
            var entities = db.GetEntities(companyId, key.Trim(), searchType).ToList();
            foreach (var item in entities)
            {
                // Fills a display label from PlatformType. Any value other than the two known
                // platforms gets an empty label.
                if (item.PlatformType == (int)Common.CommonEnums.PlatformTypeEnum.LocalVip)
                    item.PlatformTypeName = "本地";
                else if (item.PlatformType == (int)Common.CommonEnums.PlatformTypeEnum.OnLineVip)
                    item.PlatformTypeName = "线上";
                else
                    item.PlatformTypeName = "";

                // An empty store list means the card applies to all stores, so the all-stores
                // label is shown instead.
                if (string.IsNullOrEmpty(item.StoreNames))
                {
                    item.StoreNames = "全部门店";
                }
            }
            return entities;
        }

        /// <summary>
        ///根据ID获取会员信息
        /// </summary>
        /// <param name="selectMember"></param>
        /// <param name="allowOffLine"></param>
        /// <returns></returns>
        public CustomerEntity GetEntityById(CustomerEntity selectMember, bool allowOffLine = true)
        {
            var db = new CustomerDB();
            // allowOffLine defaults to true and is passed unchanged to CustomerDB.
            var customer = db.GetEntityById(selectMember, allowOffLine);
            return customer;
        }
    }
}
