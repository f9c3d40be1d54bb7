/*
 * Data holder for the company ID, creating operator ID and auth token used by sync.
 */
namespace Welrera.Retail.Services.Core.Biz
{
    public class SyncProfileEntity
    {
        public string CompanyID { get; set; }

        public string CreatorID { get; set; }

        public string AuthToken { get; set; }
    }
}
