namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 会员卡消费结算 
    /// <para>2018-01-12 修改种类提成测算和结算</para>
    /// </summary>
    public class VipCardSettleNumberEntity
    {
    }
}
