/*
 * Sends a file from inside the web application to a logged-in admin. The url query value is mapped
 * to a physical path, checked to lie under the application root and to exist, and then passed to
 * PageUtils.Download. Any other case writes an alert script that goes back one page.
 */
using System.Web;
using Focus.Common;
using Focus.Config;

namespace Focus.Admin
{
    public class downloads : Focus.Web.UI.Pages.AdminHandler
    {
        public override void ProcessRequest(HttpContext context)
        {
            string url = FNTRequest.GetString("url");
            // A non-positive userid means there is no login session, so the request stops before
            // the url is mapped.
            if (userid <= 0)
            {
                context.Response.Write("<script language=\"javascript\">alert('对不起，您没有登录或超时！');history.back();</script>");
                return;
            }
            bool download = false;
            if (url != "")
            {
                string path = Utils.GetMapPath(url);
                if (IsWithinApplication(path) && System.IO.File.Exists(path))
                {
                    PageUtils.Download(context.Response, path);
                    download = true;
                }
                else
                {
                    download = false;    
                }
            }
            else
            {
                download = false;
            }
            if (!download)
            {
                context.Response.Write("<script language=\"javascript\">alert('下载失败，此文件已不存在！');history.back();</script>");
                return;
            }

        }

        private static bool IsWithinApplication(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            // The trailing separator is added so that a sibling folder sharing the prefix is not
            // counted as inside. For example, a root of C:\site does not match the path
            // C:\site2\a.txt.
            string root = System.IO.Path.GetFullPath(HttpRuntime.AppDomainAppPath);
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves ".." segments first, so "files/../../x" is compared in its
            // resolved form. The prefix match ignores case.
            string full = System.IO.Path.GetFullPath(path);
            return full.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
        }

    }
}
