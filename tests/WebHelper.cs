using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Tests
{
    /// <summary>Hosts a control in a page with a request, a session and cookies, as a site would.</summary>
    static class WebHelper
    {
        static WebHelper()
        {
            // What an ASP.NET host sets for its application domain, so pages and controls can read
            // the web configuration's defaults.
            string dir = System.AppDomain.CurrentDomain.BaseDirectory;
            System.AppDomain.CurrentDomain.SetData(".appPath", dir);
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            System.AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
            System.AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
        }

        // Without a hosting environment the web configuration finds no Web.config, so the
        // application's own settings (Tests.dll.config) are kept as the ones ConfigurationManager
        // reads once System.Web has started.
        static readonly System.Reflection.FieldInfo configSystem = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        static readonly object clientConfig = System.Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);

        public static Page NewPage(string query = "")
        {
            HttpContext.Current = null;
            var page = new Page { EnableEventValidation = false };
            var request = new HttpRequest("page.aspx", "http://localhost/page.aspx", query);
            var context = new HttpContext(request, new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            // What Page.ProcessRequest gives the page.
            SetPageField(page, "_context", context);
            SetPageField(page, "_request", context.Request);
            SetPageField(page, "_response", context.Response);
            System.Web.Configuration.WebConfigurationManager.GetSection("system.web/pages");
            configSystem.SetValue(null, clientConfig);
            return page;
        }

        static void SetPageField(Page page, string name, object value)
        {
            typeof(Page).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.SetValue(page, value);
        }

        public static string Render(Control control)
        {
            var sw = new StringWriter();
            control.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }

        /// <summary>Runs a stage of the control's page lifecycle, as the page would (OnLoad, OnPreRender ...).</summary>
        public static void Raise(Control control, string stage)
        {
            control.GetType().GetMethod(stage, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { typeof(System.EventArgs) }, null)
                .Invoke(control, new object[] { System.EventArgs.Empty });
        }

        /// <summary>Clicks a button as a postback would.</summary>
        public static void Click(System.Web.UI.WebControls.Button button)
        {
            Raise(button, "OnClick");
        }

        /// <summary>The controls below root, depth first.</summary>
        public static System.Collections.Generic.IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
