namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Member values are out of declaration order, for example TrialUser is 0 while FormalUser is
    /// 1. Match on names, since the numbers are what gets stored and sent.
    /// </summary>
    public enum AccountTypeEnum
    {
        /// <summary>
        /// 正式用户
        /// </summary>
        FormalUser = 1,
        /// <summary>
        /// 试用用户
        /// </summary>
        TrialUser = 0,
        /// <summary>
        /// 试用用户:试用过期
        /// </summary>
        TrialUser_Overdue = 6,
        /// <summary>
        /// 试用用户:失效用户
        /// </summary>
        TrialUser_Invalid = 5,
        /// <summary>
        /// 流失用户:到期未续费
        /// </summary>
        LostUser_NotRenew = 2,
        /// <summary>
        /// 流失用户:升级
        /// </summary>
        LostUser_Update = 3,
        /// <summary>
        /// 流失用户:买断退货
        /// </summary>
        LostUser_Refund = 4,
        /// <summary>
        /// 特殊用户
        /// </summary>
        SpecialUser = 7,
        /// <summary>
        /// 暂停用户
        /// </summary>
        SuspensiveUser = 8
    }
}
