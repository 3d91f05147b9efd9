/*
 * Stores and reads long-lived cookies on an ASP.NET Page, prefixing each cookie name with the
 * request URL cut at a marker string so that the same name can hold a separate value per URL.
 * SetCookie URL-encodes the value and adds a cookie that expires at DateTime.MaxValue. GetCookie
 * builds the name the same way, looks the cookie up in the request, and returns its UTF-8
 * URL-decoded value, or an empty string.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;

namespace App.Cookies
{
    class PageCookies
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetCookie(System.Web.UI.Page page, string name, string value)
        {
            string url = "";
            try
            {
                url = page.Request.Url.ToString();
            }
            catch
            {
                // If reading the request URL throws, the app-relative virtual path becomes the
                // name prefix instead.
                url = page.AppRelativeVirtualPath;
            }
            int index = url.IndexOf(MemoryPatching.MemoryPatcher.DecryptString(4930));
            // Requiring index > 0 keeps the whole URL as the prefix when the marker is absent (-1)
            // and also when it sits at position 0.
            if (index > 0)
            {
                url = url.Substring(0, index);
            }
            string cookieName = url + name;
            System.Web.HttpCookie cookie = new System.Web.HttpCookie(cookieName);
            cookie.Value = System.Web.HttpUtility.UrlEncode(value);
            cookie.Expires = System.DateTime.MaxValue;
            page.Response.Cookies.Add(cookie);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetCookie(System.Web.UI.Page page, string name)
        {
            string empty = string.Empty;
            string result = "";
            string url = "";
            try
            {
                url = page.Request.Url.ToString();
            }
            catch
            {
                url = page.AppRelativeVirtualPath;
            }
            // Any exception while building the name or decoding is swallowed, so a failure gives
            // the same empty-string result as a missing cookie.
            try
            {
                int index = url.IndexOf(MemoryPatching.MemoryPatcher.DecryptString(4936));
                if (index > 0)
                {
                    url = url.Substring(0, index);
                }
                string cookieName = url + name;
                System.Web.HttpCookie cookie = page.Request.Cookies.Get(cookieName);
                if (cookie != null)
                {
                    string decoded = System.Web.HttpUtility.UrlDecode(cookie.Value, System.Text.Encoding.UTF8);
                    if (!string.IsNullOrEmpty(decoded))
                    {
                        result = decoded;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
