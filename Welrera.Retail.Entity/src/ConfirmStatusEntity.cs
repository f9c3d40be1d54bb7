/*
 * Unmapped id-and-name pair for listing confirm statuses.
 */
using System;

namespace Welrera.Retail.Entity
{
    public class ConfirmStatusEntity
    {
        public Int32 ID { get; set; }
        public string StatusName { get; set; }
    }
}
