<%@ Control Language="C#" AutoEventWireup="true" Inherits="APMENU.APMENU" %>
<asp:Literal ID="ltContent" runat="server" EnableViewState="false" />
<asp:PlaceHolder ID="phScriptLib" runat="server" />
<asp:PlaceHolder ID="phScripts" runat="server" />
<asp:Panel ID="plAccordion" runat="server" Visible="false">
<script type="text/javascript">
jQuery(function ($) {
    var items = $("#<%= MenuName %>_ul > li"), current = items.index(items.filter(".current")), animation = "<%= AccordionAnimation %>";
    $("#<%= MenuName %>_ul").accordion({ header: "> li > a.head", event: "<%= AccordionEvent %>", heightStyle: "content", collapsible: true,
        active: current >= 0 ? current : false, animate: animation == "slide" ? {} : animation });
});
</script>
</asp:Panel>
<asp:Panel ID="plDropdownMenu" runat="server" Visible="false">
<script type="text/javascript">
document.getElementById("<%= MenuName %>").getElementsByTagName("select")[0].onchange = function () { window.location.href = this.value; };
</script>
</asp:Panel>
