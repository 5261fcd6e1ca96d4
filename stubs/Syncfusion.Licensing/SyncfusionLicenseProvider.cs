// Stand-in for Syncfusion.Licensing's SyncfusionLicenseProvider (the package is not served). Not the real thing:
// it keeps the key it is given and validates none, so no key passes as a licence here.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal static string LicenseKey { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            LicenseKey = licenseKey;
        }
    }
}
