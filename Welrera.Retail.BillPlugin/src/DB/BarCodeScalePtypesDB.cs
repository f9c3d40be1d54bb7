/*
 * Reads one barcode-scale product row for a company and user code through Dapper, over a
 * connection from DbCreator that is disposed when the using block ends.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using System.Linq;

namespace Welrera.Retail.BillPlugin.DB
{
    public class BarCodeScalePtypesDB
    {
        public BarCodeScalePtypesEntity GetBarCodeScalePtypesEntity(string companyId, string userCode)
        { 
            string sql = "select ID,CompanyId,PtypeId,DepNo,InnerCode,UserCode,Price,Weight from BF_BarCodeScalePtypes where companyid=@companyid and usercode=@usercode";
            using (var cnn = DbCreator.GetOpenConn())
            {
                // All matching rows are read, then the first is kept; null comes back when no row
                // matches.
                var result = cnn.Query<BarCodeScalePtypesEntity>(sql,new { companyid = companyId, usercode = userCode }).ToList().FirstOrDefault();
                return result;
            }
        }
    }
}
