/*
 * Writes one stored-value fee record with Dapper.Contrib's Insert, which maps the entity type to
 * its table.
 */
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.DB
{
    public class PreStoreFeeDB
    {
        /// <summary>
        /// 插入储值收费金额
        /// </summary>
        /// <param name="entity"></param>
        public void  InsertStoreFee(PreStoreFeeEntity entity)
        {
            using (var cnn = DbCreator.GetOpenConn())
            {
                cnn.Insert(entity);
            }
        }
    }
}
