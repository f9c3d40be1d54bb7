/*
 * Pulls product records page by page from the central API and mirrors them into the local
 * database, along with their SKUs, unit SKUs and unit-SKU barcodes. It also serves product,
 * payment, configuration and numbering lookups from that database. QueryNeedSyncDataByPager
 * fetches one page, and SaveData turns a page response into entities with BuildPTypeEntity and
 * hands them to Save. Save splits products into update and insert sets by the ids already stored,
 * then writes products and child rows inside one transaction. Every query is scoped by the
 * companyId held by the base class, and several also use the current user's id from
 * CurrentAuthHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using Welrera.Retail.Entity;
using System.Data;
using Dapper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common.Business;
using CentralApiSdk.Request;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Services.Core.Entity;
using PTypeUnitSkuEntity = Welrera.Retail.Entity.PTypeUnitSkuEntity;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// Product sync over the paged sync base, typed to the GetPTypesResponse page result; the
    /// overrides below supply the sync kind, page size and page handling.
    /// </summary>
    public class PTypeBiz : CommonListPagerSyncBiz<GetPTypesResponse>
    {
        public override SyncType GetSyncType
        {
            get
            {
                return SyncType.Ptype;
            }
        }

        /// <summary>
        /// Page size handed to the base pager for each request to the central API.
        /// </summary>
        protected override int QueryPageSize
        {
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// Value handed to the base pager through GetPagerSheepTime; this class does not use it
        /// itself.
        /// </summary>
        protected override int GetPagerSheepTime
        {
            get
            {
                return 500;
            }
        }

        public PTypeBiz(string companyId, string userToken, Action<int, int> callback)
            : base(companyId, userToken, callback)
        {
        }

        /// <summary>
        /// Returns false without touching the database when there is no response or the page holds
        /// no products, so the caller can tell an empty page from a saved one.
        /// </summary>
        public override bool SaveData(GetPTypesResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }

            if (result.PTypes.Count <= 0)
            {
                return false;
            }

            var allData = this.BuildPTypeEntity(result);
            this.Save(allData, isFullSync);

            return true;
        }

        /// <summary>
        /// The total comes from the server's TotalResults, not from the count of items on the
        /// current page.
        /// </summary>
        protected override int SetTotalRecords(GetPTypesResponse result)
        {
            return result.TotalResults;
        }

        /// <summary>
        /// Asks the server how many products changed since the last sync time. It sends only the
        /// converted LastSyncTime, with no store id or paging, and calls the client directly
        /// instead of going through ClientExcute.
        /// </summary>
        public WelreraResult<GetPTypesCountResponse> QueryDataCount(SyncCurrentStatusEntity syncStatusEntity)
        {
            var req = new GetPTypesCountRequest();
            // The stored local sync time is converted by TimeHelper.ToGmtTimestampDelay into the
            // timestamp form the request expects.
            req.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            return Welrera.Retail.Services.Core.Utils.ClientUtils.CreateClient().Execute<GetPTypesCountResponse>(req, userToken);
        }

        /// <summary>
        /// Builds one page request for products changed since the last sync, limited to the current
        /// user's store. pageIndex goes straight into PageNo, so its base, zero or one, is whatever
        /// the caller passes.
        /// </summary>
        public override WelreraResult<GetPTypesResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            var req = new GetPTypesRequest();
            req.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            req.PageSize = pageSize;
            req.PageNo = pageIndex;
            // StoreID is converted with Convert.ToUInt64, which throws if the value is not a valid
            // unsigned number.
            req.StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);

            var response = ClientExcute(req, userToken);
            return response;
        }

        /// <summary>
        /// Maps each API product to a PtypesEntity stamped with this company's id. Numeric ids
        /// become strings to match the local key columns, and each child list (SKUs, unit SKUs,
        /// unit-SKU barcodes) is mapped only when the source list is non-null. A null source list
        /// leaves the entity's list null, which SaveData tolerates.
        /// </summary>
        private List<PtypesEntity> BuildPTypeEntity(GetPTypesResponse result)
        {
            var ptypeList = new List<PtypesEntity>();

            result.PTypes.ToList().ForEach(ptypeItem =>
                {
                    var ptypeEntity = new PtypesEntity();
                    ptypeEntity.Area = ptypeItem.Area;
                    ptypeEntity.BargainPrice = ptypeItem.BargainPrice;
                    ptypeEntity.Comment = ptypeItem.Comment;
                    ptypeEntity.FullName = ptypeItem.FullName;
                    ptypeEntity.Id = ptypeItem.ID.ToString();
                    ptypeEntity.IsDeleted = ptypeItem.IsDeleted;
                    ptypeEntity.IsStop = ptypeItem.IsStop;
                    ptypeEntity.ModifiedTime = ptypeItem.ModifiedTime;
                    ptypeEntity.ParID = ptypeItem.ParID.ToString();
                    ptypeEntity.CompanyID = this.companyId;
                    ptypeEntity.P_BarCode = ptypeItem.P_Barcode;
                    ptypeEntity.SalePrice = ptypeItem.SalePrice;
                    // The API's Name field is stored as the local ShortName.
                    ptypeEntity.ShortName = ptypeItem.Name;
                    ptypeEntity.Standard = ptypeItem.Standard;
                    ptypeEntity.Type = ptypeItem.Type;
                    ptypeEntity.TypeID = ptypeItem.TypeID;
                    ptypeEntity.Unit1 = ptypeItem.Unit1;
                    ptypeEntity.UserCode = ptypeItem.UserCode;
                    ptypeEntity.NamePy = ptypeItem.NamePy;
                    ptypeEntity.SnEnabled = ptypeItem.SnEnabled;
                    // ProtectDays is always written as 0 here, whatever the server holds, so every
                    // synced product overwrites any local value with 0.
                    ptypeEntity.ProtectDays = 0;
                    ptypeEntity.Brand = ptypeItem.Brand;
                    ptypeEntity.IsWeight = ptypeItem.IsWeight;
                    ptypeEntity.Pic_url = ptypeItem.Pic_url;
                    if (ptypeItem.PTypeSKUS != null)
                    {
                        List<PtypeSkuEntity> skuEntityList = new List<PtypeSkuEntity>();
                        ptypeItem.PTypeSKUS.ForEach(ptypeSkuItem =>
                            {
                                PtypeSkuEntity skuEntity = new PtypeSkuEntity();
                                skuEntity.Deleted = ptypeSkuItem.Deleted;
                                skuEntity.ID = ptypeSkuItem.SkuID.ToString();
                                skuEntity.CompanyID = this.companyId;
                                // Property ids are stored as strings; GetPTypeModels joins them
                                // against BF_PTypePropValue ids.
                                skuEntity.Prop1 = ptypeSkuItem.Prop1.ToString();
                                skuEntity.Prop2 = ptypeSkuItem.Prop2.ToString();
                                skuEntity.Prop3 = ptypeSkuItem.Prop3.ToString();
                                skuEntity.PTypeID = ptypeSkuItem.PTypeID.ToString();
                                skuEntity.IsStop = ptypeSkuItem.Isstop;
                                skuEntityList.Add(skuEntity);
                            });
                        ptypeEntity.PTypeSkuList = skuEntityList;
                    }
                    if (ptypeItem.PTypeUnitSKUS != null)
                    {
                        List<PTypeUnitSkuEntity> unitSkuEntityList = new List<PTypeUnitSkuEntity>();
                        ptypeItem.PTypeUnitSKUS.ForEach(unitSkuItem =>
                        {
                            PTypeUnitSkuEntity unitSkuEntity = new PTypeUnitSkuEntity();
                            unitSkuEntity.Barcode = unitSkuItem.Barcode;
                            unitSkuEntity.BargainPrice = unitSkuItem.BargainPrice;
                            // UnitSkuID becomes the unit SKU row id. SaveUnitSkuDetails uses this
                            // id to find and delete the existing row before reinserting it.
                            unitSkuEntity.Id = unitSkuItem.UnitSkuID.ToString();
                            unitSkuEntity.CompanyID = this.companyId;
                            unitSkuEntity.PTypeID = unitSkuItem.PTypeID.ToString();
                            unitSkuEntity.SalePrice = unitSkuItem.SalePrice;
                            unitSkuEntity.SkuID = unitSkuItem.SkuID.ToString();
                            unitSkuEntity.UName = unitSkuItem.UName;
                            unitSkuEntity.Unit = unitSkuItem.Unit;
                            unitSkuEntity.URate = unitSkuItem.URate;
                            unitSkuEntity.MinPrice = unitSkuItem.MinPrice;
                            unitSkuEntity.Vipprice = unitSkuItem.Vipprice;
                            unitSkuEntityList.Add(unitSkuEntity);
                        });
                        ptypeEntity.PTypeUnitSkuList = unitSkuEntityList;
                    }
                    if (ptypeItem.PTypeUnitSKUBarcodes != null)
                    {
                        List<PtypeUnitSkuBarcodesEntity> uniSKuBarcodeList = new List<PtypeUnitSkuBarcodesEntity>();
                        ptypeItem.PTypeUnitSKUBarcodes.ForEach(unitSkuItem =>
                        {
                            var entity = new PtypeUnitSkuBarcodesEntity();
                            entity.FullBarcode = unitSkuItem.FullBarcode;
                            entity.Id = unitSkuItem.Id.ToString();
                            // UnitSkuId keeps its numeric type rather than becoming a string,
                            // because SaveUnitSkuBarcodes passes these values as the ulong keys of
                            // its lookup.
                            entity.UnitSkuId = unitSkuItem.UnitSkuid;
                            entity.CompanyID = this.companyId;

                            uniSKuBarcodeList.Add(entity);
                        });
                        ptypeEntity.PTypeUnitSkuBarcodeList = uniSKuBarcodeList;
                    }
                    ptypeList.Add(ptypeEntity);
                });

            return ptypeList;
        }

        /// <summary>
        /// Classifies each remote product by whether its id already exists for this company.
        /// Existing ids go to the update list, and new ids go to the insert list only once.
        /// Example: remote ids [A, B, B] with only A stored gives update [A] and insert [B]. A
        /// repeated id that is already stored is added to the update list once per occurrence.
        /// </summary>
        public void Save(List<PtypesEntity> remoteList, bool isFullSync)
        {
            var remoteIds = remoteList.Select(m => m.Id);
            using (var conn = DbCreator.GetOpenConn())
            {
                List<PtypesEntity> updateList = new List<PtypesEntity>();
                List<PtypesEntity> insertList = new List<PtypesEntity>();
                // The existence lookup runs before the transaction opens, so the insert/update
                // split reflects the table as it was read here.
                var existsList = GetExistsList(conn, remoteIds);
                remoteList.ForEach(remoteEntity =>
                {
                    var findInExistResult = existsList.Find(eitem => remoteEntity.Id.Equals(eitem.Id));
                    var findInInsertResult = insertList.Find(eitem => remoteEntity.Id.Equals(eitem.Id));
                    if (findInExistResult == null)
                    {
                        if (findInInsertResult == null)
                        {
                            insertList.Add(remoteEntity);
                        }
                    }
                    else
                    {
                        updateList.Add(remoteEntity);
                    }
                });
                // All product and child writes in SaveData share this transaction. On any
                // exception it is rolled back and the exception is rethrown, so the caller sees
                // the failure of the whole page.
                var transaction = conn.BeginTransaction();
                try
                {
                    this.SaveData(conn, updateList, insertList);
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Writes updates first, then inserts. For each set it gathers the child rows of all its
        /// products and saves them after the parent rows. Each kind of child has its own saver:
        /// SKUs are upserted by id, unit SKUs are deleted and reinserted, and for updated products
        /// the barcodes are replaced by unit SKU.
        /// </summary>
        private void SaveData(IDbConnection conn, List<PtypesEntity> updateList, List<PtypesEntity> insertList)
        {
            if (updateList.Any())
            {
                var ptypeSkuDetails = new List<PtypeSkuEntity>();
                var ptypeUnitSkuDetails = new List<PTypeUnitSkuEntity>();
                var ptypeUnitSkuBarcodesDetails = new List<PtypeUnitSkuBarcodesEntity>();
                updateList.ForEach(item =>
                {
                    ptypeSkuDetails.AddRange(item.PTypeSkuList ?? new List<PtypeSkuEntity>());
                    ptypeUnitSkuDetails.AddRange(item.PTypeUnitSkuList ?? new List<PTypeUnitSkuEntity>());
                    // A missing child list adds nothing. The SKU and unit SKU lists fall back
                    // to an empty list when null.
                    if (item.PTypeUnitSkuBarcodeList != null)
                    {
                        ptypeUnitSkuBarcodesDetails.AddRange(item.PTypeUnitSkuBarcodeList);
                    }
                });

                // Parent product rows are written before their children, so the child savers run
                // after the product rows are in place.
                DbHelper.PageUpdate<PtypesEntity>(updateList, conn);
                SaveSkuDetails(conn, ptypeSkuDetails);
                SaveUnitSkuDetails(conn, ptypeUnitSkuDetails);
                SaveUnitSkuBarcodes(conn, ptypeUnitSkuBarcodesDetails);
            }
            if (insertList.Any())
            {
                var insertPtypeSkuDetails = new List<PtypeSkuEntity>();
                var insertPtypeUnitSkuDetails = new List<PTypeUnitSkuEntity>();
                var insertptypeUnitSkuBarcodesDetails = new List<PtypeUnitSkuBarcodesEntity>();
                insertList.ForEach(item =>
                {
                    insertPtypeSkuDetails.AddRange(item.PTypeSkuList ?? new List<PtypeSkuEntity>());
                    insertPtypeUnitSkuDetails.AddRange(item.PTypeUnitSkuList ?? new List<PTypeUnitSkuEntity>());
                    if (item.PTypeUnitSkuBarcodeList != null)
                    {
                        insertptypeUnitSkuBarcodesDetails.AddRange(item.PTypeUnitSkuBarcodeList);
                    }
                });

                DbHelper.PageInsert<PtypesEntity>(insertList, conn);
                // On the insert path, SKUs and unit SKUs still go through the upsert/replace
                // savers, so child rows that already exist under a new product id do not cause a
                // duplicate insert. Distinct removes repeats as defined by the entity's equality.
                SaveSkuDetails(conn, insertPtypeSkuDetails.Distinct().ToList());
                SaveUnitSkuDetails(conn, insertPtypeUnitSkuDetails.Distinct().ToList());
                // Barcodes of newly inserted products are inserted directly, without the
                // delete-by-unit-SKU step used on the update path.
                DbHelper.PageInsert<PtypeUnitSkuBarcodesEntity>(insertptypeUnitSkuBarcodesDetails, conn);
            }
        }

        /// <summary>
        /// Upserts SKU rows. It loads which of the given ids already exist for the company, updates
        /// those and inserts the rest. Example: details with ids [1, 2] where only 1 is stored
        /// produces one update and one insert. An empty list does nothing.
        /// </summary>
        private void SaveSkuDetails(IDbConnection conn, List<PtypeSkuEntity> details)
        {
            if (details.Any())
            {
                var insertDetailList = new List<PtypeSkuEntity>();
                var updateDetailList = new List<PtypeSkuEntity>();
                var ids = details.Select(m => m.ID);
                var existsDetailsIds = GetExistsSkuDetailsList(conn, ids);
                details.ForEach(item =>
                {
                    if (existsDetailsIds.Contains(item.ID))
                    {
                        updateDetailList.Add(item);
                    }
                    else
                    {
                        insertDetailList.Add(item);
                    }
                });
                if (updateDetailList.Any())
                {

                    DbHelper.PageUpdate<PtypeSkuEntity>(updateDetailList, conn);
                }
                if (insertDetailList.Any())
                {
                    DbHelper.PageInsert<PtypeSkuEntity>(insertDetailList, conn);
                }
            }
        }

        /// <summary>
        /// Replaces unit SKU rows instead of updating them. Any stored rows with the same ids are
        /// deleted, then every given row is inserted. Example: ids [10, 11] with 10 stored deletes
        /// 10, then inserts 10 and 11.
        /// </summary>
        private void SaveUnitSkuDetails(IDbConnection conn, List<PTypeUnitSkuEntity> details)
        {
            if (details.Any())
            {
                var ids = details.Select(m => m.Id);
                var existsDetailsIds = GetExistsUnitSkuDetailsList(conn, ids);
                if (existsDetailsIds != null && existsDetailsIds.Count > 0)
                {
                    var sql = "delete from BF_PTypeUnitSku where id in @ids";
                    DbHelper.PageDelete(existsDetailsIds.ToList(), conn, sql);
                }
                DbHelper.PageInsert<PTypeUnitSkuEntity>(details, conn);
            }
        }

        /// <summary>
        /// Replaces barcodes per unit SKU. It collects the ids of all stored barcode rows belonging
        /// to the unit SKUs in the list, deletes them, then inserts the given rows. Barcodes the
        /// server no longer sends for those unit SKUs are removed.
        /// </summary>
        private void SaveUnitSkuBarcodes(IDbConnection conn, List<PtypeUnitSkuBarcodesEntity> details)
        {
            if (details.Any())
            {
                var ids = details.Select(m => m.UnitSkuId);
                var existsDetailsIds = GetExistsUnitSkuBarcodesDetailsList(conn, ids);
                var sql = "delete from Bf_PtypeUnitSkuBarcodes where id in @ids";
                // Unlike SaveUnitSkuDetails, there is no empty-check here, so PageDelete is called
                // even when no stored barcodes matched.
                DbHelper.PageDelete(existsDetailsIds.ToList(), conn, sql);

                DbHelper.PageInsert<PtypeUnitSkuBarcodesEntity>(details, conn);
            }
        }

        /// <summary>
        /// Returns the stored products whose ids are among the given ids. UtilCommon.CreateGroup
        /// splits the ids into groups, and one IN query runs per group, with results appended. Only
        /// id and modifiedtime are selected, so the other fields of the returned entities stay at
        /// their defaults.
        /// </summary>
        private List<PtypesEntity> GetExistsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            var sql = "select id,modifiedtime from BF_PTypes where companyid=@companyid and id in @ids";
            IList<IList<string>> keysGroup = Utils.UtilCommon.CreateGroup(cusids.ToList());
            List<PtypesEntity> list = new List<PtypesEntity>();
            foreach (var keys in keysGroup)
            {
                list.AddRange(conn.Query<PtypesEntity>(sql, new { companyid = companyId, ids = keys }).ToList());
            }
            return list;
        }

        /// <summary>
        /// Same grouped IN lookup as GetExistsList, against BF_PtypeSku, returning only the
        /// matching ids.
        /// </summary>
        private List<string> GetExistsSkuDetailsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            var sql = "select id from BF_PtypeSku where companyid=@companyid and id in @ids";
            IList<IList<string>> keysGroup = Utils.UtilCommon.CreateGroup(cusids.ToList());
            List<string> list = new List<string>();
            foreach (var keys in keysGroup)
            {
                list.AddRange(conn.Query<string>(sql, new { companyid = companyId, ids = keys }).ToList());
            }
            return list;
        }

        /// <summary>
        /// Grouped IN lookup on BF_PTypeUnitSku ids. SaveUnitSkuDetails deletes the ids it returns
        /// before reinserting.
        /// </summary>
        private List<string> GetExistsUnitSkuDetailsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            var sql = "select id from BF_PTypeUnitSku where companyid=@companyid and id in @ids";
            IList<IList<string>> keysGroup = Utils.UtilCommon.CreateGroup(cusids.ToList());
            List<string> list = new List<string>();
            foreach (var keys in keysGroup)
            {
                list.AddRange(conn.Query<string>(sql, new { companyid = companyId, ids = keys }).ToList());
            }
            return list;
        }

        /// <summary>
        /// Matches on unitskuid, not on the barcode's own id, and returns the barcode row ids. So
        /// the result is every stored barcode of the given unit SKUs, which SaveUnitSkuBarcodes
        /// then deletes.
        /// </summary>
        private List<string> GetExistsUnitSkuBarcodesDetailsList(IDbConnection conn, IEnumerable<ulong> cusids)
        {
            var sql = "select id from Bf_PtypeUnitSkuBarcodes where companyid=@companyid and unitskuid in @ids";
            IList<IList<ulong>> keysGroup = Utils.UtilCommon.CreateGroup(cusids.ToList());
            List<string> list = new List<string>();
            foreach (var keys in keysGroup)
            {
                list.AddRange(conn.Query<string>(sql, new { companyid = companyId, ids = keys }).ToList());
            }
            return list;
        }

        /// <summary>
        /// Returns the unit SKU row for this product and SKU whose Unit column equals 1, or null
        /// when no such row exists for the company.
        /// </summary>
        public PTypeUnitSkuEntity GetUnitSkuEntity(string pyteid, string skuid)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var sql = @"select * from BF_PTypeUnitSku where companyid=@companyid and PTypeID=@pyteid and SkuID=@skuid and Unit=1 ";
                return conn.Query<PTypeUnitSkuEntity>(sql, new { companyid = companyId, pyteid = pyteid, skuid = skuid }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Loads the display rows for one active product, one row per unit SKU that matches a
        /// non-stopped SKU. The inner join on us.skuid drops any unit SKU or product that has no
        /// matching active SKU. Property names come from up to three optional property-value joins
        /// and stay null when absent.
        /// </summary>
        public List<PtypeShowEntity> GetPTypeModelByPtypeId(string ptypeId)
        {
            string sql = @"SELECT p.SnEnabled,p.ProtectDays,p.id ,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.minPrice,p.Type as Type,p.Standard as Standard,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id , p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join BF_PTypeUnitSku as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id and b.IsStop=0
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and p.IsDeleted=0 and p.IsStop=0 and p.id=@ptypeid";
            using (IDbConnection con = DbCreator.GetOpenConn())
            {
                return con.Query<PtypeShowEntity>(sql, new { companyid = companyId, ptypeid = ptypeId }).ToList();
            }
        }

        /// <summary>
        /// Returns every product property for the company, ordered by typeid. An empty list is
        /// returned when there are none.
        /// </summary>
        public IList<PTypePropEntity> GetPTypePropEntities()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var sql = @"SELECT * from BF_PTypeProp where companyId=@companyid order by typeid";
                var para = new
                {
                    companyid = companyId,
                };
                var result = conn.Query<PTypePropEntity>(sql, para).ToList();
                return result;
            }
        }

        /// <summary>
        /// Thin wrapper that returns the DAL result unchanged.
        /// </summary>
        public IList<AtypeF2fPayEntity> GetF2FPayEntities()
        {
            IList<AtypeF2fPayEntity> list = GetF2FPayEntitiesDal();
            return list;
        }

        /// <summary>
        /// Loads all BF_AtypeF2fPay rows for the company. A failure is logged and rethrown
        /// unchanged, a pattern the lookups below share.
        /// </summary>
        public IList<AtypeF2fPayEntity> GetF2FPayEntitiesDal()
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_AtypeF2fPay WHERE companyId=@companyid ";
                    var para = new
                    {
                        companyid = companyId,
                    };
                    var result = conn.Query<AtypeF2fPayEntity>(sql, para);
                    return result.ToList();
                }

            }
            catch (Exception ex)
            {
                Common.Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }



        /// <summary>
        /// Returns the next sequence number for today and this order type. That is the stored
        /// CurNumber plus one, for example 7 becomes 8, or 1 when no row exists for today. The
        /// incremented value is only returned by this method.
        /// </summary>
        public int GetTodayMaxNumber(int orderType)
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    // Parsing the short date string back drops the time of day, giving today at
                    // midnight to compare with TodayStr.
                    DateTime nowDate = DateTime.Parse(DateTime.Now.ToShortDateString());
                    var sql = @"SELECT * from BF_SysNumber where companyId=@companyid and TypeID=@ordertype and TodayStr=@nowDate limit 1";
                    var para = new
                    {
                        companyid = companyId,
                        ordertype = orderType,
                        nowDate = nowDate
                    };
                    var result = conn.QueryFirstOrDefault<SysNumberEntity>(sql, para);
                    if (result != null)
                    {
                        result.CurNumber += 1;
                        return result.CurNumber;
                    }
                    else
                    {
                        return 1;
                    }
                }

            }
            catch (Exception ex)
            {
                Common.Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }



        /// <summary>
        /// Lists visible, non-deleted payment types for the company, ordered by rowindex. The
        /// filter is matched against full name, name and user code. The query excludes one payment
        /// type by a fixed full-name literal and any type listed in BF_baseinfo_forbid for the
        /// current user.
        /// </summary>
        public IList<PaymentShowEntity> GetPayments(string filter)
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT p.*,p.FullName as PaymentName from BF_PaymentType as p
	                           WHERE p.companyId=@companyid  And p.currencyid == '0' and p.Deleted=0 and p.IsShow=1 and (p.fullname like @filterstr or p.name like @filterstr or p.usercode like @filterstr) and p.fullname<>'会员储值'
                            and id not in (select  xtypeid from BF_baseinfo_forbid where companyid = @companyid and etypeid = @etypeid)
                            order by p.rowindex";
                    // The filter is converted to its LIKE pattern by StringUtils.GetLikeStr after
                    // the SQL is fixed and before the parameters are built. The same pattern feeds
                    // all three LIKE clauses.
                    filter = StringUtils.GetLikeStr(filter);
                    var para = new
                    {
                        companyid = companyId,
                        filterstr = filter,
                        etypeid = CurrentAuthHelper.CurrentUser.UserID
                    };
                    var result = conn.Query<PaymentShowEntity>(sql, para);
                    return result.ToList();
                }

            }
            catch (Exception ex)
            {
                Common.Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }


        /// <summary>
        /// Looks up a config row by name for this company first. If none exists it falls back to
        /// any row with that name regardless of company, and returns null only when neither query
        /// finds one.
        /// </summary>
        public SysConfigEntity GetSysConfigEntity(string configname)
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    var sql = @"SELECT * from BF_SysConfig where companyId=@companyid and ConfigName=@configName limit 1";
                    var para = new
                    {
                        companyid = companyId,
                        configName = configname
                    };
                    var result = conn.QueryFirstOrDefault<SysConfigEntity>(sql, para);
                    if (result == null)
                    {
                        sql = @"SELECT * from BF_SysConfig where ConfigName=@configName limit 1";
                        var para2 = new
                        {
                            configName = configname
                        };
                        result = conn.QueryFirstOrDefault<SysConfigEntity>(sql, para2);
                    }
                    return result;
                }

            }
            catch (Exception ex)
            {
                Common.Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Searches active products for display, one row per unit SKU. The SQL template takes three
        /// slots: {0} filter conditions, {1} the unit SKU subquery and {2} an optional scope join.
        /// A product filter is tried first as an exact barcode match and then as a LIKE search. The
        /// property filter matches the names of up to three property values.
        /// </summary>
        public List<PtypeShowEntity> GetPTypeModels(string pfilter, string propertyFilter = null)
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    // The default unit SKU source adds an empty fullbarcode column so the
                    // us.fullbarcode conditions below still resolve.
                    var unitskusql = @"select *,'' as fullbarcode from BF_PTypeUnitSku  where companyid=@companyid ";
                    // The barcode join is used only when the setting is on and pfilter is
                    // non-empty, so full barcodes can be searched. A whitespace-only pfilter still
                    // selects this join but then takes the no-filter branch.
                    if (SysConfigManager.IsUseUnitSkuBarcodes() && !string.IsNullOrEmpty(pfilter))
                    {
                        unitskusql = @"select  a.*,b.fullbarcode from BF_PTypeUnitSku a
                            left join Bf_PtypeUnitSkuBarcodes b on a.id = b.unitskuid and a.companyid = @companyid
                            where a.companyid = @companyid
                            ";
                    }
                    var limitscopesql = string.Empty;
                    var limitpower = new BaseInfoLimitPower();
                    // When the user has a forbidden-scope limit on products, the inner join keeps only
                    // the products listed for that user in BF_ptypelimitscope.
                    if (limitpower.HaveLimitForbidden(companyId, CurrentAuthHelper.CurrentUser.UserID, BaseInfoType.Ptype))
                    {
                        limitscopesql = " inner join BF_ptypelimitscope l on l.ptypeid=p.id and l.etypeid=@etypeid";
                    }
                    // group by us.id collapses the extra rows produced by joining several barcodes
                    // or scope entries back to one row per unit SKU.
                    var sql = @"SELECT  p.Brand,p.ProtectDays,p.SnEnabled,p.id,p.area,p.FullName,p.ShortName,p.UserCode,b.id AS skuid,us.Barcode as P_BarCode ,us.uname as Unit1,us.unit as Unit,us.urate as UnitRate,us.saleprice as saleprice,us.saleprice as price,us.saleprice as oldprice,us.minPrice,p.Type as Type,p.Standard as Standard,
                               v1.fullname as prop1name, v2.fullname as prop2name,v3.fullname as prop3name, v1.id as prop1id, v2.id as prop2id,v3.id as prop3id
                                ,p.isWeight ,p.Pic_Url
	                           FROM 
	                           BF_PTypes AS p left join 
                                ({1})
                                    as us on p.id = us.ptypeid
                               INNER JOIN BF_PtypeSku AS b ON p.id = b.ptypeid and us.skuid=b.id and b.IsStop=0
                               left join BF_PTypePropValue as v1 on b.prop1=v1.id
                               left join BF_PTypePropValue as v2 on b.prop2=v2.id
                               left join BF_PTypePropValue as v3 on b.prop3=v3.id
                               {2}
	                           WHERE p.companyId=@companyid AND b.companyId=@companyid and p.IsDeleted=0 and p.IsStop=0 {0} group by us.id";
                    string sqlall;
                    string filterString;
                    List<PtypeShowEntity> data;
                    // With no product filter, the query returns every active product unit,
                    // optionally narrowed by property name. etypeid is always passed but is used
                    // only when the scope join is present.
                    if (string.IsNullOrWhiteSpace(pfilter))
                    {
                        if (string.IsNullOrWhiteSpace(propertyFilter))
                        {
                            filterString = "";
                        }
                        else
                        {
                            filterString = " and (v1.fullname like @propertyfilter or v2.fullname like @propertyfilter or v3.fullname like @propertyfilter) ";
                            propertyFilter = StringUtils.GetLikeStr(propertyFilter);
                        }
                        var finalsql = string.Format(sql, filterString, unitskusql, limitscopesql);
                        var finalparam = new
                        {
                            companyid = companyId,
                            propertyfilter = propertyFilter,
                            etypeid = CurrentAuthHelper.CurrentUser.UserID

                        };
                        return conn.Query<PtypeShowEntity>(finalsql, finalparam).ToList();
                    }
                    else
                    {
                        // The first attempt with a product filter is an exact match on unit
                        // barcode or full barcode, so a scanned code returns only its exact unit.
                        if (string.IsNullOrWhiteSpace(propertyFilter))
                        {
                            filterString = "and (us.barcode =@filter or us.fullbarcode =@filter)";
                        }
                        else
                        {
                            filterString = "and (us.barcode =@filter or us.fullbarcode =@filter) and (v1.fullname like @propertyfilter or v2.fullname like @propertyfilter or v3.fullname like @propertyfilter) ";
                            propertyFilter = StringUtils.GetLikeStr(propertyFilter);
                        }
                        sqlall = string.Format(sql, filterString, unitskusql, limitscopesql);
                        var eqparam = new
                        {
                            companyid = companyId,
                            filter = pfilter,
                            propertyfilter = propertyFilter,
                            etypeid = CurrentAuthHelper.CurrentUser.UserID
                        };
                        data = conn.Query<PtypeShowEntity>(sqlall, eqparam).ToList();
                        // Only when the exact match returns nothing is the filter switched to a
                        // LIKE search over full name, short name, user code, barcodes and namepy.
                        // At that point pfilter is rewritten into its LIKE pattern.
                        if (data.Count == 0)
                        {
                            if (string.IsNullOrWhiteSpace(propertyFilter))
                            {
                                filterString = @"and (p.fullname like @filter or p.shortname like @filter
                               or p.usercode like @filter or us.barcode like @filter or us.fullbarcode like @filter or p.namepy like @filter)";
                                pfilter = StringUtils.GetLikeStr(pfilter);
                            }
                            else
                            {
                                filterString = @"and (p.fullname like @filter or p.shortname like @filter
                               or p.usercode like @filter or us.barcode like @filter or us.fullbarcode like @filter or p.namepy like @filter)
                              and (v1.fullname like @propertyfilter or v2.fullname like @propertyfilter or v3.fullname like @propertyfilter) ";
                                pfilter = StringUtils.GetLikeStr(pfilter);
                                propertyFilter = StringUtils.GetLikeStr(propertyFilter);
                            }
                        }
                        // The query runs again with the current filterString. If the exact match
                        // found rows, the filter is unchanged and this returns those exact-match
                        // rows; otherwise it returns the LIKE matches.
                        sqlall = string.Format(sql, filterString, unitskusql, limitscopesql);
                        var likeparam = new
                        {
                            companyid = companyId,
                            filter = pfilter,
                            propertyfilter = propertyFilter,
                            etypeid = CurrentAuthHelper.CurrentUser.UserID
                        };
                        data = conn.Query<PtypeShowEntity>(sqlall, likeparam).ToList();
                        return data;
                    }
                }

            }
            catch (Exception ex)
            {
                Common.Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }
    }
}
