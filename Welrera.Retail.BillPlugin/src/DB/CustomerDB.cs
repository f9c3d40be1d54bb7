/*
 * Queries and updates member (会员) records in BF_Customer. Each call opens its own connection
 * through DbCreator, except GetOtherCardId, which works on one passed in. The three search methods
 * return only enabled, non-deleted cards whose ValidDate is today or later. They also limit
 * results to members linked to the current user's store or to no store at all, with the store read
 * from CurrentAuthHelper. Online member lookup is handed to GetVipMember, and the point rules it
 * fetched are kept in the public vipPointRules field for callers to read after GetEntityById.
 * Balance and point saves log failures and return false, while the other reads log and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Entity;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity.Enum;
using System.Data;
using Dapper;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core;
using CentralApiSdk.Response;
using CentralApiSdk;

namespace Welrera.Retail.BillPlugin.DB
{
    public class CustomerDB
    {
        /// <summary>
        /// Starts as an empty result and is replaced on each GetEntityById call. One instance used
        /// for several lookups therefore holds only the latest rules.
        /// </summary>
        public WelreraResult<GetMemberPointsPulesResponse> vipPointRules = new WelreraResult<GetMemberPointsPulesResponse>();
        /// <summary>
        /// 根据关键字，会员搜索类型获取会员信息
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="key"></param>
        /// <param name="searchType">搜索类型：会员搜索类型（充值时，会员搜索类型：1姓名搜索，2卡号搜索，3电话号搜索）</param>
        /// <returns></returns>
        public List<CustomerEntity> GetEntities(string companyId, string key, VipSeachTypeEnum searchType)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // The {0} placeholder takes one of the fixed filter clauses below, and the user's
                // key is bound as @likeKey rather than placed in the SQL text. The sn subquery
                // joins each member's store names into storenames. A member linked only to other
                // stores fails the vs.storeid condition and is excluded.
                string sql =
                    @"Select BF_Customer.ID,CustomerID,BF_Customer.PlatformType,BF_Customer.VipMemberId,CustomerName,CanDeposit,CanIntegral,BF_Customer.CardTypeID,BF_Customer.Discount,CardNumber,PhoneNumber,CardName,BF_Customer.Points,BF_Customer.Balance ,sn.storename as storenames
                                                         From BF_Customer 
                                                         Left Join BF_CardType on BF_Customer.CardTypeID=BF_CardType.CardTypeID and BF_Customer.companyId=BF_CardType.companyId
                                                         left join BF_VipUserCard_store vs on vs.localcusid=BF_Customer.id
                                                         left join
                                                             (select c.id,vs.localcusid,group_concat(storename) as storename from BF_Customer as c 
                                                                left join BF_VipUserCard_store vs  on c.id=vs.localcusid  left join BF_store s on s.id=vs.storeid 
                                                                 group by c.id)   
                                                         sn on sn.id=BF_Customer.id
                                                         Where cardstatus=@CardStatus and BF_Customer.deleted=@deleted And ValidDate>=@ValidDate 
                                                            And BF_Customer.companyId=@companyid And (vs.storeid=@storeid or vs.storeid is null)  {0}
                                                          order by HandOutDate desc  ";
                string filter = "";
                string likeKey = null;
                // A blank key leaves the filter empty and likeKey null, so every member passing
                // the base conditions is returned.
                if (!string.IsNullOrWhiteSpace(key))
                {
                    likeKey = StringUtils.GetLikeStr(key);
                    // Default searches name, card number and phone together; a searchType outside
                    // these four adds no filter even when key is set.
                    if (searchType == VipSeachTypeEnum.Default)
                    {
                        filter = " And (CustomerName like @likeKey Or CardNumber like @likeKey Or PhoneNumber like @likeKey )";
                    }
                    else if (searchType == VipSeachTypeEnum.VipName)
                    {
                        filter = " And ( CustomerName like @likeKey )";
                    }
                    else if (searchType == VipSeachTypeEnum.VipCardNo)
                    {
                        filter = " And ( CardNumber like @likeKey )";
                    }
                    else if (searchType == VipSeachTypeEnum.Phone)
                    {
                        filter = " And ( PhoneNumber like @likeKey )";
                    }
                }
                sql = string.Format(sql, filter);
                // ValidDate works out to midnight today: a call at 15:30 subtracts and adds a day
                // and keeps 00:00 of the same day, so cards valid through today still match. The
                // store id comes from the logged-in user, so CurrentAuthHelper.CurrentUser must be
                // set.
                return
                    conn.Query<CustomerEntity>(sql, new
                    {
                        CardStatus = CardTypeStatusEnum.Enable,
                        deleted = false,
                        companyid = companyId,
                        storeid = CurrentAuthHelper.CurrentUser.StoreID,
                        ValidDate = DateTime.Now.Date.AddDays(-1).AddDays(1),
                        likeKey
                    }).ToList();
            }
        }


        /// <summary>
        /// Works on the caller's open connection and leaves it open for the caller to dispose.
        /// </summary>
        public List<string> GetOtherCardId(IDbConnection conn, string companyid, IList<ulong> storeIds)
        {
            string sql = "select * from BF_VipUserCard_store where companyid=@companyid ";
            var store = conn.Query<VipCardStoreEntity>(sql, new { companyid = companyid }).ToList();
            List<string> data = new List<string>();
            if (store == null) return data;
            // Keeps the customer id of each store link whose store is outside storeIds. Example:
            // storeIds {1} with links (c1,1), (c1,2) and (c2,3) gives [c1, c2]; c1 is kept because
            // of its link to store 2. A customer with several outside links appears once per link.
            foreach (var item in store)
            {
                if (storeIds.Contains(item.StoreId)) { }
                else data.Add(item.LocalCusId);
            }
            return data;
        }



        /// <summary>
        /// 根据关键字，会员搜索类型获取会员信息
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<CustomerEntity> GetEntityByCardNum(string companyId, string key)
        {
            // Despite the method name, key is compared for exact equality with PhoneNumber, so no
            // like pattern is built.
            using (var conn = DbCreator.GetOpenConn())
            {
                //卡号是字符串，模糊查询前导有0时会搜索不到
                string sql =
                    @"Select BF_Customer.ID,CustomerID,CustomerName,BF_Customer.PlatformType,BF_Customer.EshopName,BF_Customer.CardTypeID,CanDeposit,CanIntegral,BF_Customer.Discount,CardNumber,PhoneNumber,CardName ,BF_Customer.Points,BF_Customer.Balance
                                                         From BF_Customer 
                                                         Left Join BF_CardType on BF_Customer.CardTypeID=BF_CardType.CardTypeID and BF_Customer.companyId=BF_CardType.companyId
                                                        left join BF_VipUserCard_store vs on vs.localcusid=BF_Customer.id
                                                         Where cardstatus=@CardStatus and BF_Customer.deleted=@deleted And ValidDate>=@ValidDate And BF_Customer.companyId=@companyid And  PhoneNumber = @PhoneNumber  
                                                        And (vs.storeid=@storeid or vs.storeid is null) 
                                                          order by HandOutDate desc ";
                sql = string.Format(sql);
                // Returns every matching card, newest HandOutDate first, under the same validity
                // and store rules as GetEntities.
                return
                    conn.Query<CustomerEntity>(sql,
                        new
                        {
                            CardStatus = CardTypeStatusEnum.Enable,
                            deleted = false,
                            companyid = companyId,
                            storeid = CurrentAuthHelper.CurrentUser.StoreID,
                            ValidDate = DateTime.Now.Date.AddDays(-1).AddDays(1),
                            PhoneNumber = key
                        }).ToList();
            }
        }

        /// <summary>
        /// 根据关键字，会员搜索类型获取会员信息
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="cardnumber"></param>
        /// <returns></returns>
        public CustomerEntity GetEntityByPhone(string companyId, string cardnumber)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Matches the cardnumber argument exactly against PhoneNumber.
                string sql =
                    @"Select BF_Customer.ID,CustomerID,CustomerName,BF_Customer.PlatformType,BF_Customer.EshopName,BF_Customer.CardTypeID,CanDeposit,CanIntegral,BF_Customer.Discount,CardNumber,PhoneNumber,CardName ,BF_Customer.Points,BF_Customer.Balance
                                                         From BF_Customer 
                                                         Left Join BF_CardType on BF_Customer.CardTypeID=BF_CardType.CardTypeID and BF_Customer.companyId=BF_CardType.companyId
left join BF_VipUserCard_store vs on vs.localcusid=BF_Customer.id
                                                         Where cardstatus=@CardStatus and BF_Customer.deleted=@deleted And ValidDate>=@ValidDate And BF_Customer.companyId=@companyid And  BF_Customer.PhoneNumber = @PhoneNumber 
And (vs.storeid=@storeid or vs.storeid is null)
                                                          order by HandOutDate desc ";
                // When a phone has several cards, QueryFirstOrDefault keeps only the row with the
                // latest HandOutDate; it returns null when none match.
                return
                    conn.QueryFirstOrDefault<CustomerEntity>(sql,
                        new
                        {
                            CardStatus = CardTypeStatusEnum.Enable,
                            deleted = false,
                            companyid = companyId,

                            ValidDate = DateTime.Now.Date.AddDays(-1).AddDays(1),
                            storeid = CurrentAuthHelper.CurrentUser.StoreID,
                            PhoneNumber = cardnumber
                        });
            }
        }
        /// <summary>
        /// 根据卡号查询在线会员
        /// </summary>
        /// <param name="memeberId"></param>
        /// <returns></returns>
        public CustomerEntity GetEntityById(string memeberId, bool allowOffLine, string usercardid = null)
        {
            // The lookup is keyed by usercardid, which is both set on the helper and passed to
            // Excute together with allowOffLine.
            GetVipMember vipmemberBiz = new GetVipMember();
            vipmemberBiz.UserCardId = usercardid;
            var data = vipmemberBiz.Excute(usercardid,allowOffLine);

            // Copies the point rules fetched during the lookup, so callers can read them from
            // vipPointRules after this returns.
            this.vipPointRules = vipmemberBiz.vipPointRules;
            return data;
        }

        /// <summary>
        /// 保存会员资料
        /// </summary>
        /// <param name="VipMemberId"></param>
        /// <param name="Balance"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public bool SaveVipMeberBalance(string VipMemberId, decimal Balance, string companyId)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Rows are matched by CustomerID within the company, not by row ID; the new
                    // balance replaces the stored one rather than adding to it.
                    string sql = @"update BF_Customer set  Balance=@balance
                                          where CustomerID=@number and CompanyID=@companyid";
                    conn.Execute(sql, new
                    {
                        number = VipMemberId,
                        balance = Balance,
                        companyid = companyId
                    });
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                return false;
            }
            // True means the statement ran without error, even when no row matched, since the
            // affected-row count is not checked.
            return true;
        }

        /// <summary>
        /// 保存会员资料
        /// </summary>
        /// <param name="VipMemberId"></param>
        /// <param name="Balance"></param>
        /// <param name="companyId"></param>
        /// <param name="Points"></param>
        /// <returns></returns>
        public bool SaveVipMeberBalance(string VipMemberId, decimal Balance, string companyId, decimal Points)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Uses the same matching as the balance-only overload and sets points
                    // alongside the balance in one statement.
                    string sql = @"update BF_Customer set  Balance=@balance,Points=@points
                                          where CustomerID=@number and CompanyID=@companyid";
                    conn.Execute(sql, new
                    {
                        number = VipMemberId,
                        balance = Balance,
                        companyid = companyId,
                        points = Points
                    });
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                // Failures are logged and reported as false instead of thrown.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取会员实体
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public CustomerEntity GetCustomerEntityById(string companyId, string id)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Looks up by customerid with no card status, validity or store filter, so
                    // disabled or expired members are returned too. Limit 1 keeps a single row,
                    // and null comes back when none match.
                    string sql = @"select CanDeposit,CanIntegral,BF_Customer.* ,BF_CardType.CardName from BF_Customer Left Join BF_CardType on BF_Customer.CardTypeID=BF_CardType.CardTypeID where BF_Customer.companyId=@companyid and (BF_Customer.customerid=@cusId) limit 1";
                    var data = conn.QueryFirstOrDefault<CustomerEntity>(sql, new
                    {
                        companyid = companyId,
                        cusId = id
                    });
                    return data;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 获取会员适用门店集合
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<string> GetVipmemberStoreIDs(string companyId, string id)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Store ids come back as strings; a member with no store links gives an empty
                    // list.
                    string sql = @"select vs.storeid from BF_VipUserCard_store vs  where vs.companyid=@companyid and vs.LocalCusId=@cusId ";
                    var data = conn.Query<string>(sql, new
                    {
                        companyid = companyId,
                        cusId = id
                    }).ToList();
                    return data;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 获取会员适用门店集合
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetVipmemberStoreNames(string companyId, string id)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // group_concat joins the member's store names into one comma-separated string.
                    // A member with no links forms no group, so ExecuteScalar returns null.
                    string sql = @"select group_concat(storename) from BF_VipUserCard_store vs left join BF_store s on s.id=vs.storeid where vs.companyid=@companyid and vs.LocalCusId=@cusId group by vs.LocalCusId";
                    string data = conn.ExecuteScalar<string>(sql, new
                    {
                        companyid = companyId,
                        cusId = id
                    });
                    return data;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }
    }
}
