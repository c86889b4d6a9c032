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

// The custom effect: a child list opens displayDelay ms after the pointer arrives, over displaySpeed
// ms, and closes hiddenDelay ms after it leaves, over hiddenSpeed ms. A highlight (class
// "lavalamp") slides to the pointed top item in slideSpeed ms, along the row for direction "H",
// down the column otherwise, and back to the current item. colours.main and colours.sub, where
// given, fade their anchors to the second of their bg and text colours and back to the first.
function apmenu_custom(menu, direction, displayDelay, displaySpeed, hiddenDelay, hiddenSpeed, slideSpeed, colours) {
    jQuery(function ($) {
        var root = $("#" + menu + "_ul").css("position", "relative"), items = root.children("li");
        var home = items.filter(".current").first();
        if (!home.length) { home = items.first(); }
        var lamp = $("<li class=\"lavalamp\"></li>").appendTo(root);
        function move(item, speed) {
            var at = item.position(), to = { left: at.left, top: at.top, width: item.outerWidth(), height: item.outerHeight() };
            if (speed == 0) {
                lamp.css(to);
            } else {
                delete to[direction == "H" ? "top" : "left"];
                delete to[direction == "H" ? "height" : "width"];
                lamp.stop(true).animate(to, speed);
            }
        }
        lamp.css({ position: "absolute", pointerEvents: "none" });
        move(home, 0);
        items.hover(function () { move($(this), slideSpeed); }, function () { move(home, slideSpeed); });
        root.find("li").each(function () {
            var list = $(this).children("div").hide(), timer;
            $(this).hover(function () {
                clearTimeout(timer);
                timer = setTimeout(function () { list.stop(true, true).slideDown(displaySpeed); }, displayDelay);
            }, function () {
                clearTimeout(timer);
                timer = setTimeout(function () { list.stop(true, true).slideUp(hiddenSpeed); }, hiddenDelay);
            });
        });
        function fade(links, part) {
            function state(i) {
                var css = {};
                if (part.bg) { css.backgroundColor = part.bg[i]; }
                if (part.text) { css.color = part.text[i]; }
                return css;
            }
            links.css(state(0)).hover(function () { $(this).stop(true).animate(state(1), part.fadeIn); }, function () { $(this).stop(true).animate(state(0), part.fadeOut); });
        }
        if (colours.main) { fade(items.children("a"), colours.main); }
        if (colours.sub) { fade(root.find("li li > a"), colours.sub); }
    });
}
