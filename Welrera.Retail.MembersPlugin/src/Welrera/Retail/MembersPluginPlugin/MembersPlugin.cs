/*
 * Plugin entry that registers a keyboard action and the MemberListNew window type on construction,
 * then exposes a member list view to the host. The view is created only by Init or ChangeVisible,
 * each replacing it with a fresh MemberListNew, so View is null until one of them runs. Icons are
 * loaded from an Icon folder beside the plugin assembly.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Model;
using Welrera.Retail.MembersPlugin.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Welrera.Retail.MembersPluginPlugin
{
    public class MembersPlugin : IPlugin
    {
        public MembersPlugin()
        {
            // Registered under the same display name that the Name property returns.
            KeyboardManager.Instance.DoRegisterAction(new MenbersPluginAction(), "会员");

            PluginWindowHelper.Regist("MemberListNew", typeof(MemberListNew));
        }

        public string Name
        {
            get { return "会员"; }

        }

        public ImageSource Icon
        {
            get
            {
                // Resolved from the folder of the executing assembly rather than the working
                // directory.
                var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Icon\\icon.png";
                return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
            }
        }

        private FrameworkElement view;

        public FrameworkElement View
        {
            get { return view; }
        }

        public void ReceiveMessage(object param)
        {
        }

        public void Init()
        {
            this.view = new MemberListNew();
        }

        public PluginType Type
        {
            get { return PluginType.ExtendedPlugIn; }
        }

        public IList<PluginFunc> Funcs
        {
            // Returns a new, empty list on every call.
            get
            {
                var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Icon\\searchmember.png";
                var image = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));

                List<PluginFunc> pluginFuncs = new List<PluginFunc>();
                return pluginFuncs;
            }
        }

        /// <summary>
        /// Opens a fresh member list titled "会员查询" by sending a ChangeView message.
        /// </summary>
        void MemberList()
        {
            var entity = new ChangeViewEntity();
            entity.Name = "会员查询";
            entity.View = new MemberListNew();
            MessagerManager.SendMessage(new MainMessage
            {
                Type = MessageType.ChangeView,
                Sender = entity
            });
        }

        public int Index
        {
            get { return 1; }
        }

        public string PluginUniqueMark
        {
            get { return "MembersPlugin"; }
        }

        /// <summary>
        /// Replaces the view with a new MemberListNew, dropping any state the previous instance
        /// held.
        /// </summary>
        public void ChangeVisible(FrameworkElement fe = null)
        {
            this.view = new MemberListNew();
        }
    }
}
