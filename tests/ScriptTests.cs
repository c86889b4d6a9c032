/*
 * These tests check the script and style tags the menu adds to the page, the effect call chosen by
 * the Animation number, the accordion alternative, and how a failure while adding scripts is
 * shown. Pages are written and fetched through Site.Get, and Count counts literal occurrences in
 * the returned HTML.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace APMENU.Tests
{
    public class ScriptTests
    {
        private static int Count(string html, string text)
        {
            // Regex.Escape makes dots and other symbols in file names match literally. Matches are
            // counted without overlap.
            return Regex.Matches(html, Regex.Escape(text)).Count;
        }

        [Fact]
        public void ScriptsAndStylesAreAddedOncePerRequest()
        {
            // Two menus share one page that has the CSS placeholder. Every shared script and style
            // must appear exactly once, while each menu writes its own effect call, which gives 2.
            string html = Site.Get("scripts", 1, true, "UseBootstrap=\"true\" bootstrapcss=\"css/bootstrap.css\"", "MenuName=\"second\" UseBootstrap=\"true\"");
            // The bootstrapcss value "css/bootstrap.css" is resolved against the skin path,
            // "/skin/", to give /skin/css/bootstrap.css.
            foreach (string file in new[] { "JS/jquery.min.js", "JS/jquery-ui.min.js", "JS/jquery.easing.js", "JS/menupublic.js", "name=\"viewport\"", "<link rel=\"stylesheet\" href=\"/skin/css/bootstrap.css\" />" })
            {
                Assert.Equal(1, Count(html, file));
            }
            Assert.DoesNotContain("bootstrapcdn", html);
            Assert.Equal(2, Count(html, "apmenu_effect("));
            // Without bootstrapcss, the Bootstrap stylesheet comes from the CDN instead.
            Assert.Contains("bootstrap.min.css", Site.Get("bootstrapcdn", 1, "UseBootstrap=\"true\""));
        }

        [Fact]
        public void EffectFillsTheChosenTemplateAndWrapsChildListsInDivs()
        {
            string html = Site.Get("effect", 1, "Animation=\"5\" MainDefaultColor=\"#111111\" MainAnimationColor=\"#222222\" ChildDefaultColor=\"#333333\" ChildAnimationColor=\"#444444\"");
            // Animation 5 gives hover, fade, easeInOutQuad and 400. The four colours follow in the
            // order main default, main animation, child default, child animation.
            Assert.Contains("<script type=\"text/javascript\" language=\"javascript\"> <!--\napmenu_effect(\"apmenu\", \"hover\", \"fade\", \"easeInOutQuad\", 400, \"#111111\", \"#222222\", \"#333333\", \"#444444\");\n//--></script>", html);
            Assert.Contains("About Us</span></a><div><ul><li", html);
            // With Animation 2, child lists stay plain ul elements with class "menu" rather than
            // being wrapped in a div.
            Assert.Contains("About Us</span></a><ul class=\"menu\"><li", Site.Get("effectplain", 1, "Animation=\"2\""));
        }

        [Fact]
        public void OutOfRangeAnimationFallsBackToMenu1()
        {
            // Animation 99 is out of range, so the call uses the settings of menu 1: hover, slide,
            // easeOutQuad and 300.
            Assert.Contains("apmenu_effect(\"apmenu\", \"hover\", \"slide\", \"easeOutQuad\", 300,", Site.Get("effectrange", 1, "Animation=\"99\""));
        }

        [Fact]
        public void Animation15OpensOnClick()
        {
            // Animation 15 is the template that opens submenus on click instead of hover.
            Assert.Contains("apmenu_effect(\"apmenu\", \"click\",", Site.Get("effectclick", 1, "Animation=\"15\""));
        }

        [Fact]
        public void AccordionAddsItsScriptInsteadOfTheEffect()
        {
            string html = Site.Get("accordion", 1, "IsAccordionEffect=\"true\" AccordionEvent=\"click\" Animation=\"3\"");
            // The accordion runs jQuery UI's accordion on the menu's ul, with headers taken from
            // top-level "a.head" anchors and the event set by AccordionEvent.
            Assert.Contains("$(\"#apmenu_ul\").accordion({ header: \"> li > a.head\", event: \"click\"", html);
            Assert.Contains("About Us</span></a><ul class=\"menu\"><li", html);
            // The easing script is still linked, but menupublic.js and the effect call are not,
            // even though Animation is set.
            Assert.Contains("JS/jquery.easing.js", html);
            Assert.DoesNotContain("menupublic", html);
            Assert.DoesNotContain("apmenu_effect(", html);
        }

        [Fact]
        public void ScriptsAreAddedWhenTheUrlHasNoDefaultPage()
        {
            // The page is requested by its own .aspx name rather than Default.aspx, and the
            // scripts must still be added.
            Assert.Contains("JS/menupublic.js", Site.Get("friendly/Home.aspx", 1, ""));
        }

        [Fact]
        public void ErrorInAddJsShowsANoticeWithoutItsDetailsAndTheMenuStillRenders()
        {
            // With head false, the page has no CSS placeholder, so adding the scripts fails. The
            // failure appears as the notice and no exception text, while the menu itself still
            // renders.
            string html = Site.Get("nohead", 1, false, "");
            Assert.Contains("currently unavailable", html);
            Assert.DoesNotContain("Exception", html);
            Assert.Contains("<span >Guests</span>", html);
        }
    }
}
