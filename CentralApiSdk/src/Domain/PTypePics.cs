/*
 * Stores up to five picture slots for one PtypeId, each holding a URL in PicN and a name in
 * PicN_Name.
 */
namespace CentralApiSdk.Domain
{
    public class PTypePics : WelreraObject
    {
        public ulong PtypeId { get; set; }

        public string Pic1 { get; set; }//  图片一的URL

        public string Pic2 { get; set; }//图片二的URL

        public string Pic3 { get; set; }//  图片三的URL

        public string Pic4 { get; set; }//图片四的URL

        public string Pic5 { get; set; }//图片五的URL

        /// <summary>
        /// Each name pairs with the URL of the same number, but nothing keeps the pairs in step.
        /// </summary>
        public string Pic1_Name { get; set; }

        public string Pic2_Name { get; set; }

        public string Pic3_Name { get; set; }

        public string Pic4_Name { get; set; }

        public string Pic5_Name { get; set; }
    }
}
