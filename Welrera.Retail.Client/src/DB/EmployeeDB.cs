/*
 * Looks up rows of the BF_Employee table and maps them to EmployeeEntity, either by ID or by
 * company ID plus full name. Each lookup opens its own connection from DbCreator, runs a
 * parameterized Dapper query and disposes the connection on return.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using System.Linq;

namespace Welrera.Retail.Client.DB
{
    public class EmployeeDB
    {
        /// <summary>
        /// 获取员工实体
        /// </summary>
        /// <param name="employeeId">员工ID</param>
        /// <returns>员工实体</returns>
        public EmployeeEntity GetEmployeeDBEntity(ulong employeeId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // FirstOrDefault yields null when no row has this ID.
                return conn.Query<EmployeeEntity>("Select * From BF_Employee Where ID=@ID",
                new
                {
                    @ID = employeeId
                }).FirstOrDefault();
            }
        }

        public EmployeeEntity GetEmployeeDBEntity(string companyId, string fullName)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // If several employees share the company and full name, only the first row is
                // returned; with no ORDER BY, the database decides which one.
                return conn.Query<EmployeeEntity>("Select * From BF_Employee Where companyid=@companyId and fullname=@fullname",
                new
                {
                    @companyId = companyId,
                    @fullname = fullName
                }).FirstOrDefault();
            }
        }
    }
}
