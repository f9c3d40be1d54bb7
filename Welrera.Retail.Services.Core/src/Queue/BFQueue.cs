/*
 * Declares the class BFQueue, which has no members.
 */
using System.Collections.Generic;

namespace Welrera.Retail.Services.Core.Queue
{
    public class BFQueue
    {
    }
}
