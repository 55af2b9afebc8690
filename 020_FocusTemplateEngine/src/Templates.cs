/*
 * Packs one template set into a zip file under cache/temp of the site and reports the zip's
 * virtual path. The folder name is resolved through FocusTemplates.GetTemplatePath, so names that
 * would leave the templates folder are refused before anything is written.
 */
using System;
using System.IO;
using System.IO.Compression;
using Focus.Common;
using Focus.Config;

namespace Focus.TemplateEngine
{
    /// <summary>
    /// 模板打包
    /// </summary>
    public class Templates
    {
        /// <summary>
        /// 把 templates 下的一套模板打包为 zip（放在 cache/temp 下）
        /// </summary>
        /// <param name="templatefolder">模板目录名</param>
        /// <param name="msg">成功时为 zip 的虚拟路径，失败时为错误信息</param>
        public static bool ZipTemplates(string templatefolder, out string msg)
        {
            string dir = FocusTemplates.GetTemplatePath(templatefolder);
            if (dir == null || !Directory.Exists(dir))
            {
                msg = "模板目录不存在：" + templatefolder;
                return false;
            }
            try
            {
                string virtualdir = BaseConfigs.GetWebpath + "cache/temp/";
                string tempdir = FocusTemplates.NormalizePath(Utils.GetMapPath(virtualdir));
                if (!Directory.Exists(tempdir))
                {
                    Directory.CreateDirectory(tempdir);
                }
                // The millisecond timestamp keeps repeated exports of the same set apart: folder
                // "blue" gives blue_, then 17 digits of local time, then .zip.
                string zipname = Path.GetFileName(dir) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".zip";
                string zipfile = Path.Combine(tempdir, zipname);
                // CreateFromDirectory throws if the target file already exists, so a leftover file
                // with the same name is deleted first.
                if (File.Exists(zipfile))
                {
                    File.Delete(zipfile);
                }
                // With includeBaseDirectory set to true, the archive holds the files under a
                // top-level folder named after the set.
                ZipFile.CreateFromDirectory(dir, zipfile, CompressionLevel.Optimal, true);
                msg = virtualdir + zipname;
                return true;
            }
            catch (Exception ex)
            {
                // Any IO or permission error becomes a false return with the message in msg
                // instead of an exception.
                msg = "模板打包失败：" + ex.Message;
                return false;
            }
        }
    }
}
