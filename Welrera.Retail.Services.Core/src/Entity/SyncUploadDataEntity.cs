/*
 * Groups a list of entities for upload under one ETypeID value.
 */
using System.Collections.Generic;

namespace Welrera.Retail.Services.Core.Entity
{
    public class SyncUploadDataEntity<T> where T:new()
    {
        public string ETypeID { get; set; }

        public List<T> Data { get; set; }

    }
}
