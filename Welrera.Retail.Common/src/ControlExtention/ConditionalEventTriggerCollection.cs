/*
 * Gives a list of ConditionalEventTrigger items its own non-generic named type.
 */
using System.Collections.Generic;

namespace Welrera.Retail.Common.ControlExtention
{
    public class ConditionalEventTriggerCollection : List<ConditionalEventTrigger>
    {
    }
}
