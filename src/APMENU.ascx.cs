/*
 * Builds the HTML for a DotNetNuke skin navigation menu and adds the scripts and styles it needs.
 * Page_Load reads the current culture and looks up a module definition. When MenuType is 0 it
 * calls AddJs, and then it always renders the markup into ltContent. The markup is either a single
 * select list of pages or nested ul/li lists. DefaultRootMenuRead and the recursive
 * DefaultChildMenuRead build it by filtering PortalSettings.DesktopTabs, and helpers climb parent
 * chains through the shared TabController tc to get levels, ancestry and current-page classes.
 * AddJs adds each library once per request through HttpContext.Current.Items flags. It builds the
 * effect script from localized resource templates by replacing bracketed placeholders.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace APMENU
{
    /// <summary>
    /// Skin object derived from NavObjectBase. PortalSettings, Request, Page and ResolveUrl all
    /// come from the inherited control chain, and every public property below only sets a value
    /// that Page_Load later reads.
    /// </summary>
    public class APMENU : DotNetNuke.UI.Skins.NavObjectBase
    {
        /// <summary>
        /// Receives script library tags from AddJs: the easing script, and menupublic.js when the
        /// page has a control with ID "CSS".
        /// </summary>
        protected PlaceHolder phScriptLib;
        /// <summary>
        /// Receives the inline effect script built in AddJs. It stays empty when IsHasEffect is
        /// false, or when the accordion or dropdown mode makes AddJs return early.
        /// </summary>
        protected PlaceHolder phScripts;
        /// <summary>
        /// Holds the whole menu markup returned by DefaultRootMenuRead. This is the only place the
        /// page shows the menu, in both list and dropdown modes.
        /// </summary>
        protected Literal ltContent;
        /// <summary>
        /// Made visible by AddJs only when IsAccordionEffect is true, and hidden for the normal
        /// list menu. The dropdown path returns before either assignment, so its visibility stays
        /// as declared in the markup.
        /// </summary>
        protected Panel plAccordion;
        /// <summary>
        /// Switched on only in the dropdown branch of DefaultRootMenuRead. No code here hides it,
        /// so its default visibility comes from the markup.
        /// </summary>
        protected Panel plDropdownMenu;

        #region "Manual editable Menu Properties"
        
        /// <summary>
        /// When true, AddJs adds a compatibility meta tag, a Bootstrap stylesheet and two script
        /// tags for old Internet Explorer, once per request. This happens only when AddJs runs,
        /// which means MenuType 0.
        /// </summary>
        public bool UseBootstrap
        {
            get { return _UseBootstrap; }
            set { _UseBootstrap = value; }
        }
        /// <summary>
        /// An empty value makes AddJs link a Bootstrap stylesheet from a CDN. Any other value is
        /// appended directly to the active tab's SkinPath, so it must be a path relative to the
        /// skin folder.
        /// </summary>
        public string bootstrapcss
        {
            get { return _bootstrapcss; }
            set { _bootstrapcss = value; }
        }      
        public string AccordionAnimation
        {
            get { return _AccordionAnimation; }
            set { _AccordionAnimation = value; }
        }
        public string AccordionEvent
        {
            get { return _AccordionEvent; }
            set { _AccordionEvent = value; }
        }
        /// <summary>
        /// When true, AddJs shows plAccordion and returns before menupublic.js and the effect
        /// script are added. Child lists also skip the div wrapper even in div mode.
        /// </summary>
        public bool IsAccordionEffect
        {
            get { return _IsAccordionEffect; }
            set { _IsAccordionEffect = value; }
        }
        /// <summary>
        /// This and the next three flags are read only in the custom-effect branch of AddJs. Each
        /// keeps or cuts one marked block of the template. When all four are false, AddJs also
        /// forces CustomIsAnimation to false.
        /// </summary>
        public bool IsUseMainTextAnimation
        {
            get { return _IsUseMainTextAnimation; }
            set { _IsUseMainTextAnimation = value; }
        }
        public bool IsUseMainBgAnimation
        {
            get { return _IsUseMainBgAnimation; }
            set { _IsUseMainBgAnimation = value; }
        }
        public bool IsUseSubTextAnimation
        {
            get { return _IsUseSubTextAnimation; }
            set { _IsUseSubTextAnimation = value; }
        }
        public bool IsUseSubBgAnimation
        {
            get { return _IsUseSubBgAnimation; }
            set { _IsUseSubBgAnimation = value; }
        }
        /// <summary>
        /// Controls whether AddJs writes any inline effect script to phScripts.
        /// </summary>
        public bool IsHasEffect
        {
            get { return _IsHasEffect; }
            set { _IsHasEffect = value; }
        }      
        /// <summary>
        /// The five timing values below are substituted as plain text into the custom template's
        /// placeholders. No range check is made, so a negative or zero value reaches the script
        /// verbatim.
        /// </summary>
        public int CustomLavaLampSlidingSpeed
        {
            get { return _CustomLavaLampSlidingSpeed; }
            set { _CustomLavaLampSlidingSpeed = value; }
        }
        public int CustomSubMenuDisplayDelaySpeed
        {
            get { return _CustomSubMenuDisplayDelaySpeed; }
            set { _CustomSubMenuDisplayDelaySpeed = value; }
        }
        public int CustomSubMenuDisplayAnimationSpeed
        {
            get { return _CustomSubMenuDisplayAnimationSpeed; }
            set { _CustomSubMenuDisplayAnimationSpeed = value; }
        }
        public int CustomSubMenuHiddenDelaySpeed
        {
            get { return _CustomSubMenuHiddenDelaySpeed; }
            set { _CustomSubMenuHiddenDelaySpeed = value; }
        }
        public int CustomSubMenuHiddenAnimationSpeed
        {
            get { return _CustomSubMenuHiddenAnimationSpeed; }
            set { _CustomSubMenuHiddenAnimationSpeed = value; }
        }
        /// <summary>
        /// Can be overwritten to false by AddJs during the request. This happens when all four
        /// IsUse… flags are off, whatever value was set here.
        /// </summary>
        public bool CustomIsAnimation
        {
            get { return _CustomIsAnimation; }
            set { _CustomIsAnimation = value; }
        }
        /// <summary>
        /// This and the related custom colours and fade speeds are substituted only when
        /// CustomIsAnimation is still true at that point in AddJs. Otherwise the whole
        /// [CustomIsAnimation] block is cut from the template.
        /// </summary>
        public string CustomMainAnimationColor
        {
            get { return _CustomMainAnimationColor; }
            set { _CustomMainAnimationColor = value; }
        }
        public string CustomMainAnimationBgColor
        {
            get { return _CustomMainAnimationBgColor; }
            set { _CustomMainAnimationBgColor = value; }
        }
        public string CustomMainDefaultColor
        {
            get { return _CustomMainDefaultColor; }
            set { _CustomMainDefaultColor = value; }
        }
        public string CustomMainDefaultBgColor
        {
            get { return _CustomMainDefaultBgColor; }
            set { _CustomMainDefaultBgColor = value; }
        }
        public string CustomSubAnimationColor
        {
            get { return _CustomSubAnimationColor; }
            set { _CustomSubAnimationColor = value; }
        }
        public string CustomSubAnimationBgColor
        {
            get { return _CustomSubAnimationBgColor; }
            set { _CustomSubAnimationBgColor = value; }
        }
        public string CustomSubDefaultColor
        {
            get { return _CustomSubDefaultColor; }
            set { _CustomSubDefaultColor = value; }
        }
        public string CustomSubDefaultBgColor
        {
            get { return _CustomSubDefaultBgColor; }
            set { _CustomSubDefaultBgColor = value; }       
        }
        public int CustomMainFadeInSpeed
        {
            get { return _CustomMainFadeInSpeed; }
            set { _CustomMainFadeInSpeed = value; }
        }
        public int CustomMainFadeOutSpeed
        {
            get { return _CustomMainFadeOutSpeed; }
            set { _CustomMainFadeOutSpeed = value; }
        }
        public int CustomSubFadeInSpeed
        {
            get { return _CustomSubFadeInSpeed; }
            set { _CustomSubFadeInSpeed = value; }
        }
        public int CustomSubFadeOutSpeed
        {
            get { return _CustomSubFadeOutSpeed; }
            set { _CustomSubFadeOutSpeed = value; }
        }
        /// <summary>
        /// Only the exact string "H" selects the "Horizontal" resource template. Any other value,
        /// including lowercase "h", selects "Vertical".
        /// </summary>
        public string VerticalOrHorizontal
        {
            get { return _VerticalOrHorizontal; }
            set { _VerticalOrHorizontal = value; }
        }
        /// <summary>
        /// Picks the custom template path in AddJs instead of the numbered Animation template. It
        /// also makes IsDivMode return true, which changes how child lists are wrapped.
        /// </summary>
        public bool IsCustomEffect
        {
            get { return _IsCustomEffect; }
            set { _IsCustomEffect = value; }       
        }     
        /// <summary>
        /// When true and the tab's Title is not blank, a menu label is rendered as separate name
        /// and title spans. Otherwise only the icon and TabName appear.
        /// </summary>
        public bool IsDisplayPageTitle
        {
            get { return _IsDisplayPageTitle; }
            set { _IsDisplayPageTitle = value; }
        }
        /// <summary>
        /// 0 is the only value that runs AddJs. 1 renders the root wrapper without id attributes
        /// and enables the collapsing rules in HtmlModeHandler. Any other value renders with ids
        /// but adds no scripts.
        /// </summary>
        public int MenuType
        {    
            get { return _menutype; }
            set { _menutype = value; }        
        }      
        /// <summary>
        /// This and the next three colours are used only by the non-custom template path in AddJs,
        /// for the [Child…] and [Main…] placeholders.
        /// </summary>
        public string ChildDefaultColor
        {
            get { return _childdefaultcolor; }
            set { _childdefaultcolor = value; }       
        }
        public string ChildAnimationColor
        {
            get { return _childanimationcolor; }
            set { _childanimationcolor = value; }       
        }
        public string MainDefaultColor
        {
            get { return _maindefaultcolor; }
            set { _maindefaultcolor = value; }        
        }
        public string MainAnimationColor
        {
            get { return _mainanimationcolor; }
            set { _mainanimationcolor = value; }
        }
        /// <summary>
        /// Chooses the resource template in GetAnimationType: 1–14 map to menu1–menu14, 15 maps to
        /// clickevent, and anything else falls back to menu1. In IsDivMode, 1 and 2 mean plain ul
        /// children and every other value means div-wrapped children.
        /// </summary>
        public int Animation
        {
            get { return _animation; }
            set { _animation = value; }
        }      
        /// <summary>
        /// One TabController per control instance. All of the ancestry walks below share it, and
        /// each GetTab call is a separate lookup.
        /// </summary>
        private DotNetNuke.Entities.Tabs.TabController tc = new DotNetNuke.Entities.Tabs.TabController();
        /// <summary>
        /// When true, each root item is put before the items already built, so root order is
        /// reversed. The order of children inside each item is not changed.
        /// </summary>
        public bool IsRightToLeft
        {
            get { return _righttoleft; }
            set { _righttoleft = value; }        
        }      
        /// <summary>
        /// Used as the wrapper id and class, as the prefix of the "_ul" and "select_" classes, and
        /// as the [MenuName] value in the effect templates. Script and markup therefore stay tied
        /// to the same name.
        /// </summary>
        public string MenuName
        {
            get { return _menuname; }
            set { _menuname = value; }
        }
        /// <summary>
        /// Kept as a string and parsed with Convert.ToInt32 at every use. A non-numeric value
        /// throws. "0" means root pages, and larger numbers pick deeper levels below the active
        /// page's ancestors.
        /// </summary>
        public string PageLevel
        {
            get { return _pagelevel; }
            set { _pagelevel = value; }
        }
        /// <summary>
        /// When false, only the selected level is rendered and DefaultChildMenuRead is never
        /// called.
        /// </summary>
        public bool IsDisplayChild
        {
            get { return _displaychild; }
            set { _displaychild = value; }
        }
        /// <summary>
        /// When true, the root items are the direct children of the active page and PageLevel is
        /// ignored when choosing them.
        /// </summary>
        public bool IsCurrentChildMode
        {
            get { return _iscurrentchildMode; }
            set { _iscurrentchildMode = value; }
        }
        /// <summary>
        /// Matters only when MenuType is 1. False hides child items that are not near the active
        /// page's path (see HtmlModeHandler).
        /// </summary>
        public bool HtmlMode_IsExpandAll
        {
            get { return _htmlmode_isexpandall; }
            set { _htmlmode_isexpandall = value; }
        }
        /// <summary>
        /// Switches DefaultRootMenuRead to a select list of all eligible pages. It also makes AddJs
        /// stop after the easing script.
        /// </summary>
        public bool IsDropdownMenu
        {
            get { return _IsDropdownMenu; }
            set { _IsDropdownMenu = value; }
        }

      #endregion

      #region "Private Field Properties"

        private bool _righttoleft;
        private bool _iscurrentchildMode;
        private int _menutype;
        private bool _IsDisplayPageTitle;
        private bool _IsCustomEffect;
        private bool _IsDropdownMenu;
        /// <summary>
        /// CSS class names written onto menu anchors and items. The first marks normal anchors, the
        /// second marks anchors on the active path, and the third is appended to every "subcurrent"
        /// item.
        /// </summary>
        private string coloreditor_textdefault = "coloreditor_selector1";
        private string coloreditor_textselected = "coloreditor_selector3";
        private string coloreditor_selectedbackground = "coloreditor_selector11";     
        private string _menuname = "apmenu";
        private string _pagelevel = "0";
        private bool _displaychild = true;
        private int _animation = 1;
        private string _childdefaultcolor = "#FFFFFF";
        private string _childanimationcolor = "#000000";
        private string _maindefaultcolor = "#FFFFFF";
        private string _mainanimationcolor = "#000000";
        private string currentlanguages="en-US";
        /// <summary>
        /// Default true, so the effect script is written unless a skin turns it off.
        /// </summary>
        private bool _IsHasEffect = true;            
        private bool _htmlmode_isexpandall = true;
        /// <summary>
        /// Default "H" selects the horizontal custom template.
        /// </summary>
        private string _VerticalOrHorizontal = "H";
        /// <summary>
        /// Set to true by LoadIsInstallTabController when a module with the definition
        /// "TabController" exists in the portal. Nothing resets it during the request.
        /// </summary>
        private bool IsInstallTabController = false;  

        /// <summary>
        /// Default colours and speeds for the custom template, used when the skin sets none.
        /// </summary>
        private string _CustomMainAnimationColor = "#FFFFFF";
        private string _CustomMainAnimationBgColor = "#0000FF";
        private string _CustomMainDefaultColor = "#000000";
        private string _CustomMainDefaultBgColor = "#FFFF00";
        private string _CustomSubAnimationColor = "#FFFFFF";
        private string _CustomSubAnimationBgColor = "#0000FF";
        private string _CustomSubDefaultColor = "#000000";
        private string _CustomSubDefaultBgColor = "#FFFF00";
        private int _CustomMainFadeInSpeed = 500;
        private int _CustomMainFadeOutSpeed = 200;
        private int _CustomSubFadeInSpeed = 500;
        private int _CustomSubFadeOutSpeed = 200;
        private bool _CustomIsAnimation = true;
        private int _CustomSubMenuDisplayDelaySpeed = 150;
        private int _CustomSubMenuDisplayAnimationSpeed = 200;
        private int _CustomSubMenuHiddenDelaySpeed = 50;
        private int _CustomSubMenuHiddenAnimationSpeed = 150;
        private int _CustomLavaLampSlidingSpeed = 400;

        private bool _IsUseMainTextAnimation = true;
        private bool _IsUseMainBgAnimation = true;
        private bool _IsUseSubTextAnimation = true;
        private bool _IsUseSubBgAnimation = true;

        /// <summary>
        /// Defaults for the accordion settings; the accordion itself is off by default.
        /// </summary>
        private string _AccordionEvent="mouseover";
        private string _AccordionAnimation = "slide";
        private bool _IsAccordionEffect = false;

        /// <summary>
        /// Empty by default, so with UseBootstrap on the CDN stylesheet is linked rather than a
        /// skin file.
        /// </summary>
        private string _bootstrapcss = "";
        private bool _UseBootstrap = false;
      #endregion

      #region "Page Load event"
        /// <summary>
        /// The order matters. Scripts are added before the markup is built, and because AddJs
        /// catches its own exceptions, a failure there still leaves ltContent filled with the menu.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A new Localization instance provides the request's current culture name, which is
            // stored in currentlanguages.
            DotNetNuke.Services.Localization.Localization l = new DotNetNuke.Services.Localization.Localization();
            currentlanguages = l.CurrentCulture;
            LoadIsInstallTabController();
            // Only MenuType 0 gets the scripts and styles. Other types render markup alone.
            if (MenuType == 0)
            {
                AddJs();
            }    
            ltContent.Text = DefaultRootMenuRead();
        }
        #endregion
        
        #region "Root Menu"
        /// <summary>
        /// Returns the complete menu HTML as one string. In dropdown mode it is a select inside a
        /// div. Otherwise it is a ul of the chosen level with nested children, or an empty string
        /// when no item qualifies.
        /// </summary>
        private string DefaultRootMenuRead()
        {
            string OneTab = "";

            // In dropdown mode every eligible page in DesktopTabs order becomes one option,
            // indented by its depth.
            if (IsDropdownMenu)
            {
                plDropdownMenu.Visible = true;
                ArrayList TabArray = PortalSettings.DesktopTabs;

                for (int i = 0; i < TabArray.Count; i++)
                {
                    DotNetNuke.Entities.Tabs.TabInfo objTab = (DotNetNuke.Entities.Tabs.TabInfo)TabArray[i];

                    // Admin and host pages are left out here, together with hidden, deleted and
                    // role-restricted ones. The list branch below does not test IsAdminTab or
                    // IsSuperTab.
                    if (!objTab.IsAdminTab && !objTab.IsSuperTab && objTab.IsVisible && !objTab.IsDeleted && DotNetNuke.Security.PortalSecurity.IsInRoles(objTab.AuthorizedRoles))
                    {
                        // level must start at 0, because IsParentTabAllIncludeInMenu adds one for
                        // each step up the parent chain.
                        int level = 0;
                        // Pages with any hidden ancestor are skipped. For a visible tab C under B
                        // under root A, level comes back as 2, and C is shown as "- - C".
                        if (IsParentTabAllIncludeInMenu(objTab.TabID, ref level))
                        {
                            // The option for the page being viewed is pre-selected, so the select
                            // shows the current page.
                            if (PortalSettings.ActiveTab.TabID == objTab.TabID)
                            {
                                OneTab += "<option selected=\"selected\" value=\"" + objTab.FullUrl + "\">";
                            }
                            else
                            {
                                OneTab += "<option value=\"" + objTab.FullUrl + "\">";
                            }
                            for (int k = 0; k < level; k++)
                            {
                                OneTab += "- ";
                            }
                            OneTab += objTab.TabName + "</option>";
                        }

                    }


                }                                            
                // The wrapper is written even when no option qualified, so dropdown mode always
                // returns an element with id and class MenuName.
                OneTab = "<div id=\"" + MenuName + "\" class=\"" + MenuName + "\"><select class=\"select_" + MenuName + "\">" + OneTab + "</select></div>";

                return OneTab; 
            }
            string subOneTab = "";
            // The list mode walks DesktopTabs in its stored order. Output order follows that
            // order, reversed for root items when IsRightToLeft is set.
            ArrayList rootTabArray = PortalSettings.DesktopTabs;
            for (int i = 0; i < PortalSettings.DesktopTabs.Count; i++)
            {
                // Reset for each candidate, because subOneTab holds only the item currently being
                // built.
                subOneTab = "";
                DotNetNuke.Entities.Tabs.TabInfo objTab = (DotNetNuke.Entities.Tabs.TabInfo)rootTabArray[i];
                if (objTab.IsVisible && !objTab.IsDeleted && DotNetNuke.Security.PortalSecurity.IsInRoles(objTab.AuthorizedRoles))
                {
                    // In normal mode a tab is a root item when its level equals PageLevel and, for
                    // a non-zero level, the active page has its parent as itself or an ancestor.
                    // With PageLevel 1 and the active page C in A>B>C, every child of A is a root
                    // item, but children of other top pages are not. In child mode the root items
                    // are the active page's direct children.
                    if ((!IsCurrentChildMode && (ShowLevel(GetTabLevel(objTab.TabID), objTab.ParentId))) || (IsCurrentChildMode && (objTab.ParentId == PortalSettings.ActiveTab.TabID)))
                    {
                        // Looks for at least one visible direct child. Only IsVisible is checked
                        // here, not deletion or roles, so an item can be marked as having children
                        // even when DefaultChildMenuRead renders none for this user.
                        bool isChildVisible = false;
                        DotNetNuke.Entities.Tabs.TabInfo TabInfoChild;
                        for (int j = 0; j < rootTabArray.Count; j++)
                        {
                            TabInfoChild = (DotNetNuke.Entities.Tabs.TabInfo)rootTabArray[j];
                            if (TabInfoChild.IsVisible && TabInfoChild.ParentId == objTab.TabID)
                            {
                                isChildVisible = true;
                                break;
                            }
                        }
                        // Builds the opening li and anchor. LocalizationValue with "class" returns
                        // an empty string. ToParentId gives the active page's ancestor at
                        // PageLevel, so that ancestor gets "current" and the active page itself
                        // gets "current selected". The anchor always carries class "head" plus the
                        // selected or default colour class.
                        subOneTab = "<li class=\"" + LocalizationValue(objTab.TabID , "class") + " " + IsHasChildMenu(objTab, isChildVisible, "HasChild") + " " + IsCurrentMenu(objTab, PortalSettings.ActiveTab.TabID, ToParentId(PortalSettings.ActiveTab.TabID), "li") + "\"><a class=\"head " + IsCurrentMenu(objTab, PortalSettings.ActiveTab.TabID, ToParentId(PortalSettings.ActiveTab.TabID), "a") + IsHasChildMenu(objTab, isChildVisible, "parent") + "\" " + IsDisableLink(objTab, objTab.FullUrl) + ">" + LocalizationValue(objTab.TabID , "name") + "</a>";
                        if (IsDisplayChild)
                        {
                            // Appends the nested lists through the ref parameter before the li is
                            // closed, so children end up inside their parent item.
                            DefaultChildMenuRead(objTab.TabID, ref subOneTab);
                        }
                        subOneTab = subOneTab + "</li>\n";
                        if (IsRightToLeft)
                        {
                            OneTab = subOneTab + OneTab;
                        }
                        else
                        {
                            OneTab = OneTab + subOneTab;
                        }
                    }
                }
            }
            // A menu with no items returns an empty string instead of an empty ul wrapper.
            if (OneTab.Trim() == "")
            {
                OneTab = ""; 
            }
            else if (MenuType == 1)
            {
                    // MenuType 1 writes the wrapper and list without id attributes, only classes.
                    OneTab = "<div  class=\"" + MenuName + "\" ><ul class=\"menu " + MenuName + "_ul\">" + OneTab + "</ul>\n</div>";
            }
            else
            {
                    // Every other type gives the wrapper id MenuName and the list id MenuName_ul,
                    // matching the selectors filled into the effect templates.
                    OneTab = "<div  id=\"" + MenuName + "\" class=\"" + MenuName + "\" ><ul id=\"" + MenuName + "_ul\" class=\"menu " + MenuName + "_ul\">" + OneTab + "</ul>\n</div>";

            }
            return OneTab;
        }
        #endregion

        #region "Child Menu"
        /// <summary>
        /// Appends the children of RootTabID, and recursively all of their descendants, depth
        /// first, to OneTab. The list opens only when the first qualifying child is found, so a
        /// page with no shown children adds nothing. Besides visibility, deletion and roles, a
        /// child must also pass HtmlModeHandler.
        /// </summary>
        public void DefaultChildMenuRead(int RootTabID ,ref string OneTab)
        {
            // Acts as a flag: 0 until the list is opened, then 1, so the opening tag and the
            // closing tag at the end are each written exactly once.
            int switchcheck = 0;
            for (int i = 0; i < PortalSettings.DesktopTabs.Count; i++)
            {
                DotNetNuke.Entities.Tabs.TabInfo objTab = (DotNetNuke.Entities.Tabs.TabInfo)PortalSettings.DesktopTabs[i];
                if (objTab.IsVisible && !objTab.IsDeleted && DotNetNuke.Security.PortalSecurity.IsInRoles(objTab.AuthorizedRoles) && objTab.ParentId == RootTabID && HtmlModeHandler(objTab))
                {
                    if (switchcheck == 0)
                    {
                        // The div wrapper is used only in div mode (see IsDivMode) without the
                        // accordion. The closing check below repeats the same test, so the opening
                        // and closing tags always match.
                        if (IsDivMode() && !IsAccordionEffect)
                        {
                            OneTab = OneTab + "<div><ul>";
                        }
                        else
                        {
                            OneTab = OneTab + "<ul class=\"menu\">";
                        }
                        switchcheck = 1;
                    }
                    // Same visible-child scan as in the root loop. It decides the HasChild and
                    // parent markers only; it does not decide whether the recursion below outputs
                    // anything.
                    bool isChildVisible = false;
                    ArrayList TabArray = PortalSettings.DesktopTabs;
                    DotNetNuke.Entities.Tabs.TabInfo TabInfoChild;
                    for (int j = 0; j < TabArray.Count; j++)
                    {
                        TabInfoChild = (DotNetNuke.Entities.Tabs.TabInfo)TabArray[j];
                        if (TabInfoChild.IsVisible && TabInfoChild.ParentId == objTab.TabID)
                        {
                            isChildVisible = true;
                            break;
                        }
                    }
                    // The li gets the subcurrent classes when the item lies on the active page's
                    // path below PageLevel. IsSubCurrentMenu with "a" always returns an empty
                    // string, so the anchor carries only the parent marker.
                    OneTab = OneTab + "<li class=\"" + LocalizationValue(objTab.TabID, "class") + " " + IsHasChildMenu(objTab, isChildVisible, "HasChild") + " " + IsSubCurrentMenu(objTab, PortalSettings.ActiveTab.TabID, "li") + "\"><a class=\"" + IsSubCurrentMenu(objTab, PortalSettings.ActiveTab.TabID, "a") + " " + IsHasChildMenu(objTab, isChildVisible, "parent") + "\" " + IsDisableLink(objTab, objTab.FullUrl) + ">" + LocalizationValue(objTab.TabID, "name") + "</a>";
                    // The recursion runs before the li is closed, so grandchildren are nested
                    // inside this item's markup.
                    DefaultChildMenuRead(objTab.TabID, ref OneTab);
                    OneTab = OneTab + "</li>\n";
                }
            }
            if (switchcheck == 1)
            {
                if (IsDivMode() && !IsAccordionEffect)
                {
                    OneTab = OneTab + "</ul></div>";
                }
                else
                {
                    OneTab = OneTab + "</ul>";
                }
            }

        }
        #endregion

        #region "Private methods"
        /// <summary>
        /// Climbs from the tab to the root through tc and counts each step in level. It returns
        /// false if the tab itself or any ancestor is hidden. Both branches advance the same way,
        /// so level is always the full depth; only the result differs. The walk ends at ParentId -1
        /// or at an id GetTab cannot find.
        /// </summary>
        private bool IsParentTabAllIncludeInMenu(int intabid, ref int level)
        {
            bool ischeck = true;
            int nexttab = intabid;
            while (tc.GetTab(nexttab) != null)
            {
                if (tc.GetTab(nexttab).IsVisible == false)
                {
                    ischeck = false;
                    if (tc.GetTab(nexttab).ParentId == -1)
                    {
                        break;
                    }
                    else
                    {
                        nexttab = tc.GetTab(nexttab).ParentId;
                        level = level + 1;
                    }
                }
                else
                {
                    if (tc.GetTab(nexttab).ParentId == -1)
                    {
                        break;
                    }
                    else
                    {
                        nexttab = tc.GetTab(nexttab).ParentId;
                        level = level + 1;
                    }
                }
            }
            return ischeck;
        }

        /// <summary>
        /// Returns the number of ancestors: 0 for a root page, 2 for C in A&gt;B&gt;C. An id GetTab
        /// cannot find also gives 0, because the loop body never runs.
        /// </summary>
        private int GetTabLevel(int intabid)
        {
            int intlevel = 0;
            int nexttab = intabid;
            while (tc.GetTab(nexttab) != null)
            {
                if (tc.GetTab(nexttab).ParentId != -1)
                {
                    nexttab = tc.GetTab(nexttab).ParentId;
                    intlevel = intlevel + 1;
                }
                else
                {
                    break;
                }
            }
            return intlevel;
        }

        #region "Provide Child level to display child menu"
        /// <summary>
        /// True when LevelParentId is the active tab itself or one of its ancestors. The match is
        /// tested before the -1 end marker, so passing -1 returns true. The walk stops once it
        /// moves past a root page, whose ParentId is -1.
        /// </summary>
        private bool HasParentId(int ActiveTabId, int LevelParentId)
        {
            int nexttab = ActiveTabId;
            while (true)
            {
                if (nexttab == LevelParentId)
                {
                    return true;
                }
                else
                {
                    if (nexttab == -1)
                    {
                        return false;
                    }
                    else
                    {
                        nexttab = tc.GetTab(nexttab).ParentId;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the active page to its ancestor at PageLevel. With PageLevel 0 and active C in
        /// A&gt;B&gt;C, the level goes 2, then 1 (B), then 0 (A), and A is returned. A page already
        /// at or above PageLevel is returned unchanged.
        /// </summary>
        private int ToParentId(int currentid)
        {
            if (GetTabLevel(currentid) > Convert.ToInt32(PageLevel))
            {
                while (GetTabLevel(currentid) != Convert.ToInt32(PageLevel))
                {
                    currentid = tc.GetTab(currentid).ParentId;
                }
            }
            return currentid;
        }

        /// <summary>
        /// At PageLevel 0 only root pages pass. At a deeper level the tab must sit at exactly that
        /// level, and the active page must have the tab's parent as itself or an ancestor.
        /// </summary>
        private bool ShowLevel(int tablevel, int ParentId)
        {
            if (Convert.ToInt32(PageLevel) == 0) //root
            {
                if (tablevel == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else //other
            {
                if (tablevel == Convert.ToInt32(PageLevel) && HasParentId(PortalSettings.ActiveTab.TabID, ParentId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region "Check whether the menu is current or hascurrentchild"
        /// <summary>
        /// Returns the given marker ("HasChild" or "parent") only when the tab reports children and
        /// the caller's scan found a visible one. Otherwise it returns an empty string.
        /// </summary>
        private string IsHasChildMenu(DotNetNuke.Entities.Tabs.TabInfo tabinfo, bool isChildVisible, string type)
        {
            if (tabinfo.HasChildren && isChildVisible)
            {
                return type;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// For "li" it returns "current selected" for the active page and "current" for its
        /// ancestor at PageLevel. When the active page is itself at PageLevel both ids are equal
        /// and the first case wins. For "a" it returns the selected or default colour class, padded
        /// with spaces so it can be concatenated directly.
        /// </summary>
        private string IsCurrentMenu(DotNetNuke.Entities.Tabs.TabInfo tabinfo, int ActiveTabId, int ToParentId, string position)
        {
            if (position == "li")
            {
                if (tabinfo.TabID == ActiveTabId)
                {
                    return "current selected";
                }
                else if (tabinfo.TabID == ToParentId)
                {
                    return "current";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                if (tabinfo.TabID == ActiveTabId || tabinfo.TabID == ToParentId) 
                {
                    return " " + coloreditor_textselected + " ";
                }
                else
                {
                    return " " + coloreditor_textdefault + " ";
                }
            }
            
            
        }

        /// <summary>
        /// For "li" it climbs from the active page toward PageLevel, looking for this tab. With
        /// PageLevel 0 and active C in A&gt;B&gt;C, B matches after one step and gets "subcurrent
        /// …", C matches at once and also gets "selected", and a sibling of B never matches and
        /// gets an empty string. Any other position returns an empty string.
        /// </summary>
        private string IsSubCurrentMenu(DotNetNuke.Entities.Tabs.TabInfo tabinfo, int ActiveTabId , string position)
        {
            if(position=="li"){
                while (tabinfo.TabID != ActiveTabId)
                {
                    // The climb stops once the active chain reaches PageLevel. This limits the
                    // loop to the part of the path below the selected level.
                    if (GetTabLevel(ActiveTabId) > Convert.ToInt32(PageLevel))
                    {
                        ActiveTabId = tc.GetTab(ActiveTabId).ParentId;
                    }
                    else
                    {
                        return "";
                    }
                }

                if (tabinfo.TabID == PortalSettings.ActiveTab.TabID)
                {
                    return "subcurrent selected " + coloreditor_selectedbackground;
                }
                else
                {

                    return "subcurrent " + coloreditor_selectedbackground;
                }
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region "Disable Link Handler"
        /// <summary>
        /// Returns the whole href attribute. Pages with DisableLink get a javascript void target,
        /// so the item shows but does not navigate; all others link to the given URL.
        /// </summary>
        private string IsDisableLink(DotNetNuke.Entities.Tabs.TabInfo tinfo, string TabUrl)
        {
            if (tinfo.DisableLink)
            {
                return "href=\"javascript:void(0)\"";
            }
            else
            {
                return "href=\"" + TabUrl + "\"";
            }
        }
        #endregion

        /// <summary>
        /// Custom effects always use div-wrapped child lists. Otherwise Animation 1 and 2 use plain
        /// ul children, and every other value, including 0 and numbers outside the template range,
        /// uses the div wrapper.
        /// </summary>
        private bool IsDivMode()
        {
            if(IsCustomEffect){
                return true;
            }
            else
            {
                switch (Animation)
                {
                    case 1:
                        return false;
                    case 2:
                        return false;   
                    default:
                        return true;         
                }
            }
             
        }

        /// <summary>
        /// Returns an img tag, or an empty string when IconFile is null or blank. For the version
        /// check, the dots are removed from PortalSettings.Version and the remaining digits are
        /// read as one integer. When that integer is below 500, the icon path is resolved under
        /// ~/images/ instead of as given.
        /// </summary>
        private string TabIcon(DotNetNuke.Entities.Tabs.TabInfo tabinfo)
        {
            if (tabinfo.IconFile != null && tabinfo.IconFile.Trim() != "")
            {
                string iconurl = ResolveUrl(tabinfo.IconFile);
                if (Convert.ToInt32(PortalSettings.Version.Replace(".", "")) < 500)
                {
                    iconurl = ResolveUrl("~/images/" + tabinfo.IconFile);
                }
                // TabName doubles as the image's alt text.
                return "<img class=\"icon\" border=\"0\" alt=\"" + tabinfo.TabName + "\" src=\"" + iconurl + "\" />";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Loads the tab again by id and handles only the "name" request. Any other value,
        /// including the "class" that the menu builders pass, returns an empty string.
        /// </summary>
        private string LocalizationValue(int tabid, string value)
        {
            DotNetNuke.Entities.Tabs.TabInfo tinfo = tc.GetTab(tabid);
            switch (value)
            {
                case "name":
                    if (IsDisplayPageTitle && tinfo.Title.Trim() != "")
                    {
                        return "<span><span class=\"name\">" + TabIcon(tinfo) + tinfo.TabName + "</span><span class=\"title\">" + tinfo.Title + "</span></span>";
                    }
                    else
                    {
                        return "<span >" + TabIcon(tinfo) + tinfo.TabName + "</span>";
                    }
            }
            return "";
        }
        #region "HTML Mode method define"
        /// <summary>
        /// Walks up from the current page through its ancestors. It returns true as soon as a
        /// step's tab is a child of tinfo, shares tinfo's parent, or has a parent that shares
        /// tinfo's parent. Because &amp;&amp; binds tighter than ||, each of the three tests has
        /// its own null guard. The walk returns false when it reaches -1 or an unknown id.
        /// </summary>
        private bool HtmlMode_NotExpand(DotNetNuke.Entities.Tabs.TabInfo tinfo, DotNetNuke.Entities.Tabs.TabInfo CurrentTab)
        {
            int nexttab = CurrentTab.TabID;
            while (true)
            {
                if (tc.GetTab(nexttab) != null && tc.GetTab(nexttab).ParentId == tinfo.TabID || tc.GetTab(nexttab) != null && tc.GetTab(nexttab).ParentId == tinfo.ParentId || tc.GetTab(nexttab) != null && tc.GetTab(tc.GetTab(nexttab).ParentId) != null && tc.GetTab(tc.GetTab(nexttab).ParentId).ParentId == tinfo.ParentId)
                {
                    return true;
                }
                if (nexttab == -1 || tc.GetTab(nexttab) == null)
                {
                    return false;
                }
                nexttab = tc.GetTab(nexttab).ParentId;
            }
        }
        /// <summary>
        /// Collapsing applies only when MenuType is 1 and HtmlMode_IsExpandAll is false; in every
        /// other case each child passes. When it applies, direct children of the active page are
        /// always kept, and other items must pass HtmlMode_NotExpand.
        /// </summary>
        private bool HtmlModeHandler(DotNetNuke.Entities.Tabs.TabInfo tinfo)
        {
            if (!HtmlMode_IsExpandAll && MenuType == 1)
            {
                if (PortalSettings.ActiveTab.TabID == tinfo.ParentId || HtmlMode_NotExpand(tinfo, PortalSettings.ActiveTab))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Public, and called from Page_Load before any rendering. It only ever sets the flag to
        /// true, leaving it false when no module has the definition "TabController".
        /// </summary>
        public void LoadIsInstallTabController()
        {
            DotNetNuke.Entities.Modules.ModuleController objModuleController = new DotNetNuke.Entities.Modules.ModuleController();
            DotNetNuke.Entities.Modules.ModuleInfo objModule = objModuleController.GetModuleByDefinition(PortalSettings.PortalId, "TabController");
            if (objModule != null)
            {
                IsInstallTabController = true;
            }
        }
        
        #endregion

        #region "JS and CSS"
        /// <summary>
        /// Adds client resources in a fixed order: jQuery, viewport, Bootstrap, jQuery UI, easing,
        /// then either the accordion panel, an early exit for dropdown, or menupublic.js and the
        /// effect script. Each addition is guarded by a key in HttpContext.Current.Items, which
        /// lives for one request, so several menus on one page add each resource once.
        /// </summary>
        private void AddJs()
        {

            try
            {
                string url = Request.Url.ToString().ToLower();
                url = url.IndexOf("default.aspx") >= 0 ? url.Substring(0, url.IndexOf("default.aspx")) : url;
                // Head is the page control with ID "CSS". The jQuery, viewport and Bootstrap steps
                // add to it without a null check, so when it is missing the first of them throws
                // and the catch block below handles it.
                Control Head = Page.FindControl("CSS");
                #region "Jquery"
                // jQuery is added only when the version integer (dots removed, digits read as one
                // number) is below 600. Both keys are set, so other components checking either key
                // skip their own copy.
                if (Convert.ToInt32(PortalSettings.Version.Replace(".", "")) < 600)
                {
                    if (HttpContext.Current.Items["GalroVo_jquery"] == null && HttpContext.Current.Items["jquery_registered"] == null)
                    {
                        Literal JQ = new Literal();
                        JQ.Text = "\r\n<script type=\"text/javascript\" src=\"" + ResolveUrl("~/DesktopModules/APMENU/JS/jquery.min.js") + "\"></script>\r\n";
                        HttpContext.Current.Items.Add("GalroVo_jquery", "true");
                        HttpContext.Current.Items.Add("jquery_registered", "true");
                        Head.Controls.Add(JQ);
                    }
                }
                #endregion

                #region "ViewPort"
                // The viewport meta tag is added once per request, whatever the portal version.
                if (HttpContext.Current.Items["GalroVo_ViewPort"] == null)
                {
                    Literal ViewPort = new Literal();
                    ViewPort.Text = "\r\n<meta name=\"viewport\" content=\"initial-scale=1.0,width=device-width\" />\r\n";
                    HttpContext.Current.Items.Add("GalroVo_ViewPort", "true");
                    Head.Controls.Add(ViewPort);
                }
                #endregion

                #region "Deal Bootstrap"
                if (UseBootstrap && HttpContext.Current.Items["GalroVo_Bootstrap"] == null)
                {
                    Literal Boot = new Literal();
                    Boot.Text = "\r\n<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">";
                    // With no skin stylesheet set, the CDN copy is linked. Otherwise the path is
                    // SkinPath followed by bootstrapcss.
                    if (bootstrapcss == "")
                    {
                        Boot.Text = Boot.Text + "\r\n<link  rel=\"stylesheet\" type=\"text/css\" href=\"//netdna.bootstrapcdn.com/bootstrap/3.0.3/css/bootstrap.min.css\" />";
                    }
                    else
                    {
                        Boot.Text = Boot.Text + "\r\n<link rel=\"stylesheet\" href=\"" + PortalSettings.ActiveTab.SkinPath + bootstrapcss + "\" />";
                    }
                    // Adds two script tags inside a conditional comment, so only Internet Explorer
                    // before version 9 loads them.
                    Boot.Text = Boot.Text + "\r\n<!--[if lt IE 9]>\r\n<script src=\"https://oss.maxcdn.com/libs/html5shiv/3.7.0/html5shiv.js\"></script>\r\n<script src=\"https://oss.maxcdn.com/libs/respond.js/1.3.0/respond.min.js\"></script>\r\n<![endif]-->\r\n";
                    HttpContext.Current.Items.Add("GalroVo_Bootstrap", "true");
                    Head.Controls.Add(Boot);
                }
                #endregion

                #region "jQuery UI"               
                // jQuery UI goes through ClientScript.RegisterClientScriptBlock, keyed by this
                // type. The Items flag additionally stops other instances on the same request from
                // registering it.
                if (Convert.ToInt32(PortalSettings.Version.Replace(".", "")) < 600)
                {
                    if (HttpContext.Current.Items["GalroVo_jqueryui"] == null)
                    {
                        Page.ClientScript.RegisterClientScriptBlock(GetType(), "GalroVo_jQueryUI", "<script src=\"" + ResolveUrl("~/DesktopModules/APMENU/JS/jquery-ui.min.js") + "\" type=\"text/javascript\"></script>");
                        HttpContext.Current.Items.Add("GalroVo_jqueryui", "true");
                    }
                }
                #endregion

                #region "easing"
                // The easing script goes into phScriptLib rather than the head control.
                if (HttpContext.Current.Items["GalroVo_easing"] == null)
                {
                    Literal Easing = new Literal();
                    Easing.Text = "\r\n<script type=\"text/javascript\" src=\"" + ResolveUrl("~/DesktopModules/APMENU/JS/jquery.easing.js") + "\"></script>\r\n";
                    HttpContext.Current.Items.Add("GalroVo_easing", "true");
                    phScriptLib.Controls.Add(Easing);
                }
                #endregion

                #region "Accordion"
                // In accordion mode the panel is shown and nothing after this point is added,
                // including the effect script.
                if (IsAccordionEffect)
                {
                    plAccordion.Visible = true;
                    return;
                }
                #endregion

                // Dropdown mode needs no menu scripts; it returns before plAccordion is changed.
                if (IsDropdownMenu)
                {
                    return;
                }

                else
                {
                    plAccordion.Visible = false;
                }

                // menupublic.js is added only when the "CSS" control exists, even though the tag
                // itself goes into phScriptLib.
                if (Head != null && HttpContext.Current.Items["GalroVo_menupublic"] == null)
                {
                    Literal MenuPublic = new Literal();
                    MenuPublic.Text = "\r\n<script type=\"text/javascript\" src='" + ResolveUrl("~/DesktopModules/APMENU/JS/menupublic.js") + "'></script>\r\n";
                    HttpContext.Current.Items.Add("GalroVo_menupublic", "true");
                    phScriptLib.Controls.Add(MenuPublic);
                }

                if (IsHasEffect)
                {

                    #region "Effect"
                    Literal jscss = new Literal();
                    // The generated script is wrapped in HTML comment markers that are closed
                    // after the template, so the script text sits between them.
                    jscss.Text += "<script type=\"text/javascript\" language=\"javascript\"> <!--";
                    if (IsCustomEffect)
                    {
                        // The template comes from the "Horizontal" or "Vertical" resource. If the
                        // lookup returns null, lavalamp stays empty and the script block is
                        // written with no body.
                        string lavalamp = "";
                        if (VerticalOrHorizontal == "H")
                        {
                            if (DotNetNuke.Services.Localization.Localization.GetString("Horizontal", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx")) != null)
                            {
                                lavalamp = DotNetNuke.Services.Localization.Localization.GetString("Horizontal", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                            }
                        }
                        else
                        {
                            if (DotNetNuke.Services.Localization.Localization.GetString("Vertical", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx")) != null)
                            {
                                lavalamp = DotNetNuke.Services.Localization.Localization.GetString("Vertical", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                            }
                        }

                        // Fills in the menu name and timing placeholders before the marker blocks
                        // are processed. These values are therefore replaced whichever blocks
                        // survive.
                        lavalamp = lavalamp.Replace("[MenuName]", MenuName);
                        lavalamp = lavalamp.Replace("[CustomSubMenuDisplayDelaySpeed]", CustomSubMenuDisplayDelaySpeed.ToString());
                        lavalamp = lavalamp.Replace("[CustomSubMenuDisplayAnimationSpeed]", CustomSubMenuDisplayAnimationSpeed.ToString());
                        lavalamp = lavalamp.Replace("[CustomSubMenuHiddenDelaySpeed]", CustomSubMenuHiddenDelaySpeed.ToString());
                        lavalamp = lavalamp.Replace("[CustomSubMenuHiddenAnimationSpeed]", CustomSubMenuHiddenAnimationSpeed.ToString());
                        lavalamp = lavalamp.Replace("[CustomLavaLampSlidingSpeed]", CustomLavaLampSlidingSpeed.ToString());

                        // When all four animation flags are off, the marker processing is skipped
                        // entirely and CustomIsAnimation is forced to false. The whole
                        // [CustomIsAnimation] block is then removed below.
                        if (!IsUseMainBgAnimation && !IsUseMainTextAnimation && !IsUseSubBgAnimation && !IsUseSubTextAnimation)
                        {
                            CustomIsAnimation = false;
                        }
                        else
                        {
                            #region "use Animation"

                            // The separator is inserted only when both main animations are kept.
                            // With only one of them kept, [MainComma] becomes empty.
                            if (IsUseMainBgAnimation && IsUseMainTextAnimation)
                            {
                                lavalamp = lavalamp.Replace("[MainComma]", ",");
                            }
                            else
                            {
                                lavalamp = lavalamp.Replace("[MainComma]", "");
                            }

                            if (IsUseSubBgAnimation && IsUseSubTextAnimation)
                            {
                                lavalamp = lavalamp.Replace("[SubComma]", ",");
                            }
                            else
                            {
                                lavalamp = lavalamp.Replace("[SubComma]", "");
                            }

                            // All main animation off: the whole main block is cut, the sub block's
                            // outer markers are removed, and each sub block is then kept or cut by
                            // its own flag.
                            if (!IsUseMainBgAnimation && !IsUseMainTextAnimation)
                            {
                                lavalamp = RemoveMiddlePart(lavalamp, "[IsUseMainAnimation]", "[/IsUseMainAnimation]");
                                lavalamp = lavalamp.Replace("[IsUseSubAnimation]", "");
                                lavalamp = lavalamp.Replace("[/IsUseSubAnimation]", "");

                                if (IsUseSubBgAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseSubBgAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseSubBgAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseSubBgAnimation]", "[/IsUseSubBgAnimation]");

                                }
                                if (IsUseSubTextAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseSubTextAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseSubTextAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseSubTextAnimation]", "[/IsUseSubTextAnimation]");

                                }
                            }
                            else if (!IsUseSubBgAnimation && !IsUseSubTextAnimation)
                            {
                                lavalamp = RemoveMiddlePart(lavalamp, "[IsUseSubAnimation]", "[/IsUseSubAnimation]");
                                lavalamp = lavalamp.Replace("[IsUseMainAnimation]", "");
                                lavalamp = lavalamp.Replace("[/IsUseMainAnimation]", "");

                                if (IsUseMainBgAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseMainBgAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseMainBgAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseMainBgAnimation]", "[/IsUseMainBgAnimation]");
                                }
                                if (IsUseMainTextAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseMainTextAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseMainTextAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseMainTextAnimation]", "[/IsUseMainTextAnimation]");

                                }
                            }
                            else
                            {
                                // Both groups partly on: each of the four inner blocks is kept or
                                // cut by its own flag, then the outer group markers are removed.
                                // For example, with main background on, main text off and both sub
                                // flags on, only the main text block is removed.
                                if (IsUseMainBgAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseMainBgAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseMainBgAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseMainBgAnimation]", "[/IsUseMainBgAnimation]");
                                }

                                if (IsUseMainTextAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseMainTextAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseMainTextAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseMainTextAnimation]", "[/IsUseMainTextAnimation]");
                                }

                                if (IsUseSubBgAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseSubBgAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseSubBgAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseSubBgAnimation]", "[/IsUseSubBgAnimation]");
                                }
                                if (IsUseSubTextAnimation)
                                {
                                    lavalamp = lavalamp.Replace("[IsUseSubTextAnimation]", "");
                                    lavalamp = lavalamp.Replace("[/IsUseSubTextAnimation]", "");
                                }
                                else
                                {
                                    lavalamp = RemoveMiddlePart(lavalamp, "[IsUseSubTextAnimation]", "[/IsUseSubTextAnimation]");
                                }

                                lavalamp = lavalamp.Replace("[IsUseMainAnimation]", "");
                                lavalamp = lavalamp.Replace("[/IsUseMainAnimation]", "");
                                lavalamp = lavalamp.Replace("[IsUseSubAnimation]", "");
                                lavalamp = lavalamp.Replace("[/IsUseSubAnimation]", "");
                            }

                            #endregion
                        }                           
                        // Keeping animation removes the block markers and fills in every colour
                        // and fade speed. Otherwise RemoveMiddlePart cuts the whole marked block,
                        // taking those placeholders with it.
                        if (CustomIsAnimation)
                        {
                            lavalamp = lavalamp.Replace("[CustomIsAnimation]", "");
                            lavalamp = lavalamp.Replace("[/CustomIsAnimation]", "");
                            lavalamp = lavalamp.Replace("[CustomMainAnimationColor]", CustomMainAnimationColor);
                            lavalamp = lavalamp.Replace("[CustomMainAnimationBgColor]", CustomMainAnimationBgColor);
                            lavalamp = lavalamp.Replace("[CustomMainDefaultColor]", CustomMainDefaultColor);
                            lavalamp = lavalamp.Replace("[CustomMainDefaultBgColor]", CustomMainDefaultBgColor);
                            lavalamp = lavalamp.Replace("[CustomSubAnimationColor]", CustomSubAnimationColor);
                            lavalamp = lavalamp.Replace("[CustomSubAnimationBgColor]", CustomSubAnimationBgColor);
                            lavalamp = lavalamp.Replace("[CustomSubDefaultColor]", CustomSubDefaultColor);
                            lavalamp = lavalamp.Replace("[CustomSubDefaultBgColor]", CustomSubDefaultBgColor);
                            lavalamp = lavalamp.Replace("[CustomMainFadeInSpeed]", CustomMainFadeInSpeed.ToString());
                            lavalamp = lavalamp.Replace("[CustomMainFadeOutSpeed]", CustomMainFadeOutSpeed.ToString());
                            lavalamp = lavalamp.Replace("[CustomSubFadeInSpeed]", CustomSubFadeInSpeed.ToString());
                            lavalamp = lavalamp.Replace("[CustomSubFadeOutSpeed]", CustomSubFadeOutSpeed.ToString());
                        }
                        else
                        {
                            lavalamp = RemoveMiddlePart(lavalamp, "[CustomIsAnimation]", "[/CustomIsAnimation]");
                        }
                        jscss.Text = jscss.Text + lavalamp;
                    }
                    else
                    {
                        // Without a custom effect the template is chosen by Animation and only the
                        // name and four colours are substituted. If the resource lookup gave null,
                        // the first Replace would throw and the catch below would log it.
                        string lavalamp = GetAnimationType();
                        lavalamp = lavalamp.Replace("[MenuName]", MenuName);
                        lavalamp = lavalamp.Replace("[ChildDefaultColor]", ChildDefaultColor);
                        lavalamp = lavalamp.Replace("[ChildAnimationColor]", ChildAnimationColor);
                        lavalamp = lavalamp.Replace("[MainDefaultColor]", MainDefaultColor);
                        lavalamp = lavalamp.Replace("[MainAnimationColor]", MainAnimationColor);
                        jscss.Text = jscss.Text + lavalamp;
                    }

                    jscss.Text = jscss.Text + "//--></script>";
                    // The finished inline script goes into phScripts after the library tags in
                    // phScriptLib.
                    phScripts.Controls.Add(jscss);
                    #endregion
                }

            }
            catch (Exception exc)
            {
                // Any exception above is logged and the visitor sees only a short notice instead of
                // its details. Anything added before the failure stays, and the menu markup from
                // Page_Load is still rendered.
                DotNetNuke.Services.Exceptions.Exceptions.ProcessModuleLoadException(this, exc);
            }


        }

        /// <summary>
        /// Removes every span from FrontStr through BehindStr, markers included, repeating until
        /// neither marker is left. "a[X]b[/X]c" becomes "ac". Each pass uses the first occurrence
        /// of each marker. If only one marker is present, IndexOf gives -1 and Substring throws,
        /// and the catch then returns the untouched Content, discarding removals already made in
        /// earlier passes.
        /// </summary>
        private string RemoveMiddlePart(string Content, string FrontStr, string BehindStr)
        {
            try
            {
                string lavalamp = Content;
                while (lavalamp.Contains(FrontStr) || lavalamp.Contains(BehindStr))
                {
                    string frontPart = lavalamp.Substring(0, lavalamp.IndexOf(FrontStr));
                    string behindPart = lavalamp.Substring(lavalamp.IndexOf(BehindStr) + BehindStr.Length);
                    lavalamp = frontPart + behindPart;
                }
                return lavalamp;
            }
            catch
            {
                return Content;
            }
        }

        /// <summary>
        /// Maps Animation to a resource key in the control's APMENU.ascx resource file: 1–14 to
        /// "menu1"–"menu14", 15 to "clickevent", and any other value, including 0, to "menu1". The
        /// result can be null when the key has no entry.
        /// </summary>
        private string GetAnimationType()
        {
            switch (Animation)
            {
                case 1:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu1", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 2:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu2", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 3:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu3", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 4:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu4", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 5:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu5", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 6:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu6", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 7:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu7", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 8:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu8", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 9:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu9", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 10:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu10", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 11:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu11", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 12:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu12", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 13:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu13", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 14:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu14", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                case 15:
                    return DotNetNuke.Services.Localization.Localization.GetString("clickevent", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
                default:
                    return DotNetNuke.Services.Localization.Localization.GetString("menu1", DotNetNuke.Services.Localization.Localization.GetResourceFile(this, "APMENU.ascx"));
            }
        }
        #endregion
    }
}
