/*
 * Plain data of one package: the price is kept as text, and TotalAssets is a count.
 */
namespace ToolRegister.Model
{
    /// <summary>
    /// A subscription package on offer.
    /// </summary>
    public class ToolPackage
    {
        public int ToolAppPackageID { get; set; }
        public string PackageNameID { get; set; }
        public string PackageDisplayName { get; set; }
        public string PackagePrice { get; set; }
        public int TotalAssets { get; set; }
        public bool IsVisible { get; set; }
    }
}
