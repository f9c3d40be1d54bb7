/*
 * Builds the parameters for central.print.printservice from Template, StyleName, ReportType and
 * Action, with ReportServiceResponse as the result type.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class ReportServiceRequest : BaseWelreraRequest<ReportServiceResponse>
    {
        public string Template { get; set; }

        public string StyleName { get; set; }

        public byte ReportType { get; set; }

        public string Action { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            textParams.Add("template", this.Template);
            textParams.Add("stylename", this.StyleName);
            // ReportType is a byte, so its values run from 0 to 255, and it is handed to Add with
            // no range check here.
            textParams.Add("reporttype", this.ReportType);
            textParams.Add("action", this.Action);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.print.printservice";
        }
    }
}
