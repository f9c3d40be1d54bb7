/*
 * Base class for the message handlers. The constructor copies the company, token, store and POS
 * IDs from the current signed-in user. StartSync checks the company and token, then builds the
 * shared SyncFactory that subclasses use after calling base.StartSync.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Biz;
using System;

namespace MessageCenter.Client
{
    public class BaseMessage : IMessage
    {
        private string companyId;
        public string CompanyId
        {
            get { return companyId; }
            set { companyId = value; }
        }

        private string token;
        public string Token
        {
            get { return token;}
            set { token = value;}
        }

        protected BaseMessage()
        {
            companyId = CurrentAuthHelper.CurrentUser.CompanyID;
            token = CurrentAuthHelper.CurrentUser.AuthToken;
            storeId = CurrentAuthHelper.CurrentUser.StoreID;
            posId = CurrentAuthHelper.CurrentUser.PosID;
        }

        public virtual void StartSync()
        {
            if (string.IsNullOrWhiteSpace(companyId) || string.IsNullOrWhiteSpace(token))
            {
                throw new Exception( "初始化消息类型基类出错!");
            }
            // Subclasses can only use fac after this line runs, so an override must call
            // base.StartSync first.
            fac = new SyncFactory(companyId, token);
        }

        protected SyncFactory fac = null;
        protected string storeId = null;
        protected string posId = null;
    }
}
