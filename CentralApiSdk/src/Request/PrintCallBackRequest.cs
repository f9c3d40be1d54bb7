/*
 * Passes a numeric FileKey and an AccessToken to central.print.printcallback, expecting a
 * PrintCallBackResponse.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class PrintCallBackRequest : BaseWelreraRequest<PrintCallBackResponse>
    {
        public ulong FileKey { get; set; }

        public string AccessToken { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            // FileKey is a ulong and cannot be null, so a key that was never set is passed to Add
            // as 0.
            textParams.Add("filekey", this.FileKey);
            textParams.Add("accesstoken", this.AccessToken);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.print.printcallback";
        }
    }

}
