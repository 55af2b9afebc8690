/*
 * Renames a folder or file inside a template directory, for founders only. ShowPage normalizes
 * dirpath and maps templates/path/dirpath/filename to a physical path. On a post that passes the
 * cross-site check, it validates the source and the new name. IsInTemplateFolder must place both
 * under the templates root before the item is moved. Every outcome is reported by putting
 * JavaScript in script, and on success ReturnValue receives the new name.
 */
namespace Focus.Admin
{
    using Focus.Common;
    using Focus.Entity.Enum;
    using Focus.Web.UI.Pages;
    using System;
    using System.IO;
    using System.Text.RegularExpressions;

    /// <summary>
    ///setdirectory 的摘要说明。
    /// </summary>
    public class setdirectory : AdminPage
    {
        public string dirpath;
        public string filename;
        public string path;
        public string type;

        protected override void ShowPage()
        {
            if (!isfounder)
            {
                base.AddMsgLine("对不起，您没有权限。");
                base.SetShowClose(false);
                base.ShowMessage(msgbox_text, Titletype.Error);
            }
            else
            {
                this.path = FNTRequest.GetString("path");
                this.dirpath = FNTRequest.GetString("dirpath");
                // One leading slash is dropped and one trailing slash removed, so "/a/b/" becomes
                // "a/b"; only one of each is stripped.
                if (this.dirpath.StartsWith("/"))
                {
                    this.dirpath = this.dirpath.Substring(1, this.dirpath.Length - 1);
                }
                if (this.dirpath.LastIndexOf("/") >= 0)
                {
                    if (this.dirpath.Substring(this.dirpath.LastIndexOf("/")) == "/")
                    {
                        this.dirpath = this.dirpath.Substring(0, this.dirpath.LastIndexOf("/"));
                    }
                }
                this.type = FNTRequest.GetString("type");
                this.filename = FNTRequest.GetString("filename");
                // destDirName below uses the same templates/path/dirpath prefix, so source and
                // target differ only in the final name.
                string path = Utils.GetMapPath(webpath + "templates/" + this.path + "/" + ((this.dirpath == "") ? "" : (this.dirpath + "/")) + this.filename);
                if (this.ispost)
                {
                    // A cross-site post only sets an alert and a back-navigation script; nothing
                    // is renamed.
                    if (Utils.IsCrossSitePost())
                    {
                        this.script = "<script language=javascript>alert('您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。');</script>";
                        this.script = this.script + "<script language=javascript>history.back();</script>";
                    }
                    else
                    {
                        string newfilename = FNTRequest.GetString("newfilename");
                        string pattern = @"^[a-zA-Z0-9_]+$";
                        // An empty type means the item is a folder; any other value treats it as a
                        // file.
                        if (this.type == "")
                        {
                            if (!this.IsInTemplateFolder(path) || !Directory.Exists(path))
                            {
                                this.script = "<script language=javascript>alert('文件夹" + this.filename + "已不存在。');</script>";
                                this.script = this.script + "<script language=javascript>window.close();</script>";
                                return;
                            }
                            // Folder names are checked, after trimming, against letters, digits
                            // and underscores only.
                            if (!Regex.IsMatch(newfilename.Trim(), pattern, RegexOptions.IgnoreCase))
                            {
                                this.script = "<script language=javascript>alert('目录名称只能由数字、字母、下划线组成');</script>";
                                this.script = this.script + "<script language=javascript>history.back();</script>";
                                return;
                            }
                        }
                        else
                        {
                            if (!this.IsInTemplateFolder(path) || !File.Exists(path))
                            {
                                this.script = "<script language=javascript>alert('文件" + this.filename + "已不存在。');</script>";
                                this.script = this.script + "<script language=javascript>window.close();</script>";
                                return;
                            }
                            // For names containing ".htm", only the part before the first dot is
                            // checked, so "index.htm" tests "index". Names without ".htm" do not
                            // go through the pattern.
                            if (newfilename.LastIndexOf(".htm") >= 0)
                            {
                                if (!Regex.IsMatch(newfilename.Trim().Split(new char[] { '.' })[0], pattern, RegexOptions.IgnoreCase))
                                {
                                    this.script = "<script language=javascript>alert('模板文件名称只能由数字、字母、下划线组成');</script>";
                                    this.script = this.script + "<script language=javascript>history.back();</script>";
                                    return;
                                }
                            }
                        }
                        string destDirName = Utils.GetMapPath(webpath + "templates/" + this.path + "/" + ((this.dirpath == "") ? "" : (this.dirpath + "/")) + newfilename);
                        // The target is checked again after mapping, which rejects names whose
                        // resolved path leaves the templates root.
                        if (!this.IsInTemplateFolder(destDirName))
                        {
                            this.script = "<script language=javascript>alert('名称不正确');</script>";
                            this.script = this.script + "<script language=javascript>history.back();</script>";
                            return;
                        }
                        try
                        {
                            // The same DirectoryInfo.MoveTo call is reached for folders and files
                            // alike. Any exception ends in the generic rename-error script.
                            new DirectoryInfo(path).MoveTo(destDirName);
                            this.script = this.script + "<script language=javascript>ReturnValue('" + newfilename + "');</script>";
                        }
                        catch
                        {
                            this.script = "<script language=javascript>alert('文件更名错误，请检查目录是否有写的权限');</script>";
                            this.script = this.script + "<script language=javascript>history.back();</script>";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves both paths and accepts only a candidate starting with the templates root plus
        /// one separator, ignoring case. The added separator keeps a sibling folder such as
        /// "templatesX" from matching. Any exception during resolution returns false.
        /// </summary>
        private bool IsInTemplateFolder(string fullpath)
        {
            try
            {
                string root = Path.GetFullPath(Utils.GetMapPath(webpath + "templates/")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(fullpath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
