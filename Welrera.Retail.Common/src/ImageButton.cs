using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common {
    /// <summary>
    /// A Button with a plain CLR ImgPath string. It is not a dependency property, so it cannot be a
    /// binding target.
    /// </summary>
    public class ImageButton : Button {

 private string m_imagepath;
        public string ImgPath {
            get { return m_imagepath; }
            set { m_imagepath = value; }
        }
     
    }
}
