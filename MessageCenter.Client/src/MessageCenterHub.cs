/*
 * Keeps one SignalR hub connection per process to the message center. Connect builds the shared
 * static connection and proxy, starts it, and registers this POS. Callback pushes from the server
 * carry signed JSON; ExcuteSync checks the signature and hands the message, on a background task,
 * to the handler class that MessageCenterManager maps for its type. Register and deregister
 * messages are signed the same way before SendMessage is invoked. ConnectDispose deregisters and
 * tears everything down so a later Connect starts fresh.
 */
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using MessageCenter.Client.MessageClass;
using MessageCenter.Entity;
using MessageCenter.Entity.Enum;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Business;
using MessageCenter.Client.Util;

namespace MessageCenter.Client
{
    public class MessageCenterHub
    {
        private string serverUri { get; set; }
        private string hubName { get; set; }
        public static bool connected = false;
        /// <summary>
        /// Eager singleton. The private constructor reads the server URI and hub name once, so
        /// configuration changes after that are not picked up.
        /// </summary>
        private static readonly MessageCenterHub instance = new MessageCenterHub();
        public static MessageCenterHub Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Static and shared by the single instance; null until Connect runs and null again after
        /// ConnectDispose.
        /// </summary>
        static IHubProxy hubProxy = null;
        static HubConnection connection = null;

        private MessageCenterHub()
        {
            serverUri = SystemConfigurationManager.ServerUri;
            hubName = SystemConfigurationManager.HubName;
        }

        /// <summary>
        /// 连接消息中心服务器
        /// </summary>
        public void Connect()
        {
            if (string.IsNullOrWhiteSpace(serverUri) || string.IsNullOrWhiteSpace(hubName))
            {
                Welrera.Retail.Common.Loger.WriteMessageErrorLog("URI或者HubName不存在！");
                return;
            }

            // Reusing an existing connection means the StateChanged handler is attached only once
            // across repeated Connect calls.
            if (connection == null)
            {
                connection = new HubConnection(serverUri);
                
                connection.StateChanged += state =>
                {
                    // The flag is reset first, so every new state except Connected leaves it
                    // false.
                    connected = false;
                    switch (state.NewState)
                    {
                        case ConnectionState.Disconnected:
                            Loger.WriteMessageErrorLog("消息中心断开连接。。。");
                            break;
                        case ConnectionState.Reconnecting:
                            Loger.WriteMessageErrorLog("消息中心尝试重连。。。");
                            break;
                        case ConnectionState.Connecting:
                            Loger.WriteMessageErrorLog("消息中心尝试首次连接。。。");
                            break;
                        case ConnectionState.Connected:
                            Loger.WriteMessageErrorLog("消息中心已经连接。。。");
                            connected = true;
                            break;
                        default:
                            Loger.WriteMessageErrorLog("消息中心状态改变。。。" + state.NewState.ToString());
                            break;
                    }
                };
            }
            
            if (hubProxy == null)
            {
                hubProxy = connection.CreateHubProxy(hubName);
            }
            // Every inbound push named Callback with a single string argument is routed to
            // ExcuteSync.
            hubProxy.On<string>("Callback", msg =>
            {
                ExcuteSync(msg);
            });

            var task = connection.Start();
            try
            {
                // Blocks the caller for up to 10 seconds. On timeout the start is not cancelled,
                // but registration is skipped.
                if (task.Wait(10000))
                {
                    RegisterClient();
                }
                else
                {
                    Loger.WriteErrorLog("连接消息中心超时");
                    connected = false;
                }
            }
            catch (AggregateException exs)
            {
                foreach (Exception ex in exs.InnerExceptions)
                {
                    Welrera.Retail.Common.Loger.WriteMessageErrorLog("连接消息服务器失败。", ex); //理解：相当于一个一个去处理异常，逻辑更为清晰
                }
                return;
            }
            Welrera.Retail.Common.Loger.WriteMessageInfoLog("连接服务器完成。");

        }

        private void RegisterClient()
        {
            // Registration needs the proxy, a passing ClientUtils.ServerConnected check and a
            // connection in the Connected state; if any of these fails, the method returns without
            // logging.
            if (null == hubProxy || !ClientUtils.ServerConnected() || ConnectionState.Connected != connection.State)
            {
                return;
            }

            var msg = new MessageCenterEntity();
            msg.Type = MessageType.Register;
            // Identifies this client by the current user's POS ID and profile ID.
            msg.UniqueId = CurrentAuthHelper.CurrentUser.PosID;
            msg.ProfileId = CurrentAuthHelper.CurrentUser.ProfileID;
            // Sets AppKey and Sign on msg. Signing must come after every other field is filled,
            // because the signature covers all properties except AppKey and Sign.
            ValidateUtil.GetSign(msg, SystemConfigurationManager.AppKey, SystemConfigurationManager.AppSecretKey);

            var jsonInfo = JsonConvert.SerializeObject(msg);
            Task task = hubProxy.Invoke("SendMessage", jsonInfo);
            
            try
            {
                // Waits with no timeout for the invoke to complete.
                task.Wait();
            }
            catch (AggregateException exs)
            {
                foreach (Exception ex in exs.InnerExceptions)
                {
                    Loger.WriteMessageErrorLog("注册消息客户端失败。", ex); //理解：相当于一个一个去处理异常，逻辑更为清晰
                }
                return;
            }
            Loger.WriteMessageInfoLog("注册客户端完成。");
        }
        
        private void ExcuteSync(string msg)
        {
            if (string.IsNullOrWhiteSpace(msg))
            {
                Loger.WriteMessageErrorLog("接受到的消息为空！");
                return;
            }

            // Pushes that arrive while the connection is not Connected are dropped, not queued.
            if (connection == null || ConnectionState.Connected != connection.State)
            {
                Loger.WriteMessageErrorLog("连接已断开。");
                return;
            }
            
            // Handling runs on a thread-pool task, so the SignalR callback returns at once.
            // Because nothing observes the task, failures are logged inside it.
            Task.Factory.StartNew(() =>
            {
                MessageCenterEntity mentity = null;
                try
                {
                    mentity = JsonConvert.DeserializeObject<MessageCenterEntity>(msg);

                    // 消息签名验证
                    bool pass = ValidateUtil.CheckSign(mentity, SystemConfigurationManager.AppKey, SystemConfigurationManager.AppSecretKey);
                    if (!pass)
                    {
                        Loger.WriteMessageErrorLog(mentity == null ? "消息实体不存在！" : string.Format("消息【{0}】验证失败!", mentity.Type.ToString()));
                        return;
                    }

                    // An unmapped message type throws here and is logged by the general catch
                    // below.
                    Type syncType = MessageCenterManager.GetMessageClassType(mentity.Type);
                    // The mapped class must derive from BaseMessage and have a public
                    // parameterless constructor. That constructor reads the current user, so the
                    // IDs come from whoever is signed in when the push arrives.
                    var mc = (BaseMessage)Activator.CreateInstance(syncType); //动态创建实例   
                    mc.StartSync(); //调用方法
                    Loger.WriteMessageInfoLog(string.Format("处理 [{0}] 消息完成。", mentity.Type.ToString()));
                }
                catch (AggregateException exs)
                {
                    foreach (Exception ex in exs.InnerExceptions)
                    {
                        Welrera.Retail.Common.Loger.WriteMessageErrorLog("处理消息出错。", ex);
                    }
                }
                catch (Exception ex)
                {
                    Welrera.Retail.Common.Loger.WriteMessageErrorLog("处理消息出错 普通异常。", ex);
                }
            });
        }

        /// <summary>
        /// 从消息中心注销
        /// </summary>
        private void DeregisterClient()
        {
            // Same preconditions as RegisterClient.
            if (null == hubProxy || !ClientUtils.ServerConnected() || ConnectionState.Connected != connection.State)
            {
                return;
            }
            var msg = new MessageCenterEntity();
            msg.Type = MessageType.Deregister;
            msg.UniqueId = CurrentAuthHelper.CurrentUser.PosID;
            msg.ProfileId = CurrentAuthHelper.CurrentUser.ProfileID;
            ValidateUtil.GetSign(msg, SystemConfigurationManager.AppKey, SystemConfigurationManager.AppSecretKey);

            var jsonInfo = JsonConvert.SerializeObject(msg);
            Task task = hubProxy.Invoke("SendMessage", jsonInfo);

            try
            {
                // Waits at most 5 seconds so shutdown is not held up by an unresponsive server; a
                // timeout is not treated as an error.
                task.Wait(5000);
            }
            catch (AggregateException exs)
            {
                foreach (Exception ex in exs.InnerExceptions)
                {
                    Welrera.Retail.Common.Loger.WriteMessageErrorLog("注销消息客户端失败。", ex); //理解：相当于一个一个去处理异常，逻辑更为清晰
                }
                return;
            }
            catch (Exception ex)
            {
                Welrera.Retail.Common.Loger.WriteMessageErrorLog("注销消息客户端失败。", ex);
            }

            Loger.WriteMessageInfoLog("注销客户端完成。");
        }

        /// <summary>
        /// 从消息中心注销并关闭连接
        /// </summary>
        public void ConnectDispose()
        {
            if (connection == null)
            {
                return;
            }
            // Deregistration must come before Stop, because it needs the connection still in the
            // Connected state.
            DeregisterClient();
            connection.Stop();
            connection.Dispose();
            // Clearing the statics lets the next Connect build a new connection, proxy and state
            // handler.
            connection = null;
            hubProxy = null;
            connected = false;
        }

    }
}
