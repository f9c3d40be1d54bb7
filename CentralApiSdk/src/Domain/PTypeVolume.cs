/*
 * Holds size data for one PtypeId and its unit.
 */
namespace CentralApiSdk.Domain
{
    public class PTypeVolume : WelreraObject
    {
        public ulong PtypeId { get; set; }

        public int Unit { get; set; }//主计量单位编码

        /// <summary>
        /// Stored on its own, not computed from Length, Width and Height.
        /// </summary>
        public decimal Volume { get; set; }//体积

        public decimal Length { get; set; }//长度

        public decimal Width { get; set; }//宽度

        public decimal Height { get; set; }//高度
    }
}
