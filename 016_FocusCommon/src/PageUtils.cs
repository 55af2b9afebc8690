/*
 * Sends a file on disk to the browser as a download: Download resets the response, takes the
 * content type from the file's extension through EFileSystemTypeUtils, sets name and length
 * headers, writes the file and flushes.
 */
using System.IO;
using System.Web;

namespace Focus.Common
{
    /// <summary>
    /// 页面输出辅助方法。
    /// </summary>
    public class PageUtils
    {
        /// <summary>
        /// 把文件作为附件下载输出（按扩展名设置Content-Type，文件名UTF-8编码）。
        /// </summary>
        /// <param name="response">当前响应</param>
        /// <param name="filePath">文件的物理路径</param>
        public static void Download(HttpResponse response, string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            response.Clear();
            // With buffering off, output goes to the client as it is written instead of being held
            // until the end.
            response.Buffer = false;
            response.ContentType = EFileSystemTypeUtils.GetResponseContentType(EFileSystemTypeUtils.GetEnumType(file.Extension));
            response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlPathEncode(file.Name));
            response.AddHeader("Content-Length", file.Length.ToString());
            response.WriteFile(file.FullName);
            response.Flush();
        }
    }
}
