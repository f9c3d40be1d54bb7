/*
 * Defines a base entity with a Sync flag, which Bill inherits unchanged.
 */
using System;

namespace Welrera.Retail.Services.Core.Entity
{
    public class Bill:DataEntity
    {

    }
    public class DataEntity
    {
        public Boolean Sync
        {
            get;set;
        }
    }
}
