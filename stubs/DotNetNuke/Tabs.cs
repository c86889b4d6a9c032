// Stand-in for DotNetNuke: a page of the portal and the look-up of a page by its id.
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Entities.Tabs
{
    public class TabInfo
    {
        public int TabID;
        public int ParentId;
        public string TabName;
        public string Title;
        public bool IsVisible;
        public bool IsDeleted;
        public bool IsAdminTab;
        public bool IsSuperTab;
        public string AuthorizedRoles;
        public string FullUrl;
        public bool HasChildren;
        public bool DisableLink;
        public string IconFile;
        public string SkinPath;
    }

    public class TabController
    {
        public TabInfo GetTab(int tabId)
        {
            foreach (TabInfo tab in PortalSettings.Current.DesktopTabs)
            {
                if (tab.TabID == tabId)
                {
                    return tab;
                }
            }
            return null;
        }
    }
}
