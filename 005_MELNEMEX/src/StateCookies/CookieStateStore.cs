/*
 * Saves and restores the text of a search filter control in a cookie, so the filter's input
 * survives between visits. The cookie name is the page key joined to the control's UniqueID, and
 * save and restore build it the same way so that they find the same cookie. Controls that do not
 * implement ISearchFilter are ignored: save writes nothing and restore returns false.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using SearchFilterModels;

namespace StateCookies
{
    /// <summary>
    /// 使用Cookie保存和恢复查询控件的输入值
    /// </summary>
    internal class CookieStateStore
    {
        /// <summary>
        /// 保存控件的值到Cookie
        /// </summary>
        /// <param name="page">所在页面</param>
        /// <param name="control">查询控件</param>
        public static void SaveControlState(Page page, Control control)
        {
            ISearchFilter filter = control as ISearchFilter;
            if (filter != null)
            {
                // Reading Request.Url can throw when no request is available. The catch then falls
                // back to the app-relative path. The full URL includes the query string, so the
                // same page opened with different query strings keeps separate cookies.
                string pageKey = "";
                try
                {
                    pageKey = page.Request.Url.ToString();
                }
                catch
                {
                    pageKey = page.AppRelativeVirtualPath;
                }
                // For example, page key "~/List.aspx" and UniqueID "ctl00$f1" give the cookie name
                // "~/List.aspxctl00$f1".
                string cookieName = pageKey + control.UniqueID;
                HttpCookie cookie = new HttpCookie(cookieName);
                // The value is URL-encoded so that separators and non-ASCII text fit in a cookie.
                // Restore decodes it as UTF-8.
                cookie.Value = HttpUtility.UrlEncode(filter.Value);
                // With MaxValue as the expiry, the browser keeps the cookie across sessions
                // instead of dropping it when it closes.
                cookie.Expires = DateTime.MaxValue;
                page.Response.Cookies.Add(cookie);
            }
        }

        /// <summary>
        /// 从Cookie恢复控件的值
        /// </summary>
        /// <param name="page">所在页面</param>
        /// <param name="control">查询控件</param>
        /// <returns>是否恢复了值</returns>
        public static bool RestoreControlState(Page page, Control control)
        {
            ISearchFilter filter = control as ISearchFilter;
            bool restored = false;
            if (filter != null)
            {
                string pageKey = "";
                try
                {
                    pageKey = page.Request.Url.ToString();
                }
                catch
                {
                    pageKey = page.AppRelativeVirtualPath;
                }
                string cookieName = pageKey + control.UniqueID;
                HttpCookie cookie = page.Request.Cookies.Get(cookieName);
                if (cookie != null)
                {
                    string value = HttpUtility.UrlDecode(cookie.Value, Encoding.UTF8);
                    // An empty decoded value leaves the control's current value in place and is
                    // reported as not restored.
                    if (!string.IsNullOrEmpty(value))
                    {
                        filter.Value = value;
                        restored = true;
                    }
                }
            }
            return restored;
        }
    }
}
