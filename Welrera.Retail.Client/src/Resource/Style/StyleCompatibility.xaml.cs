/*
 * An empty internal class whose only member is a no-argument constructor; it holds no state or
 * behaviour.
 */
namespace Welrera.Retail.Client.Resource.Style
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    class ResourseNamespaceCompatibility
    {
        public ResourseNamespaceCompatibility()
        {
        }
    }
}
