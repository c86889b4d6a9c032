<%@ Page Language="C#" %>
<%@ Register TagPrefix="dnn" TagName="APMENU" Src="~/DesktopModules/APMENU/APMENU.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>APMENU</title>
<asp:PlaceHolder ID="CSS" runat="server" />
<link rel="stylesheet" type="text/css" href="skin/skin.css" />
</head>
<body>
<form runat="server">
<dnn:APMENU runat="server" MenuType="0" Animation="3" IsDisplayPageTitle="true" MainDefaultColor="#FFFFFF" MainAnimationColor="#FFCC00" ChildDefaultColor="#FFFFFF" ChildAnimationColor="#FFCC00" />
</form>
</body>
</html>
