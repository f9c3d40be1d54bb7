/*
 * Describes one returned file: its key, template and style names, URL and token.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class ResponseItem : WelreraObject
    {
        public UInt64 FileKey { set; get; }
        public string TemplateName { set; get; }
        public string StyleName { set; get; }
        public string FileUrl { set; get; }
        public string FileToken { set; get; }
    }
}
