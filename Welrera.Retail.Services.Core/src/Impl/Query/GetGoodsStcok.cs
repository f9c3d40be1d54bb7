/*
 * Keeps a process-wide cache of each product's stock quantity and stock cost price, keyed by
 * product id and SKU id, and uses it to check sale lines. RequestStockNum fills the cache in the
 * background. IsOnHand and StockPriceCanSale read the cache and, on a miss, fetch the entry
 * synchronously through AllowStockOnHand before comparing. Reads and writes made in this class go
 * through stockLock, and requestnum counts background fetches still running. Both checks return a
 * Result: IsExits flags failing lines, Msg lists their indexes, and Goodsstocks lists items for
 * which no stock could be found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welrera.Retail.Common.Utils;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Services.Core.Utils;
using System.Threading;
using System.Threading.Tasks;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common;
using Welrera.Retail.Services.Core.Entity;
using Newtonsoft.Json;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    /// <summary>
    /// Stock cache shared by every instance through static fields. goodsstockList is also changed
    /// from background tasks, so access here goes through stockLock.
    /// </summary>
    public class GetGoodsStcok
    {
        /// <summary>
        /// Entries stay unique per (Ptypeid, Skuid) pair because AllowStockOnHand looks for an
        /// existing entry under the lock before adding one.
        /// </summary>
        public static List<GoodsStockEntity> goodsstockList = new List<GoodsStockEntity>();
        /// <summary>
        /// Counts background fetches started by RequestStockNum that have not yet finished; it is
        /// reset to 0 when one of them throws.
        /// </summary>
        public static int requestnum = 0;
        private static readonly object stockLock = new object();

        /// <summary>
        /// Returns the first cached entry for the pair, or null. C# locks are re-entrant on the
        /// same thread, so callers already holding stockLock can call this.
        /// </summary>
        private static GoodsStockEntity FindStock(string ptypeId, string skuId)
        {
            lock (stockLock)
            {
                return goodsstockList.FirstOrDefault(x => x.Ptypeid == ptypeId && x.Skuid == skuId);
            }
        }
        /// <summary>
        /// Fetches one item's stock for the current user's store and puts it in the cache. It
        /// returns false when offline or when the call reports an error, and true otherwise, even
        /// when the server answers without Successed and nothing is cached. Non-numeric ids make
        /// Convert.ToUInt64 throw out of this method.
        /// </summary>
        private bool AllowStockOnHand(string ptypeId, string skuId)
        {
            var isLine = ClientUtils.ServerConnected();
            if (isLine && goodsstockList != null)
            {
                var pTypeStockBiz = new PTypeStockBiz();

                var goodReq = new GoodStockhRequest
                {
                    StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID),
                    PtypeId = Convert.ToUInt64(ptypeId),
                    Skuid = Convert.ToUInt64(skuId)

                };
               var stockResult= pTypeStockBiz.GetGoodStock(goodReq);
               if (stockResult.IsError)
               {
                   Loger.WriteErrorLog("获取商品库存出错："+ JsonConvert.SerializeObject(stockResult) + "请求" + JsonConvert.SerializeObject(goodReq)) ;
                   return false;
                } 

              // An existing entry only has its quantity refreshed, and its StockPrice stays as
              // first cached; a new entry takes both values.
              if (stockResult.Response.Successed)
              {
                  // The lookup and the add happen under one lock, so two concurrent fetches for
                  // the same pair cannot both add an entry.
                  lock (stockLock)
                  {
                      var stockFirst = FindStock(ptypeId, skuId);
                      if (stockFirst != null)
                      {
                          stockFirst.StockNumer = stockResult.Response.StockNum;
                      }
                      else
                      {
                          goodsstockList.Add(new GoodsStockEntity() { Ptypeid = ptypeId, Skuid = skuId, StockNumer = stockResult.Response.StockNum,StockPrice=stockResult.Response.StockPrice }); 
                      }
                  }
              }
              return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Starts a fire-and-forget fetch for one item so the cache is filled before the checks
        /// need it. Nothing is awaited and the caller gets no result.
        /// </summary>
        public void RequestStockNum(PtypeShowEntity ptypeEntity)
        {
            var isLine = ClientUtils.ServerConnected();
            if (isLine)
            {
                Task t = new Task(() =>
                {
                    try
                    {
                        Interlocked.Increment(ref requestnum);
                        AllowStockOnHand(ptypeEntity.Id, ptypeEntity.SkuId);
                        Interlocked.Decrement(ref requestnum);
                    }
                    catch (Exception ex)
                    {
                        // The throw skipped the decrement, so the counter is set back to 0. The
                        // whole cache is dropped so that later checks fetch fresh values.
                        Interlocked.Exchange(ref requestnum, 0);
                        lock (stockLock)
                        {
                            goodsstockList.Clear();
                        }
                        TipMessageManager.ShowMessage("库存读取失败,无法判断库存.请尝试重新选择商品或重新登录.");
                        Loger.WriteErrorLog("库存读取失败,无法判断库存.请尝试重新选择商品或重新登录.skuid:"+ptypeEntity.SkuId, ex);
                    }
                });
                t.Start();
            }
        }

        /// <summary>
        /// Checks that cached stock covers the requested quantity. Lines are grouped by product and
        /// SKU, quantities are summed in base units as Count times UnitRate, and each group carries
        /// the Index of its first line. Example: two lines for one SKU, Count 2 at UnitRate 6 and
        /// Count 3 at UnitRate 1, total 15, so a stock of 10 flags that group's Index.
        /// </summary>
        public Result IsOnHand(List<PtypeShowEntity> PTypeModelList)
        {

            Result result = new Result();

            result.IsExits = false;
            StringBuilder sb = new StringBuilder();
            StringBuilder sbExtra = new StringBuilder();
            sb.Append("第");
            var indexlist = new List<int>();


            IEnumerable<PtypeShowEntity> groups = PTypeModelList.GroupBy(g => new { g.Id, g.SkuId })
                        .Select(s => new PtypeShowEntity
                        {
                            Id = s.Key.Id,
                            SkuId = s.Key.SkuId,
                            Count = s.Sum(ss => ss.Count * ss.UnitRate),
                            UnitRate = s.FirstOrDefault().UnitRate,
                            Index = s.FirstOrDefault().Index
                        });
            // Ordering by Index keeps the line numbers in Msg ascending.
            groups = groups.OrderBy(x => x.Index);
            foreach (var item in groups)
            {
                var stockFirst= FindStock(item.Id, item.SkuId);
                if (stockFirst != null)
                {
                    if (stockFirst.StockNumer < item.Count)
                    {
                        if (!indexlist.Contains(item.Index))
                        {
                            indexlist.Add(item.Index);
                        }
                        result.IsExits = true;
                    }

                }
                else
                {
                    // On a cache miss the entry is fetched synchronously and looked up again. It
                    // can still be missing when offline, after an error, or when the server did
                    // not report success.
                    AllowStockOnHand(item.Id, item.SkuId);
                    var stock = FindStock(item.Id, item.SkuId);
                    if (stock != null)
                    {
                        if (stock.StockNumer < item.Count)
                        {
                            if (!indexlist.Contains(item.Index))
                            {
                                indexlist.Add(item.Index);
                            }
                            result.IsExits = true;
                        }

                    }
                    else
                    {
                        // Items with no stock entry are not counted as short; they are only
                        // reported in Goodsstocks and in the log.
                        if (result.Goodsstocks == null)
                        {
                            result.Goodsstocks = new List<GoodsstockPtype>();
                        }
                        var goodsstorckPtype = new GoodsstockPtype { PtypeId = item.Id, SkuId = item.SkuId,Name=item.FullName };
                        result.Goodsstocks.Add(goodsstorckPtype);
                        Loger.WriteErrorLog("获取商品库存出错：重复请求未找到是数据数据" + JsonConvert.SerializeObject(goodsstorckPtype));
                    }

                }
            }

            foreach (var item in indexlist)
            {
                sb.Append(item.ToString() + ",");
            }
            // With failing indexes 1 and 3 the message reads 第1,3行,存在负库存. It is built even when no
            // line fails, so callers must test IsExits.
            result.Msg = sb.ToString().TrimEnd(',');
            result.Msg += "行,存在负库存.";

            string s2 = String.Empty;
            for (int i = 0; i < result.Msg.Length; i++)
            {
                s2 += result.Msg[i].ToString();
                if (!i.Equals(0))
                {
                    if ((i % 30).Equals(0))
                    {
                        s2 += "\n";
                    }
                }
            }
            return result;



        }



        /// <summary>
        /// Flags lines whose unit price is below the cached stock cost. Unlike IsOnHand, lines are
        /// checked one by one without grouping, and the price per base unit is JPrice / UnitRate.
        /// Example: JPrice 12 at UnitRate 6 gives 2, so a StockPrice of 2.5 flags that line's
        /// Index.
        /// </summary>
        public Result StockPriceCanSale(List<PtypeShowEntity> PTypeModelList)
        {
            Result result = new Result();
            result.IsExits = false;
            StringBuilder sb = new StringBuilder();
            StringBuilder s = new StringBuilder();
            var indexlist = new List<int>();


            foreach (var item in PTypeModelList)
            {
                var stockFirst = FindStock(item.Id, item.SkuId);
                if (stockFirst != null)
                {
                    if (stockFirst.StockPrice >(item.JPrice / item.UnitRate))
                    {
                        if (!indexlist.Contains(item.Index))
                        {
                            indexlist.Add(item.Index);
                        }
                        result.IsExits = true;
                    }

                }
                else
                {
                    // A cache miss is handled as in IsOnHand: one synchronous fetch, and the item
                    // goes into Goodsstocks if it is still not cached.
                    AllowStockOnHand(item.Id, item.SkuId);
                    var stock = FindStock(item.Id, item.SkuId);
                    if (stock != null)
                    {
                        // After a fresh fetch, the comparison also uses JPrice divided by
                        // UnitRate.
                        if (stock.StockPrice >(item.JPrice / item.UnitRate))
                        {
                            if (!indexlist.Contains(item.Index))
                            {
                                indexlist.Add(item.Index);
                            }
                            result.IsExits = true;
                        }

                    }
                    else
                    {
                        if (result.Goodsstocks == null)
                        {
                            result.Goodsstocks = new List<GoodsstockPtype>();
                        }
                        var goodsstorckPtype = new GoodsstockPtype { PtypeId = item.Id, SkuId = item.SkuId, Name = item.FullName };
                        result.Goodsstocks.Add(goodsstorckPtype);
                        Loger.WriteErrorLog("获取商品库存出错：重复请求未找到是数据数据" + JsonConvert.SerializeObject(goodsstorckPtype));
                    }

                }
            }

            sb.Append("第");
            foreach (var item in indexlist)
            {
                sb.Append(item.ToString() + ",");
            }
            // Msg follows the IsOnHand pattern with a different suffix and is set whether or not
            // any line failed.
            result.Msg = sb.ToString().TrimEnd(',');
            result.Msg += "行,低于库存成本价";

            string s2 = String.Empty;
            for (int i = 0; i < result.Msg.Length; i++)
            {
                s2 += result.Msg[i].ToString();
                if (!i.Equals(0))
                {
                    if ((i % 30).Equals(0))
                    {
                        s2 += "\n";
                    }
                }
            }
            return result;


        }
    }
    /// <summary>
    /// 返回参数
    /// </summary>
    public class Result
    {
        public string Msg { get; set; }
        /// <summary>
        /// True when at least one line failed the check; items without stock data do not set it.
        /// </summary>
        public bool IsExits { get; set; }
        /// <summary>
        /// Stays null unless some item still had no stock entry after a fetch.
        /// </summary>
        public List<GoodsstockPtype> Goodsstocks { get; set; }
    }

    public class GoodsstockPtype
    {
        public string PtypeId { get; set; }
        public string SkuId { get; set; }
        public string Name { get; set; }
    }
}
