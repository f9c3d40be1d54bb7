namespace Welrera.Retail.Services.Core
{
    /// <summary>
    /// 接口产品类别，值为AuthParameters.ProductList中产品的ID
    /// </summary>
    public enum ApiProductCategoryEnum
    {
        /// <summary>
        /// 云ERP（appSettings address/key/signkey）
        /// </summary>
        WelreraCrmApi = 19
    }
}
