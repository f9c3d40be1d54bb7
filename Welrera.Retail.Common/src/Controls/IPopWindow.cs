/*
 * An empty class with no members and no state.
 */
namespace Welrera.Retail.Common.Controls
{
    public class IPopWindow
    {
    }
}
