/*
 * Batches Dapper writes for lists: a list of more than 400 items is sent in chunks of 100, and a
 * smaller list goes in one call. Insert and update go through Dapper.Contrib. The two delete
 * helpers run caller-supplied SQL with the chunk bound as a list parameter, and they either sum
 * affected-row counts or concatenate the returned strings.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using System.Data;

namespace Welrera.Retail.Common.Helper
{
    public static class DbHelper
    {
        //分页插入
        public static void PageInsert<T>(List<T> t, IDbConnection conn)
        {
            int totalCount = t.Count;
            int index = 0;
            // Example: 950 items give ten chunks at offsets 0, 100, …, 900, and the last chunk
            // holds 50. Exactly 400 items, or an empty list, go in a single call.
            if (totalCount > 400)
            {
                while (index < totalCount)
                {
                    // Index advances by the same 100 that Take uses, so each item falls in exactly
                    // one chunk.
                    IEnumerable<T> eachList = t.Skip(index).Take(100);
                    conn.Insert(eachList);
                    index += 100;
                }
            }
            else
            {
                conn.Insert(t);
            }
        }

        //分页更新
        public static void PageUpdate<T>(List<T> t, IDbConnection conn)
        {
            int totalCount = t.Count;
            int index = 0;
            if (totalCount > 400)
            {
                while (index < totalCount)
                {
                    IEnumerable<T> eachList = t.Skip(index).Take(100);
                    // Each chunk is a separate call, so if a later chunk throws, the earlier
                    // chunks have already been executed.
                    conn.Update(eachList);
                    index += 100;
                }
            }
            else
            {
                conn.Update(t);
            }
        }

        //分页删除
        public static int PageDelete<T>(List<T> t, IDbConnection conn, string sql)
        {
            int totalCount = t.Count;
            int index = 0;
            // Holds the sum of the row counts that Execute reports across chunks. With a single
            // call it is just that call's count.
            int result = 0;
            if (totalCount > 400)
            {
                while (index < totalCount)
                {
                    IEnumerable<T> eachList = t.Skip(index).Take(100);
                    // The sql must reference @ids; Dapper expands the list into one parameter per
                    // element, so batching keeps the parameter count per statement small.
                    result += conn.Execute(sql, new { ids = eachList });
                    index += 100;
                }
            }
            else
            {
                // The same SQL runs once, with the whole list bound to @ids.
                result = conn.Execute(sql, new { ids = t });
            }
            return result;
        }

        //分页删除带two params的ids。返回第一个param的结果集合
        public static List<string> PageDeleteWithTwoParam<T>(List<T> t, IDbConnection conn, string sql, string companyId)
        {
            int totalCount = t.Count;
            int index = 0;
            List<string> result = new List<string>();
            if (totalCount > 400)
            {
                while (index < totalCount)
                {
                    IEnumerable<T> eachList = t.Skip(index).Take(100);
                    // The sql takes @companyid and @vchs and must return one string column; its
                    // values from every batch are appended in batch order.
                    var tempResult = conn.Query<string>(sql, new { companyid = companyId, vchs = eachList }).ToList();
                    result.AddRange(tempResult);
                    index += 100;
                }
            }
            else
            {
                result = conn.Query<string>(sql, new { companyid = companyId, vchs = t }).ToList();
            }
            return result;
        }
    }
}
