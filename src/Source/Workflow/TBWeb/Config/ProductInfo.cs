namespace Topobase.Config
{
    /// <summary>
    /// Const values are compiled into every caller that uses them.
    /// </summary>
    public static class ProductInfo
    {
        // Product name, logged by log4net as global property PRODUCT.
        public const string WebProductName = "Topobase Web";
    }
}
