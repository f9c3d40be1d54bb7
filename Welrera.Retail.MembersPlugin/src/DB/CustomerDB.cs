/*
 * Reads and checks member (customer) records and their links to stores in the retail database, and
 * passes saves and single-member lookups on to service classes. Each query method opens its own
 * connection through DbCreator.GetOpenConn and disposes it in a using block; GetOtherCardId
 * instead runs on a connection the caller owns. Store visibility comes from two sources:
 * BaseInfoLimitPower for the VIP card store list, and StoreDal.GetStoresLimit for the customer
 * list. The existence checks count undeleted BF_Customer rows in one company, and can leave out
 * the record being edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Services.Core.Impl.SaveCustomer;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Impl.Query;
using Dapper;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using System.Data;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.MembersPlugin.DB
{
    public class CustomerDB
    {
        /// <summary>
        /// 修改
        /// </summary>
        public bool Edit(CustomerEntity entity)
        {
            // A new CustomerSaveImpl is made on each call, so no save state is kept between Edit
            // and Add.
            var t = new CustomerSaveImpl();
            return t.Edit(entity);
        }

        /// <summary>
        /// 新增
        /// </summary>
        public bool Add(CustomerEntity entity)
        {
            // Add goes through CustomerSaveImpl.Save, while Edit goes through
            // CustomerSaveImpl.Edit.
            var t = new CustomerSaveImpl();
            return t.Save(entity);
        }

        /// <summary>
        /// 疯狂会员列表
        /// </summary>
        public IList<VipCardStoreEntity> GetVipStoreList(string companyid, string localCusId, string userid)
        {
            // The connection is opened here and passed to GetBaseInfoInDb, so the permission
            // lookup and the link query share it and it is disposed when the method returns.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var bf = new BaseInfoLimitPower();

                var dtStoreIds = bf.GetBaseInfoInDb(conn, BaseInfoType.VipUserCard, userid, companyid);

                // BF_store is left-joined, so a link row whose store no longer exists is still
                // returned, with a null storename.
                var sql = "select vs.*,s.storename from BF_VipUserCard_store vs left join BF_store s on s.id=vs.storeid where vs.companyid=@companyid and vs.localcusid=@localCusId  ";

                // Only the parameters the SQL text names are bound, so the result holds every
                // BF_VipUserCard_store row for this company and customer.
                var vipCardStoreEntities = conn.Query<VipCardStoreEntity>(sql, new
                                                                   {
                                                                       companyid = companyid,
                                                                       localCusId = localCusId,
                                                                       storeId = dtStoreIds
                                                                   }).ToList();

                return vipCardStoreEntities;
            }
        }

        /// <summary>
        /// 查询客户列表，列表展示用户已有的门店
        /// </summary>
        public List<CustomerEntity> GetEntities(string companyId, string key, VipSeachTypeEnum searchType)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var storeDal = new StoreDal();
                // The permitted stores come from the current signed-in user's company and user ID,
                // not from the companyId argument.
                var storeEntities = storeDal.GetStoresLimit(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);
                var storeIds = storeEntities.Select(x => x.ID).ToList();

                //              门店可设置查看权限，比如只能看到已开卡门店的会员和未结束门店
                //              -如 与开卡门店一致 or 无开卡门店的openstoreid
                string sql = @"Select distinct BF_Customer.Id as cid, BF_Customer.*,BF_CardType.CardName  ,sn.storename    as storenames         
                                      From BF_Customer 
                                                         Left Join BF_CardType on BF_Customer.CardTypeID=BF_CardType.CardTypeID and BF_Customer.companyId=BF_CardType.companyId
                                                         left join BF_VipUserCard_store vs on vs.localcusid=BF_Customer.id
                                                         left join
                                                             (select c.id,vs.localcusid,group_concat(storename) as storename from BF_Customer as c 
                                                                left join BF_VipUserCard_store vs  on c.id=vs.localcusid  left join BF_store s on s.id=vs.storeid 
                                                                 group by c.id)   
                                                         sn on sn.id=BF_Customer.id
                                                         Where cardstatus=@CardStatus and BF_Customer.deleted=@deleted And ValidDate>=@ValidDate 
                                                            And BF_Customer.companyId=@companyid And (vs.storeid in @storeids or vs.storeid is null) {0}
                                                          order by HandOutDate desc  ";

                // With no key, cdtn stays empty and no name, card, phone or card-type filter is
                // added.
                string cdtn = "";
                string likeKey = null;
                if (!string.IsNullOrWhiteSpace(key))
                {
                    likeKey = StringUtils.GetLikeStr(key);
                    // A searchType that matches none of the branches leaves cdtn empty, so the key
                    // is ignored. likeKey is still bound, but the SQL does not use it.
                    if (searchType == VipSeachTypeEnum.Default)
                    {
                        cdtn = " And (CustomerName like @likeKey Or CardNumber like @likeKey Or PhoneNumber like @likeKey Or CardName like @likeKey)";
                    }
                    else if (searchType == VipSeachTypeEnum.VipName)
                    {
                        cdtn = " And ( CustomerName like @likeKey )";
                    }
                    else if (searchType == VipSeachTypeEnum.VipCardNo)
                    {
                        cdtn = " And ( CardNumber like @likeKey )";
                    }
                    else if (searchType == VipSeachTypeEnum.Phone)
                    {
                        cdtn = " And ( PhoneNumber like @likeKey )";
                    }
                    else if (searchType == VipSeachTypeEnum.CardType)
                    {
                        cdtn = " And ( CardName like @likeKey )";
                    }
                }

                // Only fixed SQL fragments go into the text. The user's key is always bound as
                // @likeKey and is never put into the SQL text.
                sql = string.Format(sql, cdtn);
                // Dapper expands storeIds into an IN list for @storeids. If that list is empty,
                // only customers with no store link can match.
                var result = conn.Query<CustomerEntity>(sql,
                                                    new
                                                    {

                                                        CardStatus = CardTypeStatusEnum.Enable,
                                                        deleted = false,
                                                        companyid = companyId,
                                                        ValidDate = DateTime.Now.Date.AddDays(-1).AddDays(1),
                                                        storeids = storeIds,
                                                        likeKey = likeKey
                                                    }).ToList();

                return result;
            }
        }

        /// <summary>
        /// 操作其它门店的会员
        /// </summary>
        public List<string> GetOtherCardId(IDbConnection conn, string companyid, IList<ulong> storeIds)
        {
            // Every store link in the company is loaded and filtered in memory, not in SQL.
            var sql = "select * from BF_VipUserCard_store where companyid=@companyid ";

            var allStoreLevel = conn.Query<VipCardStoreEntity>(sql, new { companyid }).ToList();
            var strLocalIds = new List<string>();
            if (allStoreLevel == null)
                return strLocalIds;
            // Each link whose store is outside storeIds adds its LocalCusId. For example, with
            // storeIds {1} and links (c1,1), (c1,2), (c2,3), the result is [c1, c2]. c1 still
            // appears even though it also has a permitted store. A customer linked to several
            // outside stores appears once for each such link.
            foreach (var vipCardStoreEntity in allStoreLevel)
            {
                if (storeIds.Contains(vipCardStoreEntity.StoreId))
                    continue;

                strLocalIds.Add(vipCardStoreEntity.LocalCusId);
            }

            return strLocalIds;
        }

        /// <summary>
        /// The lookup is keyed on the member's CustomerID, set as UserCardId. VipMemberId and
        /// allowOffLine are passed to Excute.
        /// </summary>
        public CustomerEntity GetEntityById(CustomerEntity selectMember,bool allowOffLine)
        {
            GetVipMember query = new GetVipMember();
            query.UserCardId = selectMember.CustomerID;
            var m = query.Excute(selectMember.VipMemberId,allowOffLine);

            return m;
        }


        /// <summary>
        /// The result is the number of BF_Orders rows for this customer in the company, converted
        /// through Int16. Zero means no order refers to the customer.
        /// </summary>
        public int IsOrderUsed(string companyId, string cusId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // LIMIT 1 applies to the single row that COUNT returns, not to how many orders are
                // counted.
                var sql = "Select count(0) From BF_Orders Where CustomerID=@cusid And companyid=@companyid limit 1 ";
                var value = conn.ExecuteScalar(sql,
                                                  new
                                                  {
                                                      cusid = cusId,
                                                      companyid = companyId
                                                  });
                return Convert.ToInt16(value);
            }
        }

        /// <summary>
        /// 会员卡号是否存在
        /// </summary>
        /// <returns>在数据库存中存在返回true，否则返回false</returns>
        public bool IsExist(string cardNumber, string companyId,string cusId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var sql = "Select count(0) From BF_Customer Where CardNumber=@CardNumber And companyid=@companyid and deleted=@deleted {0} ";
                // A non-empty cusId is the record being edited. That record is left out, so a
                // customer keeping its own card number is not reported as a duplicate. For
                // example, with cusId "7", a match found only on row 7 counts 0 and the method
                // returns false.
                if (!string.IsNullOrWhiteSpace(cusId))
                {
                    sql = string.Format(sql, " And id!=@cusid");
                    var value = conn.ExecuteScalar(sql,
                                                 new
                                                 {
                                                     CardNumber = cardNumber,
                                                     companyid = companyId,
                                                     deleted = false,
                                                     cusid = cusId
                                                 });

                    return Convert.ToInt16(value) > 0;
                    
                }
                // Formatting with an empty string removes the {0} placeholder, so new records are
                // checked against every undeleted customer.
                sql = string.Format(sql, "");
                var v = conn.ExecuteScalar(sql,
                                                 new
                                                 {
                                                     CardNumber = cardNumber,
                                                     companyid = companyId,
                                                     deleted = false
                                                 });

                return Convert.ToInt16(v) > 0;
                               
               
            }
        }

        /// <summary>
        /// 会员客户名称和电话号码
        /// </summary>
        /// <returns>在数据库存中存在返回true，否则返回false</returns>
        public bool IsExistNamePhone(string phoneNumber, string name, string companyId)
        {
            // Returns true only when an undeleted customer in the company has both this exact name
            // and this exact phone number. Unlike IsExist, no record is left out.
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {


                var sql = "Select count(0) From BF_Customer Where CustomerName=@name and  phoneNumber=@phoneNumber And companyid=@companyid and deleted=@deleted {0}";

                // Formatting with an empty string only removes the {0} placeholder.
                sql = string.Format(sql, "");
                var value = conn.ExecuteScalar(sql,
                                                 new
                                                 {
                                                     phoneNumber = phoneNumber,
                                                     companyid = companyId,
                                                     deleted = false,
                                                     name = name
                                                 });

                return Convert.ToInt16(value) > 0;
            }
        }

        /// <summary>
        /// 获取一个疯狂会员的关联门店
        /// </summary>
        public string GetVipmemberStoreNames(string companyId,string id)
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    // group_concat with GROUP BY LocalCusId gives one comma-joined string of store
                    // names. When the customer has no links, no row comes back and Dapper returns
                    // null, not an empty string.
                    var slq = @"select group_concat(storename) from BF_VipUserCard_store vs left join BF_store s on s.id=vs.storeid 
                                    where vs.companyid=@companyid and vs.LocalCusId=@cusId group by vs.LocalCusId";
                var value = conn.ExecuteScalar<string>(slq,
                                                  new
                                                      {
                                                          companyid=companyId,
                                                          cusId = id
                                                      });
                return value;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown with the bare throw, so callers still
                // receive the original exception and stack trace.
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }

           
           
        }



        /// <summary>
        /// 会员手机号是否存在
        /// </summary>
        /// <returns>在数据库存中存在返回true，否则返回false</returns>
        public bool IsExistUser(string cardNumber,string phoneNumber, string companyId,string cusId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                

                // A row counts only if both the card number and the phone number match. The same
                // card with a different phone is not reported as existing.
                var sql = "Select count(0) From BF_Customer Where CardNumber=@CardNumber and  phoneNumber=@phoneNumber And companyid=@companyid and deleted=@deleted {0}";

                  // As in IsExist, a non-empty cusId leaves that record out, so an edited member
                  // does not clash with its own row.
                  if (!string.IsNullOrWhiteSpace(cusId))
                  {
                      sql = string.Format(sql, " And id!=@cusid");

                      var value2 = conn.ExecuteScalar(sql,
                                                   new
                                                   {
                                                       CardNumber=cardNumber,
                                                       phoneNumber = phoneNumber,
                                                       companyid = companyId,
                                                       deleted = false,                                                    
                                                       cusid = cusId
                                                   });
                      // Any count above zero means another undeleted customer in the company
                      // already has this card number and phone pair.
                      return Convert.ToInt16(value2) > 0;
                  }
                  sql = string.Format(sql, "");
                  var value = conn.ExecuteScalar(sql,
                                                   new
                                                   {
                                                       CardNumber=cardNumber,
                                                       phoneNumber = phoneNumber,
                                                       companyid = companyId,
                                                       deleted = false                                                       
                                                   });
                  return Convert.ToInt16(value) > 0;
            }
        }
    }

    
}
