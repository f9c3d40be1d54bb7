/*
 * Looks up the barcode-scale product entity for one user code, using the company ID supplied at
 * construction. It builds a new DB helper for each call and passes both values straight through.
 */
using Welrera.Retail.Entity;
using Welrera.Retail.BillPlugin.DB;
namespace Welrera.Retail.BillPlugin.Model
{
    public class BarCodeScalePtypesBiz
    {
        private string companyId;
        public string CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }
        public BarCodeScalePtypesBiz(string id)
        {
            companyId = id;
        }
        
        public BarCodeScalePtypesEntity GetBarCodeScalePtypesEntity(string userCode)
        {

            BarCodeScalePtypesDB barCodeScalePtypesDB = new BarCodeScalePtypesDB();
            return barCodeScalePtypesDB.GetBarCodeScalePtypesEntity(companyId, userCode);
        }

    }
}
