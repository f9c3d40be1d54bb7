/*
 * Stores exception log records in BF_ExceptionLog and tracks their upload status. Callers read
 * pending rows with GetExLogList, insert new ones, and mark batches with BatchUpdateEntity, which
 * reloads each row by ID and writes it back with a new status and time. Every method opens and
 * disposes its own connection.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.Client.DB
{
    public class ExceptionLogDB
    {
        /// <summary>
        /// 获取上传的异常日志
        /// </summary>
        /// <returns>异常日志列表</returns>
        public List<ExceptionLogEntity> GetExLogList()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Only rows whose UploadStatus is 0 or 3 are selected; any other status keeps a
                // row out of the list.
                var query = "select * from BF_ExceptionLog t where (t.UploadStatus = 0 or t.UploadStatus = 3)";

                return conn.Query<ExceptionLogEntity>(query, null).ToList();
            }
        }

        /// <summary>
        /// 保存异常日志
        /// </summary>
        public bool SaveExLogEntity(ExceptionLogEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Insert returns the new row's key, and any value above zero counts as success.
                return conn.Insert(entity) > 0;
            }
        }

        /// <summary>
        ///  更新单条异常日志
        /// </summary>
        public bool UpdateExLogEntity(ExceptionLogEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Update matches the row on the entity's key and returns whether a row was
                // changed.
                return conn.Update(entity);
            }
        }

        /// <summary>
        ///  批量更新上传状态
        /// </summary>
        public void BatchUpdateEntity(List<string> ids, UploadStatusEnum uploadStatus)
        {
            ExceptionLogEntity entity = null;
            using (var conn = DbCreator.GetOpenConn())
            {
                foreach (var id in ids)
                {
                    // The full row is reloaded through GetExLogEntityById, which opens its own
                    // connection, so every column is written back, not just status and time.
                    entity = GetExLogEntityById(id);
                    entity.UploadStatus = (int)uploadStatus;
                    entity.UploadTime = DateTime.Now;
                    // Each row is updated on its own, so rows handled before a later error keep
                    // their new status.
                    conn.Update(entity);
                }
            }
        }

        /// <summary>
        /// 通过ID获取异常信息实体
        /// </summary>
        public ExceptionLogEntity GetExLogEntityById(string Id)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var query = "select * from BF_ExceptionLog t where t.ID = @id";

                return conn.Query<ExceptionLogEntity>(query, new { id = Id }).FirstOrDefault();
            }
        }
    }
}
