// Stand-in for DotNetNuke: the portal's settings, built once per request from the site's pages file
// (~/App_Data/pages.xml) as DotNetNuke builds them from its database.
using System.Collections;
using System.Web;
using System.Xml.Linq;
using DotNetNuke.Entities.Tabs;

namespace DotNetNuke.Entities.Portals
{
    public class PortalSettings
    {
        public ArrayList DesktopTabs = new ArrayList();
        public TabInfo ActiveTab;
        public string Version;
        public int PortalId;

        internal static PortalSettings Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                PortalSettings settings = (PortalSettings)context.Items["PortalSettings"];
                if (settings == null)
                {
                    settings = new PortalSettings();
                    context.Items["PortalSettings"] = settings;
                    settings.Load(context);
                }
                return settings;
            }
        }

        private void Load(HttpContext context)
        {
            XElement portal = XElement.Load(context.Server.MapPath("~/App_Data/pages.xml"));
            Version = (string)portal.Attribute("version");
            PortalId = (int)portal.Attribute("id");
            string skinPath = VirtualPathUtility.ToAbsolute((string)portal.Attribute("skinpath"));
            foreach (XElement page in portal.Descendants("page"))
            {
                TabInfo tab = new TabInfo();
                tab.TabID = (int)page.Attribute("id");
                tab.ParentId = page.Parent.Name == "page" ? (int)page.Parent.Attribute("id") : -1;
                tab.TabName = (string)page.Attribute("name");
                tab.Title = (string)page.Attribute("title") ?? "";
                tab.IsVisible = (bool?)page.Attribute("visible") ?? true;
                tab.IsDeleted = (bool?)page.Attribute("deleted") ?? false;
                tab.IsAdminTab = (bool?)page.Attribute("admin") ?? false;
                tab.IsSuperTab = (bool?)page.Attribute("host") ?? false;
                tab.DisableLink = (bool?)page.Attribute("disablelink") ?? false;
                tab.AuthorizedRoles = (string)page.Attribute("roles") ?? "All Users";
                tab.IconFile = (string)page.Attribute("icon") ?? "";
                tab.HasChildren = page.Element("page") != null;
                tab.FullUrl = VirtualPathUtility.ToAbsolute("~/Default.aspx") + "?tabid=" + tab.TabID;
                tab.SkinPath = skinPath;
                DesktopTabs.Add(tab);
            }
            int tabId;
            ActiveTab = int.TryParse(context.Request.QueryString["tabid"], out tabId) ? new TabController().GetTab(tabId) : null;
            if (ActiveTab == null)
            {
                ActiveTab = (TabInfo)DesktopTabs[0];
            }
        }
    }
}
