/*
 * Writes one event row stamped with the signed-in user's company, work ID, operator ID and name
 * and the local time. The row goes out either on the caller's connection or on one the method
 * opens and disposes itself.
 */
using System;
using System.Data;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 记录操作员的操作事件到 BF_OperatorEventLogs
    /// </summary>
    public static class OperatorEventLogHelper
    {
        /// <summary>
        /// conn 不为 null 时用调用方的连接写入
        /// </summary>
        public static void WriteOperatoEventLog(string description, OperatorEventLogEnum eventType, IDbConnection conn = null)
        {
            var user = CurrentAuthHelper.CurrentUser;
            var entity = new OperatorEventLogEntity
            {
                ID = Cuid.NewCuid(),
                CompanyID = user.CompanyID,
                WorkID = user.WorkId,
                OperatorID = user.UserID,
                OperatorName = user.UserName,
                EventType = eventType,
                EventDescription = description,
                CreateTime = DateTime.Now
            };
            // A supplied connection is used as is and not disposed, so the caller keeps ownership
            // and can fold this write into its own work.
            if (conn != null)
            {
                conn.Insert(entity);
                return;
            }
            using (var newConn = DbCreator.GetOpenConn())
            {
                newConn.Insert(entity);
            }
        }
    }
}
