/*
 * Manages the site's upload attachments through static methods. Attachment types are stored by
 * DatabaseProvider and read through a cached table. Uploaded request files are checked against an
 * allowed "extension,maxsize" list and written under upload/ in year/month/day folders, with
 * images resized or watermarked when needed. CreateAttachments then turns the accepted files into
 * database rows. Deleting an attachment removes its file under upload/ before its row, and the
 * cleanup methods empty the thumbnail cache, remove cache subfolders and prune empty upload
 * folders. Many wrappers turn exceptions into false, 0 or an empty string instead of rethrowing.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Drawing;
using Focus.Cache;
using Focus.Common;
using Focus.Entity;
using Focus.Config;
using Focus.Data;

namespace Focus.Factory
{
    /// <summary>
    /// 附件处理较类。
    /// </summary>
    public class Attachments
    {
        #region 添加删除改变附件类型的方法

        /// <summary>
        /// 添加附件类别
        /// </summary>
        /// <param name="extension">附件扩展名</param>
        /// <param name="maxsize">附件字节数限制</param>
        /// <param name="type">类型[图片(正则表达式) | 应用程序 | 视频 | 文件]</param>
        public static bool AddAttchType(string extension, string maxsize, string type)
        {
            try
            {
                DatabaseProvider.GetInstance().AddAttchType(extension, maxsize, type);
                return true;
            }
            catch
            {
                // Any provider exception is swallowed, so callers learn of success or failure only
                // through the returned flag.
                return false;
            }
        }

        /// <summary>
        /// 修改附件类别
        /// </summary>
        /// <param name="extension">附件扩展名</param>
        /// <param name="maxsize">附件字节数限制</param>
        /// <param name="id">附件类型ID</param>
        public static bool UpdateAttchType(string extension, string maxsize, int id)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateAttchType(extension, maxsize, id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///  删除附件
        /// </summary>
        /// <param name="attchtypeidlist">ID列表</param>
        public static bool DeleteAttchType(string attchtypeidlist)
        {
            try
            {
                DatabaseProvider.GetInstance().DeleteAttchType(attchtypeidlist);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///  是否存在附件
        /// </summary>
        public static bool IsExistExtensionInAttachtypes(string extensionname, string type)
        {
            try
            {
                return DatabaseProvider.GetInstance().IsExistExtensionInAttachtypes(extensionname, type);
            }
            catch
            {
                // When the lookup itself fails, the extension is reported as already present, so a
                // failed check gives the same answer as a duplicate.
                return true;
            }
        }

        #endregion

        /// <summary>
        /// 取得附件类别列表
        /// </summary>
        public static DataTable GetAttachmentType()
        {
            // The type table is cached under "/Focus/AttachmentType" and loaded from the database
            // only on a cache miss. GetAllowExt and GetAttachmentTypeArray filter this shared
            // cached copy with DataTable.Select.
            FocusCache cache = FocusCache.GetCacheService();
            DataTable dtattachtype = cache.RetrieveObject("/Focus/AttachmentType") as DataTable;

            if (dtattachtype == null)
            {
                dtattachtype = DatabaseProvider.GetInstance().GetAttachmentType();
                cache.AddObject("/Focus/AttachmentType", dtattachtype);
            }

            return dtattachtype;
        }

        /// <summary>
        /// Joins the extension of every row matching the DataTable.Select filter with "|" and then
        /// drops the leading "|". For example, rows jpg and gif give "|jpg|gif" and then "jpg|gif".
        /// When no row matches, the empty string is returned.
        /// </summary>
        public static string GetAllowExt(string filterextype)
        {
            DataTable dt = GetAttachmentType();
            StringBuilder stringBuilder = new StringBuilder();

            foreach (DataRow dr in dt.Select(filterextype))
            {
                stringBuilder.Append("|");
                stringBuilder.Append(dr["extension"].ToString());
            }

            string allowext = stringBuilder.ToString().Trim();
            return allowext.Length > 0 ? allowext.Remove(0, 1) : "";
        }

        /// <summary>
        /// 根据表达式获得附件类型数组。
        /// 数组格式：.ext1,10\r\n.ext2,10
        /// </summary>
        /// <param name="filterexpression">筛选表达式</param>
        public static string GetAttachmentTypeArray(string filterexpression)
        {

            DataTable dt = GetAttachmentType();
            StringBuilder stringBuilder = new StringBuilder();

            // filterexpression uses DataTable.Select syntax. Each matching row becomes one
            // "extension,maxsize" line: rows jpg/102400 and gif/51200 give
            // "jpg,102400\r\ngif,51200" once Trim drops the final line break. This is the line
            // format that SaveRequestFiles parses.
            foreach (DataRow dr in dt.Select(filterexpression))
            {
                stringBuilder.Append(dr["extension"].ToString());
                stringBuilder.Append(",");
                stringBuilder.Append(dr["maxsize"].ToString());
                stringBuilder.Append("\r\n");
            }
            return stringBuilder.ToString().Trim();
        }

        /// <summary>
        /// 创建附件
        /// </summary>
        public static int[] CreateAttachments(AttachmentInfo[] attachmentinfo)
        {
            // The returned ids line up with the input array. Index i holds the new id for
            // attachmentinfo[i], or 0 when that entry is null or carries a Sys_noupload rejection
            // message, so rejected uploads never get a row.
            int Len = attachmentinfo.Length;
            int[] Aids = new int[Len];
            for (int i = 0; i < Len; i++)
            {
                if (attachmentinfo[i] != null && attachmentinfo[i].Sys_noupload.Equals(""))
                {
                    Aids[i] = DatabaseProvider.GetInstance().CreateAttachment(attachmentinfo[i]);
                }
            }
            return Aids;
        }

        /// <summary>
        /// Passes the comma separated aidlist, the tid, the sortid and the sorttype to the provider
        /// and returns the provider's count. Any exception yields 0.
        /// </summary>
        public static int UpdateAttachment(string aidlist, int tid, int sortid, int sorttype)
        {
            try
            {
                return DatabaseProvider.GetInstance().UpdateAttachment(aidlist, tid, sortid, sorttype);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the provider's count for reassigning sortid on the listed tids, or 0 if the call
        /// throws.
        /// </summary>
        public static int UpdateAttachmentSort(string tidlist, int sortid)
        {
            try
            {
                return DatabaseProvider.GetInstance().UpdateAttachmentSort(tidlist, sortid);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 判断是否为逗号分隔的数字ID列表
        /// </summary>
        private static bool IsIdList(string idlist)
        {
            // Accepts only digits separated by commas, with optional whitespace. "3, 5,7" passes,
            // while "3;5", "" and "3," fail. The list is concatenated into an SQL IN(...) clause,
            // so only this shape reaches the query.
            return idlist != null && Regex.IsMatch(idlist, @"^\s*\d+(\s*,\s*\d+)*\s*$");
        }

        public static bool DeleteAttachment(string aidlist)
        {
            // An id list that fails the check returns false before any file or row is touched.
            if (!IsIdList(aidlist))
            {
                return false;
            }
            try
            {
                //附件物理文件的删除，即客户端服务器硬盘上的附件删除
                foreach (DataRow dr in GetAttachDataTable("WHERE [" + BaseConfigs.GetTablePrefix + "attachments].[aid] IN(" + aidlist + ")").Rows)
                {
                    // Files are removed first, while their names can still be read from the table.
                    // If a deletion throws, the catch returns false and the provider's
                    // DeleteAttachment is never reached, so the rows stay in place.
                    DeleteFile(dr["filename"].ToString());
                }

                DatabaseProvider.GetInstance().DeleteAttachment(aidlist);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool DeleteFile(string filename)
        {
            // filename is relative to the upload folder, as stored in the Filename column with "/"
            // separators. When the file is absent, the method returns false without error.
            if (Utils.FileExists(Utils.GetMapPath(BaseConfigs.GetWebpath + "upload/" + filename)))
            {
                File.Delete(Utils.GetMapPath(BaseConfigs.GetWebpath + "upload/" + filename));
                return true;
            }
            return false;
        }

        public static AttachmentInfo GetAttachmentInfo(int aid)
        {
            AttachmentInfo attachmentinfo = new AttachmentInfo();
            IDataReader reader = DatabaseProvider.GetInstance().GetAttachmentInfo(aid);
            // Fields are copied only when a row exists. The reader is closed on both paths, and
            // null signals an unknown aid.
            if (reader.Read())
            {
                attachmentinfo.Aid = int.Parse(reader["aid"].ToString());
                attachmentinfo.Uid = int.Parse(reader["uid"].ToString());
                attachmentinfo.SortType = int.Parse(reader["sorttype"].ToString());
                attachmentinfo.Sortid = int.Parse(reader["sortid"].ToString());
                attachmentinfo.Tid = int.Parse(reader["tid"].ToString());
                attachmentinfo.Postdatetime = reader["postdatetime"].ToString();
                attachmentinfo.Filename = reader["filename"].ToString();
                attachmentinfo.Description = reader["description"].ToString();
                attachmentinfo.Filetype = reader["filetype"].ToString();
                attachmentinfo.Filesize = int.Parse(reader["filesize"].ToString());
                attachmentinfo.Attachment = reader["attachment"].ToString();
                reader.Close();
                return attachmentinfo;
            }

            reader.Close();
            return null;
        }

        public static int GetAttachmentCount(string condition)
        {
            return DatabaseProvider.GetInstance().GetAttachmentCount(condition);
        }

        public static DataTable GetAttachmentList(int pagesize, int currentpage, string condition)
        {
            return DatabaseProvider.GetInstance().GetAttachmentList(pagesize, currentpage, condition);
        }

        public static DataTable GetAttachmentList(string aidlist)
        {
            if (!IsIdList(aidlist))
            {
                // An invalid list is replaced by "0" so the IN clause stays well formed.
                aidlist = "0";
            }
            // LEFT([filetype], 5)='image' keeps only rows whose stored content type starts with
            // "image", such as image/png.
            string condition = "WHERE [" + BaseConfigs.GetTablePrefix + "attachments].[aid] IN(" + aidlist + ") AND LEFT([filetype], 5)='image'";
            return DatabaseProvider.GetInstance().GetAttachDataTable(condition);
        }

        public static DataTable GetAttachmentList(int tid)
        {
            // Applies the same image-only filter but selects by topic id. tid is an int, so the
            // concatenation always yields a plain number.
            string condition = "WHERE [" + BaseConfigs.GetTablePrefix + "attachments].[tid]=" + tid + " AND LEFT([filetype], 5)='image'";
            return DatabaseProvider.GetInstance().GetAttachDataTable(condition);
        }

        public static DataTable GetAttachDataTable(string condition)
        {
            return DatabaseProvider.GetInstance().GetAttachDataTable(condition);
        }

        public static string GetAttachmentAid(int tid)
        {
            DataTable dt = DatabaseProvider.GetInstance().GetAttachmentAid(tid);

            try
            {
                StringBuilder aidlist = new StringBuilder();

                foreach (DataRow dr in dt.Rows)
                {
                    aidlist.Append(",");
                    aidlist.Append(dr["aid"].ToString());
                }

                // Each aid is prefixed with a comma and the first comma is then removed: aids 4
                // and 9 give ",4,9" and then "4,9". With no rows, Remove(0, 1) throws on the empty
                // string and the catch returns "".
                return aidlist.ToString().Trim().Remove(0, 1);
            }
            catch
            {
                return "";
            }
        }

        public static string GetFirstImageAttachByTid(int tid)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetFirstImageAttachByTid(tid);
            }
            catch
            {
                return "";
            }
        }

        public static bool IsPostFile()
        {
            // Returns true as soon as any posted file input has a non-empty file name. File inputs
            // left empty in the form are ignored.
            for (int i = 0; i < HttpContext.Current.Request.Files.Count; i++)
            {
                if (HttpContext.Current.Request.Files[i].FileName != "")
                {
                    return true;
                }
            }
            return false;
        }

        public static AttachmentInfo[] SaveRequestFiles(int uid, string AllowFileType, int allowwatermark, GeneralConfigInfo config, string filekey)
        {
            //格式化允许附件类型
            string[] allowfiletype = Utils.SplitString(AllowFileType, "\r\n");
            string[] allowfiletypes = new string[allowfiletype.Length];
            int[] allowfilesize = new int[allowfiletype.Length];
            // Each allowed line "ext,maxsize" is split at its last comma, so "jpg,102400" gives
            // type "jpg" and limit 102400. A size that does not parse becomes 0 through StrToInt's
            // default, so any file of that type larger than 0 bytes then fails the size check.
            for (int i = 0; i < allowfiletype.Length; i++)
            {
                allowfiletypes[i] = Utils.CutString(allowfiletype[i], 0, allowfiletype[i].LastIndexOf(","));
                allowfilesize[i] = Utils.StrToInt(Utils.CutString(allowfiletype[i], allowfiletype[i].LastIndexOf(",") + 1), 0);
            }

            //获取此次Request里包含附件的数目
            int succeedcount = 0;
            // The first pass only counts files posted under the form key filekey that have a
            // non-empty name, so the result array has exactly one slot per such file. The second
            // pass must apply the same test in the same order.
            int Len = HttpContext.Current.Request.Files.Count;
            for (int i = 0; i < Len; i++)
            {
                //判断该文件是否由指定的表单项提交
                if (!HttpContext.Current.Request.Files[i].FileName.Equals("") && HttpContext.Current.Request.Files.AllKeys[i].Equals(filekey))
                {
                    succeedcount++;
                }
            }

            AttachmentInfo[] attachmentinfo = new AttachmentInfo[succeedcount];

            //开始处理附件
            succeedcount = 0;
            // The clock-seeded random number is combined with Environment.TickCount and the
            // request index i to build each save name.
            Random random = new Random((int)DateTime.Now.Ticks);
            for (int i = 0; i < Len; i++)
            {
                //判断该文件是否由指定的表单项提交
                if (!HttpContext.Current.Request.Files[i].FileName.Equals("") && HttpContext.Current.Request.Files.AllKeys[i].Equals(filekey))
                {
                    string Attachment = Path.GetFileName(HttpContext.Current.Request.Files[i].FileName);
                    string Extension = Utils.CutString(Attachment, Attachment.LastIndexOf(".") + 1).ToLower();
                    string contenttype = HttpContext.Current.Request.Files[i].ContentType.ToLower();
                    int filesize = HttpContext.Current.Request.Files[i].ContentLength;
                    string savename = "";

                    attachmentinfo[succeedcount] = new AttachmentInfo();
                    // An empty Sys_noupload marks the entry as accepted. Each rejection path below
                    // replaces it with a message, and CreateAttachments stores only entries whose
                    // value is still empty.
                    attachmentinfo[succeedcount].Sys_noupload = "";

                    if (!Utils.IsImgFilename(Attachment) || contenttype.StartsWith("image"))
                    {
                        int extid = Utils.GetInArrayID(Extension, allowfiletypes);
                        // extid is the position of the extension in the allowed list, or negative
                        // when the extension is absent. The size limit at the same position
                        // applies, so allowfiletypes and allowfilesize must stay aligned.
                        if (extid >= 0 && filesize <= allowfilesize[extid])
                        {
                            string fileSavePath = Utils.GetMapPath(BaseConfigs.GetWebpath + "upload/");
                            StringBuilder attachpath = new StringBuilder("");
                            attachpath.Append(DateTime.Now.ToString("yyyy"));
                            attachpath.Append(Path.DirectorySeparatorChar);
                            attachpath.Append(DateTime.Now.ToString("MM"));
                            attachpath.Append(Path.DirectorySeparatorChar);
                            attachpath.Append(DateTime.Now.ToString("dd"));
                            attachpath.Append(Path.DirectorySeparatorChar);

                            // Files go into upload/yyyy/MM/dd/ under the web path, and the day
                            // folder is created on first use.
                            if (!Directory.Exists(fileSavePath + attachpath.ToString()))
                            {
                                Utils.CreateDir(fileSavePath + attachpath.ToString());
                            }

                            // The name is the dated folder, then TickCount with its sign bit
                            // cleared (so never negative), then the request index, then a random
                            // 1000–9998, then "." and the extension. For example, tick 123456,
                            // index 2, random 4821 and "png" give "yyyy/MM/dd/12345624821.png".
                            savename = attachpath + (Environment.TickCount & int.MaxValue).ToString() + i.ToString() + random.Next(1000, 9999).ToString() + "." + Extension;

                            try
                            {
                                // Only bmp, jpg, jpeg and png files with an image content type are
                                // decoded. Image.FromStream throws when the bytes do not form an
                                // image, which sends control to the catch below.
                                if ((Extension == "bmp" || Extension == "jpg" || Extension == "jpeg" || Extension == "png") && contenttype.StartsWith("image"))
                                {
                                    Image theImage = Image.FromStream(HttpContext.Current.Request.Files[i].InputStream);	//按图片对象检查
                                    // With watermarking off, images within Attachimgmaxwidth by
                                    // Attachimgmaxheight are saved byte for byte. Larger ones are
                                    // scaled to the size from Thumbnail.ResizeImage and re-encoded
                                    // at Attachimgquality.
                                    if (allowwatermark == 0)
                                    {
                                        if (theImage.Width <= config.Attachimgmaxwidth && theImage.Height <= config.Attachimgmaxheight)
                                        {
                                            HttpContext.Current.Request.Files[i].SaveAs(fileSavePath + savename);
                                            attachmentinfo[succeedcount].Filesize = filesize;
                                        }
                                        else
                                        {
                                            Size Newsize = Thumbnail.ResizeImage(theImage.Width, theImage.Height, config.Attachimgmaxwidth, config.Attachimgmaxheight);
                                            theImage = new Bitmap(theImage, Newsize);
                                            Thumbnail.SaveImage(theImage, fileSavePath + savename, config.Attachimgquality);
                                        }
                                    }
                                    else
                                    {
                                        // Watermarktype 1 uses the watermark picture, but only
                                        // when its file exists under watermark/. Every other case
                                        // falls back to the text watermark.
                                        if (config.Watermarktype == 1 && File.Exists(Utils.GetMapPath(BaseConfigs.GetWebpath + "watermark/" + config.Watermarkpic)))
                                        {
                                            Thumbnail.AddImageSignPic(theImage, fileSavePath + savename, Utils.GetMapPath(BaseConfigs.GetWebpath + "watermark/" + config.Watermarkpic), config.Watermarkstatus, config.Attachimgquality, config.Watermarktransparency);
                                        }
                                        else
                                        {
                                            string watermarktxt = config.Watermarktext.Replace("{1}", config.Webtitle);
                                            watermarktxt = watermarktxt.Replace("{2}", "http://" + FNTRequest.GetCurrentFullHost() + "/");
                                            watermarktxt = watermarktxt.Replace("{3}", Utils.GetDate());
                                            watermarktxt = watermarktxt.Replace("{4}", Utils.GetTime());
                                            Thumbnail.AddImageSignText(theImage, fileSavePath + savename, watermarktxt, config.Watermarkstatus, config.Attachimgquality, config.Watermarkfontname, config.Watermarkfontsize);
                                        }
                                    }
                                    // Filesize is read from the written file, because resizing or
                                    // watermarking changes the byte count from the uploaded
                                    // ContentLength.
                                    attachmentinfo[succeedcount].Filesize = (new FileInfo(fileSavePath + savename)).Length;
                                    theImage.Dispose();
                                }
                                else
                                {
                                    //非匹配真实性图片
                                    HttpContext.Current.Request.Files[i].SaveAs(fileSavePath + savename);
                                    attachmentinfo[succeedcount].Filesize = filesize;
                                }
                            }
                            catch
                            {
                                // If decoding or processing threw before anything was written, the
                                // raw upload is saved instead, so an accepted file is still
                                // stored.
                                if (!Utils.FileExists(fileSavePath + savename))
                                {
                                    HttpContext.Current.Request.Files[i].SaveAs(fileSavePath + savename);
                                    attachmentinfo[succeedcount].Filesize = filesize;
                                }
                            }
                        }
                        else
                        {
                            // The message separates an unknown extension from one whose per-type
                            // size limit is exceeded.
                            if (extid < 0)
                            {
                                attachmentinfo[succeedcount].Sys_noupload = "文件格式无效";
                            }
                            else if (filesize > allowfilesize[extid])
                            {
                                attachmentinfo[succeedcount].Sys_noupload = "文件大于该类型附件允许的字节数";
                            }
                            else
                            {
                                attachmentinfo[succeedcount].Sys_noupload = "文件大于单个文件允许上传的字节数";
                            }
                        }
                    }
                    else
                    {
                        attachmentinfo[succeedcount].Sys_noupload = "文件格式无效";
                    }
                    // These fields are filled for accepted and rejected files alike. On rejection,
                    // savename is still "", so Filename comes out empty and no file exists for it.
                    attachmentinfo[succeedcount].Uid = uid;
                    attachmentinfo[succeedcount].SortType = 0;
                    attachmentinfo[succeedcount].Sortid = 0;
                    attachmentinfo[succeedcount].Tid = 0;
                    // Filename is stored relative to upload/ with "/" separators, which is the
                    // form that DeleteFile and GetThumbnail join back onto the upload path.
                    attachmentinfo[succeedcount].Filename = savename.Replace(Path.DirectorySeparatorChar.ToString(), "/");
                    attachmentinfo[succeedcount].Description = Extension;
                    attachmentinfo[succeedcount].Filetype = contenttype;
                    attachmentinfo[succeedcount].Attachment = Attachment;
                    attachmentinfo[succeedcount].Postdatetime = DateTime.Now.ToString();
                    // Sys_index keeps the file's position in Request.Files, because the returned
                    // array skips files from other form keys and files with empty names.
                    attachmentinfo[succeedcount].Sys_index = i;
                    succeedcount++;
                }
            }

            return attachmentinfo;
        }

        public static string GetThumbnail(string imgpath, int maxsize)
        {
            // Uses ThumbnailType.Subsection as the default thumbnail type.
            return GetThumbnail(imgpath, maxsize, ThumbnailType.Subsection);
        }

        /// <summary>
        /// 获取缩略图,成功返回缩略图路径,失败返回""
        /// </summary>
        /// <param name="imgpath">原图地址</param>
        /// <param name="maxsize">缩略图规定边长</param>
        public static string GetThumbnail(string imgpath, int maxsize, ThumbnailType type)
        {
            //缩略图最大边长为600
            int minsize = 600;

            //判断大小是否合法
            if (maxsize < minsize)
            {
                // The side length is capped at 600: maxsize 800 yields 600, while maxsize 300
                // stays 300.
                minsize = maxsize;
            }

            //除去路径中的upload字符
            imgpath = imgpath.Replace("upload/", "");

            //附件存放的物理路径
            string fileSavePath = Utils.GetMapPath(BaseConfigs.GetWebpath + "upload/");

            //原图地址
            string fileimgpath = fileSavePath + imgpath;

            //如原图不存在则返回空
            if (!File.Exists(fileimgpath))
            {
                return "";
            }

            //获取文件名
            string filename = Path.GetFileName(imgpath);
            // The cache name combines the lower-cased base name, the side length and the numeric
            // thumbnail type. Because "upload/" is stripped first, "upload/a/Photo.JPG" and
            // "a/Photo.JPG" with side 300 both map to cache/thumbnail/photo_300_<type number>.jpg.
            string ext = Path.GetExtension(imgpath).ToLower();

            //获取文件名
            filename = Utils.CutString(filename, 0, filename.LastIndexOf(".")).ToLower();

            //缩略图图片地址
            string imgthumbnail = string.Format("{0}cache/thumbnail/{1}_{2}_{3}{4}", BaseConfigs.GetWebpath, filename, minsize, (int)type, ext);

            //缩略图物理文件路径
            string thumbnail = Utils.GetMapPath(imgthumbnail);

            //检查是否存在该缩略图
            if (!File.Exists(thumbnail))
            {
                //缩略图存放的文件夹
                string thumbnaildir = Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/thumbnail/");

                //如果缩略图文件夹不存在,则建立文件夹
                if (!Directory.Exists(thumbnaildir))
                {
                    try
                    {
                        Utils.CreateDir(thumbnaildir);
                    }
                    catch
                    {
                        // A failed folder creation is rethrown as a permission message, and the
                        // original exception is not kept.
                        throw new Exception("请检查程序目录下cache文件夹的用户权限！");
                    }
                }

                //获取下属所有文件
                DirectoryInfo ThumbnailDir = new DirectoryInfo(thumbnaildir);
                FileInfo[] lst = ThumbnailDir.GetFiles();

                //如缩略图数量大于1500，则清理部分缓存
                if (lst.Length > 1500)
                {
                    //排序
                    Utils.QuickSort(lst, 0, lst.Length - 1);
                    // Past 1500 cached files, the list is sorted with Utils.QuickSort and entries
                    // are deleted from the end down to index 1400, keeping the first 1400. For
                    // example, 1600 files lose indexes 1599 to 1400, which is 200 files. Failed
                    // deletes are skipped.
                    for (int i = lst.Length - 1; i >= 1400; i--)
                    {
                        try
                        {
                            lst[i].Delete();
                        }
                        catch
                        {
                            // 删除失败则忽略,继续
                        }
                    }
                }

                if (ext == ".gif")
                {
                    // GIF sources are copied unchanged rather than resized, and the copy
                    // overwrites any existing file.
                    File.Copy(fileimgpath, thumbnail, true);
                }
                else
                {
                    //建立缩略图
                    Thumbnail.CreateThumbnail(thumbnail, type, fileimgpath, minsize);
                }
            }

            // Returns the web-relative path under the web path, not the physical path, both for a
            // new thumbnail and for one already cached.
            return imgthumbnail;
        }

        public static bool CleanThumbnail()
        {
            try
            {
                string thumbnaildir = Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/thumbnail/");
                if (!Directory.Exists(thumbnaildir))
                {
                    try
                    {
                        Utils.CreateDir(thumbnaildir);
                    }
                    catch
                    {
                        // This rethrow is caught by the outer catch, so CleanThumbnail reports the
                        // failure as false.
                        throw new Exception("请检查程序目录下cache文件夹的用户权限！");
                    }
                }
                DirectoryInfo ThumbnailDir = new DirectoryInfo(thumbnaildir);
                FileInfo[] lst = ThumbnailDir.GetFiles();

                if (lst.Length > 0)
                {
                    //排序
                    Utils.QuickSort(lst, 0, lst.Length - 1);
                    for (int i = 0; i < lst.Length; i++)
                    {
                        try
                        {
                            // Every cached thumbnail is deleted. Individual failures are ignored,
                            // and the method still returns true.
                            lst[i].Delete();
                        }
                        catch
                        {
                            // 删除失败则忽略,继续
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CleanCacheDir()
        {
            try
            {
                // Each of cache/temp, cache/update and cache/upgrade is removed with all its
                // contents when present.
                string tempdir = Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/temp/");
                if (Directory.Exists(tempdir))
                {
                    Directory.Delete(tempdir, true);
                }
                string updir = Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/update/");
                if (Directory.Exists(updir))
                {
                    Directory.Delete(updir, true);
                }
                string upgradedir = Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/upgrade/");
                if (Directory.Exists(upgradedir))
                {
                    Directory.Delete(upgradedir, true);
                }
                return true;
            }
            catch
            {
                // Any failure, including one after a partial deletion, surfaces as a single
                // exception with a permission message rather than as false.
                throw new Exception("请检查BMS系统目录下cache文件夹的用户权限！");
            }
        }

        public static bool CleanBackupDir()
        {
            try
            {
                // Removes cache/updatebackup recursively when present. Errors are rethrown with
                // the same permission message.
                string backupdir = Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/updatebackup/");
                if (Directory.Exists(backupdir))
                {
                    Directory.Delete(backupdir, true);
                }
                return true;
            }
            catch
            {
                throw new Exception("请检查BMS系统目录下cache文件夹的用户权限！");
            }
        }

        public static bool CleanAttachment()
        {
            try
            {
                //附件物理文件的删除，即客户端服务器硬盘上的附件删除
                foreach (DataRow dr in GetAttachDataTable("WHERE [" + BaseConfigs.GetTablePrefix + "attachments].[sortid]=0").Rows)
                {
                    // Rows with sortid 0 lose their files first, then the provider's
                    // CleanAttachment runs, and then empty folders under upload/ are pruned. Any
                    // exception stops the sequence and returns false.
                    DeleteFile(dr["filename"].ToString());
                }
                DatabaseProvider.GetInstance().CleanAttachment();
                DirectoryInfo dir = new DirectoryInfo(Utils.GetMapPath(BaseConfigs.GetWebpath + "upload/"));
                CleanDir(dir);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Walks depth first, so child folders are handled before their parent is checked. A folder
        /// without files or remaining subfolders is deleted non-recursively; a folder that still
        /// holds a subfolder is kept. The starting folder itself is deleted if it ends up empty.
        /// </summary>
        public static void CleanDir(DirectoryInfo d)
        {
            DirectoryInfo[] directoryArray = d.GetDirectories();
            foreach (DirectoryInfo temp in directoryArray)
            {
                CleanDir(temp);
            }
            FileInfo[] fileArray = d.GetFiles();
            // GetDirectories is queried again because the recursive calls above may have just
            // deleted the child folders listed earlier.
            if (fileArray.Length == 0 && d.GetDirectories().Length == 0)
            {
                Directory.Delete(d.FullName);
            }
        }

        #region 更新相关信息的附件路径
        /// <summary>
        /// Each path-update method in this region delegates directly to the provider method of the
        /// same name, with no error handling.
        /// </summary>
        public static void UpdateNewsAttachmentPath()
        {
            DatabaseProvider.GetInstance().UpdateNewsAttachmentPath();
        }

        public static void UpdateProductAttachmentPath()
        {
            DatabaseProvider.GetInstance().UpdateProductAttachmentPath();
        }
        public static void UpdateInstrAttachmentPath()
        {
            DatabaseProvider.GetInstance().UpdateInstrAttachmentPath();
        }

        public static void UpdateAdvsAttachmentPath()
        {
            DatabaseProvider.GetInstance().UpdateAdvsAttachmentPath();
        }

        public static void UpdateJobAttachmentPath()
        {
            DatabaseProvider.GetInstance().UpdateJobAttachmentPath();
        }

        public static void UpdateLiuyanAttachmentPath()
        {
            DatabaseProvider.GetInstance().UpdateLiuyanAttachmentPath();
        }

        #endregion

        public static string CheckContentAttach(string content, int attachments)
        {
            return "";
        }
    }
}
