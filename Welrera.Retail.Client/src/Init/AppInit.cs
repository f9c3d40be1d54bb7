/*
 * Copies the canvas passed to Init into static fields of TipMessageManager, App and
 * PopWindowHelperNew, so all three refer to the same canvas instance afterwards.
 */
using System.Windows.Controls;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.Client.Init
{
    public class AppInit
    {
        public static void Init(Canvas maincanvas)
        {
            InitCanavas(maincanvas);
        }

        static void InitCanavas(Canvas maincanvas)
        {
            TipMessageManager.canvas = maincanvas;
            App.MainCanvas = maincanvas;
            PopWindowHelperNew.MainCanvas = maincanvas;
        }
    }
}
