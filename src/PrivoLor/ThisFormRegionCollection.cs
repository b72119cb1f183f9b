namespace PrivoLor
{
    /// <summary>
    /// The add-in's form regions; it declares none.
    /// </summary>
    internal sealed partial class ThisFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollection
    {
        public ThisFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list)
            : base(list)
        {
        }
    }
}
