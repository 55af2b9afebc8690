/*
 * Renames a file or folder below the site root from an admin dialog, and only the founder account
 * may do it. The query string supplies a folder path relative to webpath, the current name and a
 * type flag. On postback the new name is read from the form, and both mapped paths are checked to
 * stay inside the root. The old entry's existence is then checked, and the entry is moved to the
 * new name. Each postback outcome goes back to the browser through the script field; on success it
 * calls ReturnValue with the new name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Common.Net;
using Focus.Factory;
using System.IO;
using Focus.Entity;
using Focus.Data;
using Focus;
using Focus.Collections.Generic;
using Focus.Web.UI;
using Focus.Web.UI.Pages;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.HtmlControls;

namespace Focus.Admin
{
    public partial class createdirectory : AdminPage
    {
        /// <summary>
        /// Folder relative to webpath, with one leading slash and one trailing slash stripped; an
        /// empty value means the root itself.
        /// </summary>
        public string path;
        public string dirpath;
        public string type;
        public string filename;
        protected override void ShowPage()
        {
            // Non-founders get a message and return at once, so no path is ever resolved for them.
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
            path = FNTRequest.GetString("path");
            // Normalising lets the path be joined with a single slash later: "/news/img/" becomes
            // "news/img/" and then "news/img". Only one slash is trimmed from each end.
            if (path.StartsWith("/"))
                path = path.Substring(1, path.Length - 1);
            if (path.LastIndexOf("/") >= 0)
                if (path.Substring(path.LastIndexOf("/")) == "/")
                    path = path.Substring(0, path.LastIndexOf("/"));
            type = FNTRequest.GetString("type");
            filename = FNTRequest.GetString("filename");
            // An empty path joins the name directly to webpath; otherwise path and "news" with
            // "a.jpg" give webpath + "news/a.jpg" before mapping to disk.
            string filepath = Utils.GetMapPath(webpath + (path == "" ? "" : path + "/") + filename);
            if (ispost)
            {
                if (Utils.IsCrossSitePost())
                {
                    script = "<script language=javascript>alert('您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。');</script>";
                    script += "<script language=javascript>history.back();</script>";
                }
                else
                {
                    string filenewname = FNTRequest.GetString("newfilename");
                    // The new name goes into the same folder as the old one, so the move acts as a
                    // rename.
                    string Src = Utils.GetMapPath(webpath + (path == "" ? "" : path + "/") + filenewname);
                    string rootpath = Utils.GetMapPath(webpath);
                    // Either name could contain ".." segments, so both mapped paths are checked
                    // against the root before anything on disk is touched.
                    if (!IsInsideFolder(rootpath, filepath) || !IsInsideFolder(rootpath, Src))
                    {
                        script = "<script language=javascript>alert('文件路径不正确。');</script>";
                        script += "<script language=javascript>history.back();</script>";
                        return;
                    }
                    // An empty type means a folder; any other value means a file, and the matching
                    // existence check runs.
                    if (type == "")
                    {
                        if (!Directory.Exists(filepath))
                        {
                            script = "<script language=javascript>alert('文件夹" + filename + "已不存在。');</script>";
                            script += "<script language=javascript>window.close();</script>"; 
                            return;
                        }
                    }
                    else
                    {
                        if (!File.Exists(filepath))
                        {
                            script = "<script language=javascript>alert('文件" + filename + "已不存在。');</script>";
                            script += "<script language=javascript>window.close();</script>";
                            return ;
                        }
                    }
                    try
                    {
                        // The same DirectoryInfo.MoveTo call serves both the folder and the file
                        // case. Any exception, such as a missing write permission or an existing
                        // target name, leads to the error alert and a step back in history.
                        DirectoryInfo fso = new DirectoryInfo(filepath);
                        fso.MoveTo(Src);
                        script +=  "<script language=javascript>ReturnValue('" + filenewname + "');</script>";
                    }
                    catch
                    {
                        script = "<script language=javascript>alert('文件更名错误，请检查目录是否有写的权限');</script>";
                        script += "<script language=javascript>history.back();</script>";
                    }
                }
            }
        }

        /// <summary>
        /// Resolves both paths with Path.GetFullPath, which collapses "." and ".." segments, then
        /// compares them without regard to case. The root gets exactly one trailing separator, so a
        /// root of "C:\web" does not accept "C:\website\x". Any exception from an invalid path
        /// returns false, which the caller treats as outside the root.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string targetPath)
        {
            try
            {
                string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(targetPath);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
    }
}
