/*
 * These tests cover the script call the menu writes when IsCustomEffect is on. That call carries
 * the direction letter, five speeds and a colour object whose main and sub parts, and whose bg and
 * text entries, follow the four IsUse switches. Each test writes a page through Site.Get with the
 * attributes under test and looks for an exact snippet in the HTML that comes back.
 */
using Xunit;

namespace APMENU.Tests
{
    public class CustomTests
    {
        /// <summary>
        /// Main and Sub hold the colour block expected when all four switches are on. Main ends in
        /// ", " so that Main + Sub is the whole object body.
        /// </summary>
        private const string Main = "main: {bg: [\"#FFFF00\", \"#0000FF\"], text: [\"#000000\", \"#FFFFFF\"], fadeIn: 500, fadeOut: 200}, ";
        private const string Sub = "sub: {bg: [\"#FFFF00\", \"#0000FF\"], text: [\"#000000\", \"#FFFFFF\"], fadeIn: 500, fadeOut: 200}";

        [Fact]
        public void HorizontalTemplateGetsItsSpeedsAndColours()
        {
            string html = Site.Get("custom", 1, "IsCustomEffect=\"true\" CustomSubMenuDisplayDelaySpeed=\"11\" CustomSubMenuDisplayAnimationSpeed=\"22\" CustomSubMenuHiddenDelaySpeed=\"33\" CustomSubMenuHiddenAnimationSpeed=\"44\" CustomLavaLampSlidingSpeed=\"55\"");
            // The five numbers follow the attribute order: display delay, display animation,
            // hidden delay, hidden animation and lava-lamp speed. The second assertion shows that
            // this template wraps child lists in a div.
            Assert.Contains("<!--\napmenu_custom(\"apmenu\", \"H\", 11, 22, 33, 44, 55, {" + Main + Sub + "});\n//--></script>", html);
            Assert.Contains("About Us</span></a><div><ul><li", html);
        }

        [Fact]
        public void AnyDirectionButCapitalHIsVertical()
        {
            // No speeds are set here, so the defaults 150, 200, 50, 150 and 400 appear. Lower-case
            // "h" still gives "V", because only a capital H counts as horizontal.
            Assert.Contains("apmenu_custom(\"apmenu\", \"V\", 150, 200, 50, 150, 400, {" + Main + Sub + "});", Site.Get("customv", 1, "IsCustomEffect=\"true\" VerticalOrHorizontal=\"h\""));
        }

        [Fact]
        public void AllSwitchesOffDropTheColourBlock()
        {
            // With all four switches off, the colour object is empty and directly follows the last
            // speed, 400.
            Assert.Contains("400, {});", Site.Get("customoff", 1, "IsCustomEffect=\"true\" IsUseMainBgAnimation=\"false\" IsUseMainTextAnimation=\"false\" IsUseSubBgAnimation=\"false\" IsUseSubTextAnimation=\"false\""));
        }

        [Fact]
        public void MainSwitchesOffDropTheMainPart()
        {
            Assert.Contains("400, {" + Sub + "});", Site.Get("custommainoff", 1, "IsCustomEffect=\"true\" IsUseMainBgAnimation=\"false\" IsUseMainTextAnimation=\"false\""));
        }

        [Fact]
        public void OneOfBackgroundAndTextLeavesNoComma()
        {
            string html = Site.Get("customone", 1, "IsCustomEffect=\"true\" IsUseMainTextAnimation=\"false\" IsUseSubBgAnimation=\"false\"");
            // When only one of bg and text is kept, a space stands where the dropped entry and its
            // comma were, as in "] , fadeIn" and "{ text:".
            Assert.Contains("400, {main: {bg: [\"#FFFF00\", \"#0000FF\"] , fadeIn: 500, fadeOut: 200}, sub: { text: [\"#000000\", \"#FFFFFF\"], fadeIn: 500, fadeOut: 200}});", html);
        }
    }
}
