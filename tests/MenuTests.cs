/*
 * These tests check which pages the menu shows, how it nests them and how it marks the active
 * path. Pages are filtered by visibility, deletion and roles, and by the PageLevel, child and
 * current-child settings. Each test has Site.Get write a page with one set of attributes and
 * request it for one tabid. It then checks exact HTML snippets, or the absence of page names. The
 * names and ids in the snippets are those of the served site's pages, so the expected strings
 * change if those pages change.
 */
using Xunit;

namespace APMENU.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TreeNestsThePermittedVisiblePagesWithMarkersLinksIconsAndOnlyNonBlankTitles()
        {
            // With tabid 4, page 4 is active, which decides the current and subcurrent markers
            // checked in the next test.
            string html = Site.Get("tree", 4, "IsDisplayPageTitle=\"true\"");
            // Home is off the active path, so its anchor has "head" and coloreditor_selector1.
            // Because IsDisplayPageTitle is on and Home has a title, a second span holds that
            // title.
            Assert.Contains("<div  id=\"apmenu\" class=\"apmenu\" ><ul id=\"apmenu_ul\" class=\"menu apmenu_ul\"><li class=\"  \"><a class=\"head  coloreditor_selector1 \" href=\"/Default.aspx?tabid=1\"><span><span class=\"name\">Home</span><span class=\"title\">Welcome to our site</span></span></a></li>", html);
            // A page with an icon gets an img inside its span, with the page name as alt text. Its
            // child list follows directly as a ul with class "menu".
            Assert.Contains("<span ><img class=\"icon\" border=\"0\" alt=\"About Us\" src=\"/images/page.svg\" />About Us</span></a><ul class=\"menu\"><li", html);
            // A page that has children but is rendered with a javascript:void(0) href, instead of
            // its URL, still gets the HasChild and parent classes.
            Assert.Contains("<li class=\" HasChild \"><a class=\"head  coloreditor_selector1 parent\" href=\"javascript:void(0)\"><span >Products</span>", html);
            Assert.Contains("<span >Guests</span>", html);
            // Each name belongs to a page the menu leaves out, so any occurrence anywhere in the
            // HTML fails the test.
            foreach (string hidden in new[] { "Members", "History", "Archive", "Old News", "Admin" })
            {
                Assert.DoesNotContain(hidden, html);
            }
        }

        [Fact]
        public void ActivePathGetsCurrentAndSubcurrent()
        {
            string html = Site.Get("tree", 4, "IsDisplayPageTitle=\"true\"");
            // With tabid 4 active, the top-level ancestor (tabid 2) gets "current" and its anchor
            // gets coloreditor_selector3 in place of coloreditor_selector1.
            Assert.Contains("<li class=\" HasChild current\"><a class=\"head  coloreditor_selector3 parent\" href=\"/Default.aspx?tabid=2\">", html);
            // The in-between ancestor (tabid 3) gets "subcurrent" and coloreditor_selector11 on
            // its li. Its anchor, not being top-level, has no "head".
            Assert.Contains("<li class=\" HasChild subcurrent coloreditor_selector11\"><a class=\" parent\" href=\"/Default.aspx?tabid=3\">", html);
            // The active page itself adds "selected" to "subcurrent".
            Assert.Contains("<li class=\"  subcurrent selected coloreditor_selector11\"><a class=\" \" href=\"/Default.aspx?tabid=4\">", html);
            // The active page's sibling, tabid 5, gets no markers at all.
            Assert.Contains("<li class=\"  \"><a class=\" \" href=\"/Default.aspx?tabid=5\">", html);
            // When the active page is at the top level, its li gets both "current" and "selected".
            Assert.Contains("<li class=\" HasChild current selected\"><a class=\"head  coloreditor_selector3 parent\" href=\"/Default.aspx?tabid=2\">", Site.Get("tree", 2, "IsDisplayPageTitle=\"true\""));
        }

        [Fact]
        public void RightToLeftReversesTheTopLevel()
        {
            string html = Site.Get("rtl", 1, "IsRightToLeft=\"true\"");
            // Right-to-left reverses the top-level order. The test compares where each name first
            // appears in the HTML.
            Assert.True(html.IndexOf("Guests") < html.IndexOf("Products") && html.IndexOf("Products") < html.IndexOf("Home"));
        }

        [Fact]
        public void PageLevelAndDisplayChildChooseThePages()
        {
            string html = Site.Get("level", 4, "PageLevel=\"1\" IsDisplayChild=\"false\"");
            // PageLevel 1 makes the root list hold only the level-1 page on the visitor's path,
            // Team (tabid 3). With IsDisplayChild off, no nested list follows, yet the li keeps
            // HasChild and the anchor keeps "parent".
            Assert.Contains("<ul id=\"apmenu_ul\" class=\"menu apmenu_ul\"><li class=\" HasChild current\"><a class=\"head  coloreditor_selector3 parent\" href=\"/Default.aspx?tabid=3\"><span >Team</span></a></li>\n</ul>", html);
            // With IsDisplayChild left at its default, Team's child Developers appears.
            Assert.Contains("<span >Developers</span>", Site.Get("levelchild", 4, "PageLevel=\"1\""));
        }

        [Fact]
        public void PageLevelKeepsOnlyTheVisitorsBranch()
        {
            // Tabid 10 lies in another branch, so the level-1 list is built from that branch's
            // pages instead of Team's.
            string html = Site.Get("level", 10, "PageLevel=\"1\" IsDisplayChild=\"false\"");
            Assert.Contains("<span >Menus</span>", html);
            Assert.Contains("<span >Skins</span>", html);
            Assert.DoesNotContain("Team", html);
            Assert.DoesNotContain("<span >Home", html);
        }

        [Fact]
        public void CurrentChildModeShowsTheActivePagesChildren()
        {
            // With IsCurrentChildMode, the root list holds the children of active page 3 (tabids 4
            // and 5). They carry no current markers, since neither is on the active path.
            string html = Site.Get("currentchild", 3, "IsCurrentChildMode=\"true\" PageLevel=\"0\"");
            Assert.Contains("<ul id=\"apmenu_ul\" class=\"menu apmenu_ul\"><li class=\"  \"><a class=\"head  coloreditor_selector1 \" href=\"/Default.aspx?tabid=4\"><span >Developers</span></a></li>\n<li class=\"  \"><a class=\"head  coloreditor_selector1 \" href=\"/Default.aspx?tabid=5\"><span >Designers</span></a></li>\n</ul>", html);
        }

        [Fact]
        public void DropdownListsPagesIndentedWithTheActiveOneSelected()
        {
            string html = Site.Get("dropdown", 4, "MenuType=\"1\" IsDropdownMenu=\"true\"");
            // Each depth below the top adds "- " before the name, so Developers at depth 2 reads
            // "- - Developers". The active page's option gets selected="selected".
            Assert.Contains("<div id=\"apmenu\" class=\"apmenu\"><select class=\"select_apmenu\"><option value=\"/Default.aspx?tabid=1\">Home</option><option value=\"/Default.aspx?tabid=2\">About Us</option><option value=\"/Default.aspx?tabid=3\">- Team</option><option selected=\"selected\" value=\"/Default.aspx?tabid=4\">- - Developers</option>", html);
            // Choosing an option navigates to its value, the page URL.
            Assert.Contains("getElementById(\"apmenu\").getElementsByTagName(\"select\")[0].onchange = function () { window.location.href = this.value; };", html);
            // The dropdown needs no jQuery, so no jQuery file is linked.
            Assert.DoesNotContain("jquery", html);
        }

        [Fact]
        public void DropdownLeavesOutDescendantsOfAHiddenPage()
        {
            string html = Site.Get("dropdown", 4, "MenuType=\"1\" IsDropdownMenu=\"true\"");
            // Pages beneath a left-out page are dropped from the dropdown as well, not just the
            // page itself.
            Assert.DoesNotContain("Old News", html);
            Assert.DoesNotContain("Archive", html);
            Assert.DoesNotContain("Admin", html);
        }

        [Fact]
        public void HtmlModeWritesNoIdsAndNoScripts()
        {
            string html = Site.Get("html", 4, "MenuType=\"1\"");
            // MenuType 1 without a dropdown writes plain HTML: no id on the div or the ul, which
            // leaves a double space in "<div  class".
            Assert.Contains("<div  class=\"apmenu\" ><ul class=\"menu apmenu_ul\">", html);
            Assert.DoesNotContain("id=\"apmenu", html);
            // No DesktopModules path appears, so none of the menu's script files are linked.
            Assert.DoesNotContain("DesktopModules", html);
            Assert.Contains("<span >Menus</span>", html);
        }

        [Fact]
        public void HtmlModeWithoutExpandAllKeepsChildListsNearThePath()
        {
            string html = Site.Get("htmlnear", 4, "MenuType=\"1\" HtmlMode_IsExpandAll=\"false\"");
            // Without expand-all, with tabid 4 active, the child lists along the path are kept:
            // Team and its child Designers appear.
            Assert.Contains("<span >Team</span>", html);
            Assert.Contains("<span >Designers</span>", html);
            // Menus lies off the active path, so it is left out.
            Assert.DoesNotContain("Menus", html);
            // With Home active (tabid 1), no list under About Us is near the path, so Team is left
            // out.
            Assert.DoesNotContain("Team", Site.Get("htmlnear", 1, "MenuType=\"1\" HtmlMode_IsExpandAll=\"false\""));
        }
    }
}
