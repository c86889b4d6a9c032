// APMENU's shared effect code; the effect templates in App_LocalResources/APMENU.ascx.resx call it.

// Child lists (or their div wrappers) start hidden and open with the effect and easing when the
// pointer is on their item, or when the item is clicked for event "click". Anchor text colours
// animate between the default and animation colours: main on the top level, child below it.
function apmenu_effect(menu, event, effect, easing, speed, mainDefault, mainAnimation, childDefault, childAnimation) {
    jQuery(function ($) {
        var props = { slide: ["height"], fade: ["opacity"], width: ["width"], both: ["height", "opacity"] }[effect];
        function toggle(list, value) {
            var to = {};
            $.each(props, function (i, name) { to[name] = value; });
            list.stop(true, true).animate(to, speed, easing);
        }
        $("#" + menu + " li").each(function () {
            var item = $(this), link = item.children("a"), list = item.children("ul, div").hide();
            var top = item.parent().is("#" + menu + "_ul");
            var from = top ? mainDefault : childDefault, to = top ? mainAnimation : childAnimation;
            link.css("color", from);
            item.hover(function () {
                link.stop(true).animate({ color: to }, speed);
                if (event != "click") { toggle(list, "show"); }
            }, function () {
                link.stop(true).animate({ color: from }, speed);
                toggle(list, "hide");
            });
            if (event == "click" && list.length) {
                link.click(function (e) {
                    e.preventDefault();
                    toggle(list, list.is(":visible") ? "hide" : "show");
                });
            }
        });
    });
}
