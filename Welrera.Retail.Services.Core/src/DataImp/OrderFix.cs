/*
 * Repairs one company's order detail rows whose prop1 is negative by copying prop1 from the SKU
 * row they point to, all inside one transaction on a single open connection. Invoke loads the
 * faulty rows, updates each one whose SKU exists, reports progress as text through the callback
 * given at construction, and then commits. On any exception it rolls back and logs instead.
 */
using System;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Utils;
using System.Data;
using Dapper;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Services.Core.DataImp
{
    /// <summary>
    /// 修复订单、销售明细问题（v1.1.0版本 订单明细的成本价、明细折扣、明细预计毛利字段错误修复）
    /// </summary>
    public class OrderFix : IData
    {
        /// <summary>
        /// Receives each progress line, the final status and, on failure, the exception text.
        /// </summary>
        Action<string> callBackMsg;

        /// <summary>
        /// Scopes both the faulty-row query and the SKU lookup, while the update matches on the
        /// detail ID alone.
        /// </summary>
        string CompanyId;

        public OrderFix(string companyid,Action<string> callBack)
        {
            CompanyId = companyid;
            callBackMsg = callBack;
        }

        public void Invoke()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {

                // Begun before the query, so the reads, the updates and the commit form one unit
                // of work that the catch can roll back as a whole.
                var tran = conn.BeginTransaction();
                try
                {
                    // A negative prop1 marks a faulty line; lines whose SKU is missing are skipped
                    // and stay negative.
                    string sql = "select * from Bf_orderdetail where companyid=@companyid and prop1<0";
                    var ods = conn.Query<OrderDetailEntity>(sql,new { companyid=CompanyId}).ToList();
                    if (ods != null && ods.Any())
                    {
                        callBackMsg(string.Format("查询到{0} 条明细需要修复", ods.Count));

                        callBackMsg(string.Format("开始处理...", ods.Count));
                        // Counts only rows that were actually updated. With 5 faulty rows of which
                        // 2 have no SKU, the last progress message is for row 3.
                        int idx = 1;
                        foreach (var od in ods)
                        {
                            string querySql = "select * from bf_ptypesku where id=@skuid and companyid=@companyid";
                            // Takes the first SKU that matches both ID and company. When none
                            // matches, sku is null and the row is left unchanged.
                            var sku = conn.Query<PtypeSkuEntity>(querySql, new { skuid = od.SkuID, companyid = CompanyId }).FirstOrDefault(); 
                            if (sku != null)
                            {
                                string upSql = "update Bf_orderdetail set prop1=@prop1 where id=@detailid";
                                var eff = conn.Execute(upSql, new { prop1 = sku.Prop1, detailid = od.ID });
                                callBackMsg(string.Format("修复第 {0} 条数据", idx++));
                            }

                        }
                        callBackMsg(string.Format("处理完成", ods.Count));
                    }
                    else {
                        callBackMsg(string.Format("没有需要修复的数据!", ods.Count));
                    }
                    
                    // Commit also runs when no rows needed repair, which ends the empty
                    // transaction.
                    tran.Commit();                   
                }
                catch (Exception e)
                {
                    // On rollback the callback gets the failure message, and nothing is rethrown.
                    tran.Rollback();
                    callBackMsg(string.Format("处理失败,处理过程中发生异常"+e.Message));
                    Loger.WriteErrorLog("修复数据出现异常:",e);
                }
            }

        }
    }
}
