/*
 * Lists the template sets that exist as subfolders of a templates folder, reads and writes each
 * set's about.xml with XmlSerializer, and resolves a set name to its physical folder.
 * GetAllTemplateList reads each subfolder's about.xml through GetTemplateAboutInfo and turns it
 * into one DataTable row. CreateTemplateAboutInfo goes through GetTemplatePath, which rejects
 * names that could leave the templates folder. NormalizePath is shared by these methods and by the
 * compiler and zip code.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Focus.Common;
using Focus.Config;

namespace Focus.TemplateEngine
{
    /// <summary>
    /// 站点模板（templates 下的每个子目录是一套模板，说明信息在其中的 about.xml）
    /// </summary>
    public class FocusTemplates
    {
        /// <summary>
        /// 模板说明文件名
        /// </summary>
        public const string AboutFileName = "about.xml";

        /// <summary>
        /// 全部模板：templateid, name, directory, author, copyright, createdate, forver
        /// </summary>
        /// <param name="templatespath">templates 目录的物理路径</param>
        public static DataTable GetAllTemplateList(string templatespath)
        {
            // The columns are added even when the folder is missing, so callers always get the
            // same schema, possibly with zero rows.
            DataTable dt = new DataTable();
            dt.Columns.Add("templateid", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("directory", typeof(string));
            dt.Columns.Add("author", typeof(string));
            dt.Columns.Add("copyright", typeof(string));
            dt.Columns.Add("createdate", typeof(string));
            dt.Columns.Add("forver", typeof(string));

            string path = NormalizePath(templatespath);
            if (!Directory.Exists(path))
            {
                return dt;
            }
            string[] dirs = Directory.GetDirectories(path);
            // Sorting by name, ignoring case, keeps templateid stable between calls while the set
            // of folders stays the same; folders "Blue" and "default" get ids 1 and 2.
            Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
            int id = 1;
            foreach (string dir in dirs)
            {
                string directory = Path.GetFileName(dir);
                TemplateAboutInfo about = GetTemplateAboutInfo(dir);
                DataRow row = dt.NewRow();
                // templateid is a position in this sorted list, not a stored identifier, so adding
                // or removing a folder renumbers every folder after it.
                row["templateid"] = id++;
                // A null or blank name in about.xml falls back to the folder name, so every row
                // has a display name.
                row["name"] = about.name == null || about.name.Trim() == "" ? directory : about.name;
                row["directory"] = directory;
                row["author"] = about.author;
                row["copyright"] = about.copyright;
                row["createdate"] = about.createdate;
                row["forver"] = about.forver;
                dt.Rows.Add(row);
            }
            // AcceptChanges marks the new rows as unchanged, so the table does not report them as
            // added.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// 读取模板说明；没有 about.xml 或无法读取时返回默认值
        /// </summary>
        /// <param name="templatepath">模板目录的物理路径</param>
        public static TemplateAboutInfo GetTemplateAboutInfo(string templatepath)
        {
            string file = Path.Combine(NormalizePath(templatepath), AboutFileName);
            // A missing, unreadable or malformed about.xml, or a document that deserializes to
            // null, all end at the default instance below; errors are not reported.
            if (File.Exists(file))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(TemplateAboutInfo));
                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        TemplateAboutInfo info = serializer.Deserialize(fs) as TemplateAboutInfo;
                        if (info != null)
                        {
                            return info;
                        }
                    }
                }
                catch
                {
                }
            }
            return new TemplateAboutInfo();
        }

        /// <summary>
        /// 写入模板说明（目录不存在时创建）
        /// </summary>
        /// <param name="templatefolder">templates 下的模板目录名</param>
        /// <param name="aboutinfo">模板说明</param>
        public static void CreateTemplateAboutInfo(string templatefolder, TemplateAboutInfo aboutinfo)
        {
            // The name is validated before any file-system access, so a rejected name throws
            // ArgumentException and no folder is created.
            string dir = GetTemplatePath(templatefolder);
            if (dir == null)
            {
                throw new ArgumentException("模板目录名不正确：" + templatefolder);
            }
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            XmlSerializer serializer = new XmlSerializer(typeof(TemplateAboutInfo));
            // new UTF8Encoding(false) writes the XML without a byte-order mark, and append false
            // overwrites an existing about.xml.
            using (StreamWriter writer = new StreamWriter(Path.Combine(dir, AboutFileName), false, new UTF8Encoding(false)))
            {
                serializer.Serialize(writer, aboutinfo);
            }
        }

        /// <summary>
        /// templates 下某模板目录的物理路径；目录名含路径分隔符或 .. 时返回 null
        /// </summary>
        internal static string GetTemplatePath(string templatefolder)
        {
            if (templatefolder == null)
            {
                return null;
            }
            // Surrounding slashes are trimmed first, so "/blue/" is accepted as "blue". Names such
            // as "a/b", "..x" or "c:" are rejected, which keeps the result exactly one level under
            // templates.
            string name = templatefolder.Trim().Trim('/', '\\');
            if (name == "" || name.Contains("..") || name.IndexOfAny(new char[] { '/', '\\', ':' }) >= 0)
            {
                return null;
            }
            return Path.Combine(NormalizePath(Utils.GetMapPath(BaseConfigs.GetWebpath + "templates/")), name);
        }

        /// <summary>
        /// 在非 Windows 系统上把 \ 换成 /
        /// </summary>
        internal static string NormalizePath(string path)
        {
            if (path == null)
            {
                return "";
            }
            // On Windows the path is returned unchanged; elsewhere "templates\blue" becomes
            // "templates/blue". Null becomes "", so the result can still go to Path.Combine.
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }
}
