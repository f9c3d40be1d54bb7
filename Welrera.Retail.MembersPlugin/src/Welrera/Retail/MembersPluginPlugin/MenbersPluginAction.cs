/*
 * Keyboard action that, when triggered, switches the main view to a new member list.
 */
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.MembersPlugin.View;
using Welrera.Retail.MembersPlugin.ViewModel;
using System;

namespace Welrera.Retail.MembersPluginPlugin
{
    /// <summary>
    /// 会员插件
    /// </summary>
    public class MenbersPluginAction : BaseAction
    {
        #region 构造函数

        public MenbersPluginAction()
        {
            // Each invocation builds a fresh MemberListNew titled "会员管理" and sends it in a
            // ChangeView message.
            Action = new Action<Object>(UI =>
            {
                var entity = new ChangeViewEntity();
                entity.View = new MemberListNew();
                entity.Name = "会员管理";
                MessagerManager.SendMessage(new MainMessage
                {
                    Type = MessageType.ChangeView,
                    Sender = entity
                });
            });
        }

        #endregion
    }
}
