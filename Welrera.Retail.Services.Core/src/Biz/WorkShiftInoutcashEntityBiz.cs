/*
 * Records and reads cash in/out entries for one shift of one company. The constructor fixes the
 * shift id and the company id. Update builds a new entry and Insert writes it, while GetCashEntity
 * reads every entry of that shift joined with the shift's ETypeName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Services.Core.Biz
{
    public class WorkShiftInoutcashEntityBiz
    {
        private string workID = null;
        private string companyID = null;

        public WorkShiftInoutcashEntityBiz(string workId, string companyId)
        {
            this.workID = workId;
            this.companyID = companyId;
        }

        /// <summary>
        /// 更新备用金;
        /// </summary>
        /// <param name="boxMoney"></param>
        /// <param name="inOut"></param>
        /// <returns></returns>
        public bool Update(decimal boxMoney, bool inOut)
        {
            WorkShiftInOutCashEntity entity = new WorkShiftInOutCashEntity();
            entity.ID = Cuid.NewCuid();
            entity.WorkShiftID = workID;
            entity.CompanyID = companyID;
            entity.Type = inOut;
            entity.Cash = boxMoney;
            entity.UploadStatus = '0';
            entity.InOutTime = System.DateTime.Now;

            return Insert(entity);
        }

        /// <summary>
        /// 查询备用金实体;
        /// </summary>
        /// <returns></returns>
        public List<WorkShiftInOutCashEntity> GetCashEntity()
        {
            return GetEntityByWorkID(workID, companyID);
        }

        #region 内部方法

        /// <summary>
        /// 插入数据;
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private bool Insert(WorkShiftInOutCashEntity entity)
        {
            var result = false;

            if (entity == null) return result;

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Returns true only when Dapper.Contrib's Insert reports a positive value; the
                // connection is disposed as soon as the insert ends.
                result = conn.Insert<WorkShiftInOutCashEntity>(entity) > 0;
            }

            return result;
        }
        /// <summary>
        /// 按班次ID查询出入款记录;
        /// </summary>
        /// <param name="workID"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        private List<WorkShiftInOutCashEntity> GetEntityByWorkID(string workID, string companyId)
        {

            var list = new List<WorkShiftInOutCashEntity>();
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // The left join keeps entries whose shift row is missing, with ETypeName left
                // null; only the listed columns are read into each entity.
                var sqlString = "SELECT shift.ETypeName ETypeName, cash.ID, cash.CompanyID, cash.WorkShiftID, cash.Type, cash.Cash, cash.InOutTime, cash.UploadTime, cash.UploadStatus FROM BF_WorkShift_InOutCash cash left join BF_WorkShifts shift on shift.ID=cash.WorkShiftID WHERE cash.CompanyID=@companyID and cash.WorkShiftID=@workid ";
                list = conn.Query<WorkShiftInOutCashEntity>(sqlString, new { companyID = companyId, workid = workID }).ToList();
            }
            return list;

        }



        #endregion


    }
}
