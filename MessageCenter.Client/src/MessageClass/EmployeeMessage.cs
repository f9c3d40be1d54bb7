/*
 * Handles EmployeeSync pushes by passing an EmployeeBiz for the current company and token to the
 * shared factory.
 */
using Welrera.Retail.Services.Core.Biz;


namespace MessageCenter.Client.MessageClass
{
    public class EmployeeMessage : BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            EmployeeBiz employee = new EmployeeBiz(base.CompanyId, base.Token, null);
            fac.SyncData(employee, true);
        }
    }
}
