// Stand-in for DotNetNuke: the base of a skin object, the role check, the resource look-up, the
// module look-up (the example portal has no modules) and the handling of a control's error.
using System;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;

namespace DotNetNuke.UI.Skins
{
    public class NavObjectBase : UserControl
    {
        public DotNetNuke.Entities.Portals.PortalSettings PortalSettings
        {
            get { return DotNetNuke.Entities.Portals.PortalSettings.Current; }
        }
    }
}

namespace DotNetNuke.Security
{
    public class PortalSecurity
    {
        public static bool IsInRoles(string roles)
        {
            System.Security.Principal.IPrincipal user = HttpContext.Current.User;
            bool signedIn = user != null && user.Identity.IsAuthenticated;
            foreach (string role in roles.Split(';'))
            {
                if (role == "All Users" || (role == "Unauthenticated Users" && !signedIn) || (signedIn && role != "" && user.IsInRole(role)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

namespace DotNetNuke.Services.Localization
{
    public class Localization
    {
        public string CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentCulture.Name; }
        }

        public static string GetResourceFile(Control control, string fileName)
        {
            return control.TemplateSourceDirectory + "/App_LocalResources/" + fileName;
        }

        public static string GetString(string key, string resourceFile)
        {
            XElement resources = XElement.Load(HttpContext.Current.Server.MapPath(resourceFile + ".resx"));
            foreach (XElement data in resources.Elements("data"))
            {
                if ((string)data.Attribute("name") == key + ".Text")
                {
                    return (string)data.Element("value");
                }
            }
            return null;
        }
    }
}

namespace DotNetNuke.Entities.Modules
{
    public class ModuleInfo
    {
    }

    public class ModuleController
    {
        public ModuleInfo GetModuleByDefinition(int portalId, string friendlyName)
        {
            return null;
        }
    }
}

namespace DotNetNuke.Services.Exceptions
{
    public static class Exceptions
    {
        public static void ProcessModuleLoadException(Control ctrl, Exception exc)
        {
            // Only writes the exception to standard error, whereas DotNetNuke records it in its
            // event log before showing the message.
            Console.Error.WriteLine(exc);
            ctrl.Controls.Add(new LiteralControl("<div class=\"dnnFormMessage dnnFormError\">Error: this part of the page is currently unavailable.</div>"));
        }
    }
}
