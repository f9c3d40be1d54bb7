/*
 * Implements both the online/offline save interface and the storage interface for bills, and each
 * method returns true without reading the bill or writing anywhere.
 */
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Impl.SaveOrder
{
    partial class OnOfflineSaveOrder : IOnOffline<bool, Bill>, IStorage<Bill>
    {
        /// <summary>
        /// Both members return true and store nothing.
        /// </summary>
        public bool OnlineSave(Bill request)
        {
            return true;
        }

        public bool OfflineSave(Bill request)
        {
            return true;
        }

        /// <summary>
        /// The IStorage member ignores its request in the same way.
        /// </summary>
        public bool Save(Bill request)
        {
            return true;
        }
    }
}
