// Stand-ins for OLE's stdole.IPictureDisp and ClickOnce's ApplicationDeployment, which Mono's
// System.Deployment lacks. The add-in is never network deployed here.
using System;

namespace stdole
{
    public interface IPictureDisp { }
}

namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        public static bool IsNetworkDeployed { get { return false; } }
        public static ApplicationDeployment CurrentDeployment { get { throw new InvalidOperationException("Not network deployed."); } }
        public Version CurrentVersion { get { return null; } }
    }
}
