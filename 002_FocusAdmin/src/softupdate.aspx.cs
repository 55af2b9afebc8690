/*
 * Drives an administrator-only upgrade of the running site from an uploaded zip package. ShowPage
 * sets a version label and a timestamp, and only ShowPage assigns them; btnUpdate_Click and its
 * helpers read them to build the backup folder cache/updatebackup/{ver}/{updatetime}/. The click
 * handler unzips the package under cache/upgrade and then works in a fixed order: it removes
 * listed paths, moves new files in with backups, runs SQL, runs an update assembly, rebuilds
 * templates, resets caches, reads a restart flag and records the upgrade in
 * config/localupdate.config. Control files inside the package steer these steps and are never
 * copied into the site.
 */
using System;
using System.Data;
using System.Web;
using System.IO;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Data;
using Focus.Config;
using Focus.TemplateEngine;
using Focus.Factory;
using Focus.Cache;
using System.Xml;
using Focus.Control;
using Focus.Web.UI.Pages;


namespace Focus.Admin
{
    public partial class softupdate : AdminPage
    {
        /// <summary>
        /// Version label made of "v" plus the assembly version; it names the per-version backup
        /// folder and the element under optionalupdate in localupdate.config.
        /// </summary>
        public string ver;
        /// <summary>
        /// Fourteen-digit local timestamp (yyyyMMddHHmmss) that keeps the backups of repeated
        /// upgrades of the same version apart; it is also stored with the version in
        /// localupdate.config.
        /// </summary>
        public string updatetime = "";
        /// <summary>
        /// Integer taken from the op request value, or 0 when it is absent or not a number.
        /// </summary>
        public int op;

        /// <summary>
        /// Only founders get the page. Anyone else sees a no-permission message box without a close
        /// button, and ver, updatetime and op keep their defaults.
        /// </summary>
        protected override void ShowPage()
        {
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
            else
            {
                ver = "v" + Utils.GetAssemblyVersion();
                // One timestamp is taken per request, so every item moved during this upgrade
                // lands in the same backup folder.
                updatetime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                op = FNTRequest.GetInt("op", 0);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This handler and Button1_Click do the same thing: after the cookie check they only
        /// report that the installed software is already current, and neither contacts any server.
        /// </summary>
        protected void Button2_Click(object sender, EventArgs e)
        {
            if (!CheckCookie()) { return; }
            Alert("您安装的软件已是最新版本，无需升级!");
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            if (!CheckCookie()) { return; }
            Alert("您安装的软件已是最新版本，无需升级!");
        }


        /// <summary>
        /// Does nothing unless the cookie check passes and a file was posted. The upload helper
        /// returns the stored file name through fullfilename, and every later path is built from it
        /// relative to cache/upgrade/.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            if (!CheckCookie()) { return; }
            if (Attachments.IsPostFile())
            {
                string fullfilename = "";
                if (SortUpdates.UpladSoftUpFile(out fullfilename))
                {

                    // The archive must actually be in cache/upgrade before extraction; otherwise
                    // the upgrade is reported as failed and nothing else runs.
                    if (File.Exists(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename)))
                    {
                        // A folder left by an earlier extraction of a package with the same base
                        // name is removed first, so its stale files cannot be applied.
                        if (Directory.Exists(Utils.GetMapPath(webpath + "cache/upgrade/" + Path.GetFileNameWithoutExtension(fullfilename))))
                        {
                            Directory.Delete(Utils.GetMapPath(webpath + "cache/upgrade/" + Path.GetFileNameWithoutExtension(fullfilename)), true);
                        }
                        // Any exception during extraction deletes the archive and stops with an
                        // illegal-path message, before any site file has been touched.
                        try
                        {
                            Zips z = new Zips();
                            z.UnZipFile(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename), "");
                        }
                        catch
                        {
                            File.Delete(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename)); Alert("升级失败，更新文件中含有非法路径!"); return;
                        }

                        // From here on only the extracted folder is used. The archive is deleted
                        // and fullfilename is cut to its base name (patch.zip becomes patch), so
                        // the helpers look for the package under cache/upgrade/patch/.
                        File.Delete(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename));
                        fullfilename = Path.GetFileNameWithoutExtension(fullfilename);
                        // The backup root for this upgrade is created up front, because both
                        // DeleteFiles and DisposeFile move the items they replace into it.
                        if (!Directory.Exists(Utils.GetMapPath(webpath.ToLower() + "cache/updatebackup/" + ver + "/" + updatetime + "/")))
                        {
                            Directory.CreateDirectory(Utils.GetMapPath(webpath.ToLower() + "cache/updatebackup/" + ver + "/" + updatetime + "/"));
                        }
                        // Listed deletions run before the new files are moved in, and the SQL
                        // script runs after both steps.
                        DeleteFiles(fullfilename);
                        DisposeFile(fullfilename, "");
                        if (File.Exists(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename + "/sql.config")))
                        {
                            RunSql(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename + "/sql.config"));
                        }
                        // The update assembly, the template rebuild and the cache resets run only
                        // after the new files are in place, so they work on the upgraded site.
                        CodeCompiler(fullfilename);
                        BuildTemplates(fullfilename);
                        RemoveCache(fullfilename);

                        // The restart flag is read before the package folder is deleted below,
                        // because restart.config lives inside that folder.
                        bool isReboot = ReStatrSys(fullfilename);
                        if (Directory.Exists(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename)))
                        {
                            Directory.Delete(Utils.GetMapPath(webpath + "cache/upgrade/" + fullfilename), true);
                        }
                        if (File.Exists(Utils.GetMapPath(webpath + "bin/Focus.Update.dll")))
                        {
                            File.Delete(Utils.GetMapPath(webpath + "bin/Focus.Update.dll"));
                        }
                        SaveOptionalUpgradeInfo();
                        // With the restart flag set, the parent frame is sent to logout.aspx;
                        // otherwise the page reloads itself.
                        if (isReboot)
                        {
                            RegisterStartupScript("", "<script language=\"javascript\">alert('软件升级成功，点击[确定]重启BMS系统才能生效!');</script>");
                            RegisterStartupScript("PAGE", "window.parent.location.href='logout.aspx';");
                        }
                        else
                        {
                            RegisterStartupScript("", "<script language=\"javascript\">alert('软件升级成功!');</script>");
                            RegisterStartupScript("PAGE", "window.location.href='softupdate.aspx';");
                        }

                    }
                    else
                    {
                        Alert("升级失败，更新文件错误！");
                    }
                }
                else
                {
                    Alert("上传文件错误，请检查系统目录是否有写的权限！");
                }
            }
        }
        /// <summary>
        /// Reads the script as UTF-8, replaces every ixlanex_ with the configured table prefix,
        /// trims it and appends CRLF so that a final GO also acts as a separator. It then splits on
        /// GO or go followed by CRLF; for example "A\r\nGO\r\nB\r\nGO" becomes the batches A and B.
        /// Blank batches are skipped, and a failing batch only writes its error message to the
        /// response, so the later batches still run.
        /// </summary>
        private void RunSql(string sqlpath)
        {
            StringBuilder templatecontent = new StringBuilder();
            BaseConfigInfo baseconfig = BaseConfigs.GetBaseConfig();
            using (StreamReader sr = new StreamReader(sqlpath, Encoding.UTF8))
            {
                templatecontent.Append(sr.ReadToEnd());
                sr.Close();
            }
            string sql = templatecontent.Replace("ixlanex_", baseconfig.Tableprefix).ToString().Trim() + "\r\n";
            string[] sqlarr = sql.Split(new string[] { "GO\r\n", "go\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strsql in sqlarr)
            {
                if (strsql.Trim() == "")
                {
                    continue;
                }
                try
                {
                    global::Focus.DataBase.DbHelper.ExecuteNonQuery(CommandType.Text, strsql);
                }
                catch (Exception e)
                {
                    Response.Write(e.Message);
                }
            }
        }
        /// <summary>
        /// Mirrors one package folder into the site. dirpath is empty for the root; path1 is the
        /// package folder, path2 the live folder and path3 the backup folder, all for the same
        /// relative dirpath. Subfolders are handled first by recursion, extending dirpath as /bin,
        /// then /bin/x. For each file, any live copy is moved to backup and the package file is
        /// moved into the live folder.
        /// </summary>
        private void DisposeFile(string path, string dirpath)
        {
            string path1 = Utils.GetMapPath(webpath + "cache/upgrade/" + path + "/" + dirpath + "/");
            string path2 = Utils.GetMapPath(webpath + "/" + dirpath + "/");
            string path3 = Utils.GetMapPath(webpath + "cache/updatebackup/" + ver + "/" + updatetime + "/" + dirpath + "/");
            DirectoryInfo Dir1 = new DirectoryInfo(path1);
            //创建对应的升级文件夹和备份文件夹
            if (!Directory.Exists(path2))
            {
                Directory.CreateDirectory(path2);
            }
            if (!Directory.Exists(path3))
            {
                Directory.CreateDirectory(path3);
            }


            // 子文件夹递归处理；文件先备份原文件，再移入新文件.
            foreach (DirectoryInfo item in Dir1.GetDirectories())
            {
                DisposeFile(path, dirpath + "/" + item.Name);
            }
            foreach (FileInfo item in Dir1.GetFiles())
            {
                try
                {
                    // Names are compared in lower case. Control files and the update assembly stay
                    // in the package, so later steps can still read them; the whole package folder
                    // is deleted at the end.
                    if (item.Name.ToLower() != "sql.config" && item.Name.ToLower() != "build.config" && item.Name.ToLower() != "delete.config" && item.Name.ToLower() != "remove.config" && item.Name.ToLower() != "restart.config" && item.Name.ToLower() != "focus.update.dll")
                    {
                        if (File.Exists(path2 + item.Name))
                        {
                            // File.Move fails when its target exists, so an older backup of the
                            // same name is deleted first. Moving the live file out before the new
                            // one comes in keeps the two moves from colliding.
                            if (File.Exists(path3 + item.Name))
                            {
                                File.Delete(path3 + item.Name);
                            }
                            File.Move(path2 + item.Name, path3 + item.Name);
                        }
                        File.Move(path1 + item.Name, path2 + item.Name);
                    }
                }
                catch (UnauthorizedAccessException e)
                {
                    string str = e.Message;
                    // An access failure is rethrown with the live folder path, so the message says
                    // where write permission is missing. Other exceptions pass through unchanged
                    // and stop the upgrade.
                    throw new UnauthorizedAccessException("对路径\"" + path2 + "\"的访问被拒绝。可能无写权限。");
                }

            }

        }
        /// <summary>
        /// Reads delete.config into a DataSet. For each row of its first table with a non-empty
        /// xpath, the site-relative path is moved into the matching place under the backup folder.
        /// xpath is appended directly to the mapped site root, for example bin/Old.dll. Each row is
        /// tried both as a folder and as a file, and any error on a row is swallowed so the next
        /// row still runs.
        /// </summary>
        private void DeleteFiles(string path)
        {
            string backpath = Utils.GetMapPath(webpath + "cache/updatebackup/" + ver + "/" + updatetime + "/");
            string configpath = Utils.GetMapPath(webpath);
            string deletefilepath = Utils.GetMapPath(webpath + "cache/upgrade/" + path + "/delete.config");
            if (File.Exists(deletefilepath))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(deletefilepath);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    try
                    {
                        if (row["xpath"].ToString().Trim() != "")
                        {
                            if (Directory.Exists(configpath + row["xpath"].ToString().Trim()))
                            {
                                //先备份
                                if (Directory.Exists(backpath + row["xpath"].ToString().Trim()))
                                {
                                    Directory.Delete(backpath + row["xpath"].ToString().Trim(), true);
                                }
                                string newpath = Utils.ClearLastChar(row["xpath"].ToString().Trim());
                                // After ClearLastChar, newpath is cut just after its last slash,
                                // so a/b becomes a/; that parent is then created under the backup
                                // root.
                                newpath = newpath.Substring(0, newpath.LastIndexOf("/") + 1);
                                if (!Directory.Exists(newpath))
                                {
                                    Directory.CreateDirectory(backpath + newpath);
                                }
                                
                                Directory.Move(configpath + row["xpath"].ToString().Trim(), backpath + row["xpath"].ToString().Trim());
                                //再删除
                                Directory.Delete(configpath + row["xpath"].ToString().Trim(), true);
                            }
                            if (File.Exists(configpath + row["xpath"].ToString().Trim()))
                            {
                                //先备份
                                if (File.Exists(backpath + row["xpath"].ToString().Trim()))
                                {
                                    File.Delete(backpath + row["xpath"].ToString().Trim());
                                }
                                // The backup subfolder that matches the file's directory is
                                // created so that File.Move has somewhere to go.
                                if (!Directory.Exists(backpath + Path.GetDirectoryName(row["xpath"].ToString().Trim())))
                                {
                                    Directory.CreateDirectory(backpath + Path.GetDirectoryName(row["xpath"].ToString().Trim()));
                                }

                                File.Move(configpath + row["xpath"].ToString().Trim(), backpath + row["xpath"].ToString().Trim());
                                //再删除
                                File.Delete(configpath + row["xpath"].ToString().Trim());
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

        }

        /// <summary>
        /// Reads remove.config and maps each non-empty xpath keyword, trimmed and compared in lower
        /// case, to a reset. all resets every cache and cleans attachments and thumbnails; each
        /// named keyword resets one list or cache; content rewrites the stored attachment paths for
        /// news, products, instructions, ads, jobs and messages. A reset that throws is skipped,
        /// and the remaining rows still run.
        /// </summary>
        private void RemoveCache(string path)
        {
            string removepath = Utils.GetMapPath(webpath + "cache/upgrade/" + path + "/remove.config");
            if (File.Exists(removepath))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(removepath);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    if (row["xpath"].ToString().Trim() != "")
                    {
                        try
                        {
                            if (row["xpath"].ToString().Trim().ToLower() == "all")
                            {
                                AdminCaches.ReSetAllCache();
                                Attachments.CleanAttachment();
                                Attachments.CleanThumbnail();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "group")
                            {
                                AdminCaches.ReSetUserGroupList();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "sort")
                            {
                                AdminCaches.ReSetSortList();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "infotype")
                            {
                                AdminCaches.ReSetInfoTypeList();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "menu")
                            {
                                AdminCaches.ReSetNavMenu();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "config")
                            {
                                AdminCaches.ReSetConfig();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "attachmenttype")
                            {
                                AdminCaches.ReSetAttachmentType();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "advs")
                            {
                                AdminCaches.ReSetAdvs();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "link")
                            {
                                AdminCaches.ReSetLinks();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "imgagenews")
                            {
                                AdminCaches.ReSetImagesNews();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "attachment")
                            {
                                Attachments.CleanAttachment();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "thumbnail")
                            {
                                Attachments.CleanThumbnail();
                                continue;
                            }
                            else if (row["xpath"].ToString().Trim().ToLower() == "content")
                            {
                                Attachments.UpdateNewsAttachmentPath();
                                Attachments.UpdateProductAttachmentPath();
                                Attachments.UpdateInstrAttachmentPath();
                                Attachments.UpdateAdvsAttachmentPath();
                                Attachments.UpdateJobAttachmentPath();
                                Attachments.UpdateLiuyanAttachmentPath();
                                continue;
                            }
                            else
                            {
                                // Any value that is not a keyword is passed on as a cache key,
                                // trimmed but in its original case.
                                AdminCaches.ReSetCache(row["xpath"].ToString().Trim());
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// For each non-empty xpath in build.config that names an existing folder under templates/,
        /// that template set is recompiled. The compiler's message in msg is not used, and a
        /// failing template is skipped in favour of the next.
        /// </summary>
        private void BuildTemplates(string path)
        {
            string buildpath = Utils.GetMapPath(webpath + "cache/upgrade/" + path + "/build.config");
            string msg = "";
            if (File.Exists(buildpath))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(buildpath);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    if (row["xpath"].ToString().Trim() != "")
                    {
                        if (Directory.Exists(Utils.GetMapPath(webpath + "templates/" + row["xpath"].ToString().Trim())))
                        {
                            try
                            {
                                TemplatesCompiler.CreateTemplate(row["xpath"].ToString().Trim(), out msg);
                            }
                            catch
                            { continue; }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 是否重启系统（更新成功后）
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool ReStatrSys(string path)
        {
            // Only the first row of restart.config decides. An xpath equal to true in any case
            // means restart; a missing file, no rows, any other value or an unreadable row means
            // no restart.
            string removepath = Utils.GetMapPath(webpath + "cache/upgrade/" + path + "/restart.config");
            if (File.Exists(removepath))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(removepath);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    try
                    {
                        return (row["xpath"].ToString().Trim().ToLower() == "true");
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        private void CodeCompiler(string path)
        {
            //升级程序从升级包中直接载入运行, 不放进 bin(Mono 在 bin 下的 dll 变化时立即卸载应用程序域, 正在处理的升级请求随之中止)
            string updatedll = Utils.GetMapPath(webpath + "cache/upgrade/" + path + "/bin/Focus.Update.dll");
            // Loads Focus.Update.dll from the package's bin folder, finds
            // Focus.Update.UpdateProgram ignoring case, creates it with its parameterless
            // constructor and invokes its Main method with no arguments. Without that file the
            // step is skipped.
            if (File.Exists(updatedll))
            {
                Type asmType = System.Reflection.Assembly.LoadFrom(updatedll).GetType("Focus.Update.UpdateProgram", false, true);
                Object obj = Activator.CreateInstance(asmType);
                if (obj == null) return;
                obj.GetType().InvokeMember("Main", System.Reflection.BindingFlags.InvokeMethod, null, obj, null);
            }
        }

        /// <summary>
        /// 保存可选更新的补丁信息
        /// </summary>
        private void SaveOptionalUpgradeInfo()
        {
            // Adds an item holding updatetime|V plus the assembly version under
            // /localupdate/optionalupdate/{ver}, and creates the ver element when it is missing,
            // so two upgrades on the same version leave two items under one element. With a null
            // XmlResolver, the document loads without resolving external resources.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Utils.GetMapPath(BaseConfigs.GetWebpath.ToLower() + "config/localupdate.config"));
            XmlNode node = doc.SelectSingleNode("/localupdate/optionalupdate/" + ver);
            if (node == null) node = doc.CreateElement(ver);
            XmlElement xmlItem = doc.CreateElement("item");
            xmlItem.InnerText = updatetime + "|V" + Utils.GetAssemblyVersion();
            node.AppendChild(xmlItem);
            doc.SelectSingleNode("/localupdate/optionalupdate").AppendChild(node);
            doc.Save(Utils.GetMapPath(BaseConfigs.GetWebpath.ToLower() + "config/localupdate.config"));

            return;
        }
    }
}
