using PrivoLor;

namespace SelleNo.Outlook
{
    /// <summary>
    /// Hands out the service of the chosen back-office product.
    /// </summary>
    internal static class ExternalServiceFactory
    {
        internal static IExternalService Create(TBOutlookAddin.Product product, string sitePath)
        {
            if (product == TBOutlookAddin.Product.G4W)
                return new G4WService();

            return new SelleNoService(sitePath);
        }
    }
}
