/*
 * Exception whose Message override returns the base message unchanged.
 */
using System;

namespace Welrera.Retail.Common.Exceptions
{
    public class UnAuthException : Exception
    {
        public override string Message
        {
            get
            {
                return base.Message;
            }
        }
    }
}
