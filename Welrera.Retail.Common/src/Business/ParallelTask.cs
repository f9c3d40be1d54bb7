/*
 * Runs a batch function over an input list in groups of _groupCount items, with at most
 * _maxThreadCount groups at a time. Each group's results are merged into one list under a shared
 * lock. Result order follows the order in which groups finish, not input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
namespace Welrera.Retail.Common.Business
{
    /// <summary>
    /// 并行任务
    /// </summary>
    public class ParallelTask
    {
        /// <summary>
        /// These settings are public and static, so a change affects every later call in the
        /// process.
        /// </summary>
        public static int _groupCount = 10;

        public static int _maxThreadCount = 2;

        public static object _object = new object();
        /// <summary>
        /// 并行组批量执行任务
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <param name="pars"></param>
        /// <returns></returns>
        public static IList<T> Exec<P, T>(Func<IList<P>, IList<T>> func, IList<P> pars)
        {
            // Null or empty input returns an empty list without calling func.
            if (pars == null || !pars.Any()) return new List<T>();

            var resultData = new List<T>();
            //预处理分组
            var parGroups = BuildGroup(pars);

            // An exception thrown by func surfaces from Parallel.ForEach wrapped in an
            // AggregateException.
            Parallel.ForEach(parGroups, new ParallelOptions { MaxDegreeOfParallelism = _maxThreadCount }, p =>
            {
                var data = func(p);
                AddRange(resultData, data);
            });

            return resultData;
        }

        public static void AddRange<T>(List<T> resultData, IList<T> data)
        {
            // List<T> is not thread-safe, so the parallel group callbacks append one at a time.
            lock (_object)
            {
                resultData.AddRange(data);
            }
        }

        /// <summary>
        ///  分组
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <param name="pars"></param>
        /// <returns></returns>
        public static IList<IList<P>> BuildGroup<P>(IList<P> pars)
        {
            IList<IList<P>> parGroups = new List<IList<P>>();
            for (int i = 0; i < pars.Count; i++)
            {
                // A new group starts at every multiple of _groupCount; with 10, 25 items become
                // groups of 10, 10 and 5.
                if (i % _groupCount == 0)
                {
                    IList<P> pList = new List<P>();
                    parGroups.Add(pList);
                    pList.Add(pars[i]);
                }
                else
                {
                    parGroups[parGroups.Count - 1].Add(pars[i]);
                }
            }
            return parGroups;
        }
    }
}
