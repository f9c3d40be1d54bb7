/*
 * Unmapped holder for three integer order counts.
 */
using System;

namespace Welrera.Retail.Entity
{
    public class NoticesOrderCountEntity
    {
        public Int32 NoticeOrderCount { get; set; }
        public Int32 InOutOrderCount { get; set; }
        public Int32 AllotOrderCount { get; set; }
    }
}
