using System;
using System.IO;
using System.Net;

namespace APMENU.Tests
{
    /// <summary>
    /// Each case is a page t/[folder]/Default.aspx (or t/[folder], where it names an .aspx page) of the
    /// served site that declares the skin object with the attributes under test, fetched over HTTP
    /// for page tabid.
    /// </summary>
    public static class Site
    {
        public static string Get(string folder, int tabid, bool head, params string[] menus)
        {
            string page = "<%@ Page Language=\"C#\" %>\n<%@ Register TagPrefix=\"dnn\" TagName=\"APMENU\" Src=\"~/DesktopModules/APMENU/APMENU.ascx\" %>\n<html><head runat=\"server\">"
                + (head ? "<asp:PlaceHolder ID=\"CSS\" runat=\"server\" />" : "") + "</head><body><form runat=\"server\">\n";
            foreach (string menu in menus)
            {
                page += "<dnn:APMENU runat=\"server\" " + menu + " />\n";
            }
            string path = folder.EndsWith(".aspx") ? folder : folder + "/Default.aspx";
            string file = Path.Combine(Environment.GetEnvironmentVariable("SITE"), "t", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            page += "</form></body></html>";
            if (!File.Exists(file) || File.ReadAllText(file) != page)
            {
                File.WriteAllText(file, page);
            }
            using (WebClient client = new WebClient())
            {
                return client.DownloadString("http://127.0.0.1:" + Environment.GetEnvironmentVariable("PORT") + "/t/" + path + "?tabid=" + tabid);
            }
        }

        public static string Get(string folder, int tabid, string menu)
        {
            return Get(folder, tabid, true, menu);
        }
    }
}
