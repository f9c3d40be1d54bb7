namespace Welrera.Retail.Common.ControlExtention
{
    /// <summary>
    /// 条件事件触发器，ConditionalEventTriggerCollection 的元素
    /// </summary>
    public class ConditionalEventTrigger
    {
    }
}
