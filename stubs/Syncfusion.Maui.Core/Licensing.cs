// Stand-in for the Syncfusion.Licensing package: licence registration (Syncfusion.Licensing.SyncfusionLicenseProvider).
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>The stand-in controls need no licence: the key is accepted and not used.</summary>
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
