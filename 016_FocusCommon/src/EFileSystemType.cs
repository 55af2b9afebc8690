/*
 * Classifies a file extension into an enum of known file types and maps each type to the
 * Content-Type string for an HTTP response. The two helpers chain: an extension such as "htm"
 * passes through GetEnumType to Html, and GetResponseContentType turns Html into "text/html".
 */
namespace Focus.Common
{
    /// <summary>
    /// 文件类型（按扩展名）。
    /// </summary>
    public enum EFileSystemType
    {
        /// <summary>
        /// Unknown is the first member and has value 0. An unset field or default(EFileSystemType)
        /// therefore reads as Unknown and maps to application/octet-stream.
        /// </summary>
        Unknown,
        Html,
        Css,
        Js,
        Xml,
        Txt,
        Jpg,
        Gif,
        Png,
        Bmp,
        Zip,
        Rar,
        Doc,
        Xls,
        Pdf
    }

    /// <summary>
    /// 文件类型辅助方法：由扩展名得到类型，由类型得到响应的Content-Type。
    /// </summary>
    public class EFileSystemTypeUtils
    {
        /// <summary>
        /// 由扩展名（带不带点均可，不区分大小写）得到文件类型，不认识的返回Unknown。
        /// </summary>
        public static EFileSystemType GetEnumType(string extension)
        {
            // Before matching, null becomes empty, whitespace is trimmed, every leading dot is
            // removed and letters are lowercased. So " .JPEG " becomes "jpeg" and gives Jpg, and
            // "..png" gives Png. A whole file name such as "a.jpg" is not split, so it falls to
            // Unknown, as does an empty string.
            switch ((extension ?? "").Trim().TrimStart('.').ToLower())
            {
                case "htm":
                case "html": return EFileSystemType.Html;
                case "css": return EFileSystemType.Css;
                case "js": return EFileSystemType.Js;
                case "xml":
                // The "config" extension is grouped with XML, so such files are served as
                // text/xml.
                case "config": return EFileSystemType.Xml;
                case "txt": return EFileSystemType.Txt;
                case "jpg":
                case "jpeg": return EFileSystemType.Jpg;
                case "gif": return EFileSystemType.Gif;
                case "png": return EFileSystemType.Png;
                case "bmp": return EFileSystemType.Bmp;
                case "zip": return EFileSystemType.Zip;
                case "rar": return EFileSystemType.Rar;
                case "doc": return EFileSystemType.Doc;
                case "xls": return EFileSystemType.Xls;
                case "pdf": return EFileSystemType.Pdf;
                default: return EFileSystemType.Unknown;
            }
        }

        /// <summary>
        /// 文件类型对应的Content-Type，Unknown为application/octet-stream。
        /// </summary>
        public static string GetResponseContentType(EFileSystemType type)
        {
            switch (type)
            {
                case EFileSystemType.Html: return "text/html";
                case EFileSystemType.Css: return "text/css";
                case EFileSystemType.Js: return "application/x-javascript";
                case EFileSystemType.Xml: return "text/xml";
                case EFileSystemType.Txt: return "text/plain";
                case EFileSystemType.Jpg: return "image/jpeg";
                case EFileSystemType.Gif: return "image/gif";
                case EFileSystemType.Png: return "image/png";
                case EFileSystemType.Bmp: return "image/bmp";
                case EFileSystemType.Zip: return "application/zip";
                case EFileSystemType.Rar: return "application/x-rar-compressed";
                case EFileSystemType.Doc: return "application/msword";
                case EFileSystemType.Xls: return "application/vnd.ms-excel";
                case EFileSystemType.Pdf: return "application/pdf";
                // The default branch covers Unknown and any integer cast to the enum that names no
                // member, so a non-empty string is always returned.
                default: return "application/octet-stream";
            }
        }
    }
}
