namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Id paired with its tenant for basic-info queries.
    /// </summary>
    public class BasicInfoEntity : WelreraObject
    {
        /// <summary>
        ///  查询编号  
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        ///   租户编号    
        /// </summary>
        public ulong ProfileId { get; set; }


    }
}
