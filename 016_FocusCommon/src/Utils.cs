/*
 * Collects static helpers used across the site: lenient conversions that return a caller-supplied
 * default instead of throwing, input checks built on regular expressions and TryParse, comma and
 * IP list matching, display-width string cutting, date formatting, paging arithmetic and page-link
 * HTML, path mapping inside and outside IIS, and cookie access. The class holds no state. The only
 * shared storage is HttpRuntime.Cache, which WriteServerCookie fills and TakeServerCookie empties.
 * The cookie, cross-site and user-agent helpers treat a missing HttpContext.Current as an empty
 * request instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace Focus.Common
{
    /// <summary>
    /// 工具类：字符串、数字、日期、HTML、路径、Cookie、IP、分页等常用方法。
    /// </summary>
    public class Utils
    {
        #region 类型转换

        /// <summary>
        /// 将对象转换为Int32类型，无法转换时返回默认值。
        /// 字符串必须是完整的整数（允许首尾空白），数值类型按数值转换，null、DBNull与超出范围的值均返回默认值。
        /// </summary>
        /// <param name="expression">要转换的对象</param>
        /// <param name="defValue">缺省值</param>
        /// <returns>转换后的int类型结果</returns>
        public static int StrToInt(object expression, int defValue)
        {
            // DBNull implements IConvertible but cannot convert to a number, so it is caught here
            // rather than by the exception handler further down.
            if (expression == null || expression is DBNull)
                return defValue;
            if (expression is string || expression is char)
            {
                int result;
                // Only a leading sign is allowed: " 42 " gives 42 after Trim, "+7" gives 7 and
                // "-3" gives -3, while "1,000", "3.5" and "0x10" give defValue. A char such as '7'
                // also gives 7.
                if (int.TryParse(expression.ToString().Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result))
                    return result;
                return defValue;
            }
            if (expression is bool)
                return (bool)expression ? 1 : 0;
            try
            {
                IConvertible c = expression as IConvertible;
                if (c == null)
                    return StrToInt(expression.ToString(), defValue);
                decimal d = c.ToDecimal(CultureInfo.InvariantCulture);
                // Converting through decimal allows a range check before the cast. The cast
                // truncates toward zero, so 3.9 gives 3 and -3.9 gives -3. 3000000000L exceeds
                // int.MaxValue and gives defValue. A double too large for decimal throws, and the
                // catch also returns defValue.
                if (d < int.MinValue || d > int.MaxValue)
                    return defValue;
                return (int)d;
            }
            catch
            {
                return defValue;
            }
        }

        /// <summary>
        /// 将对象转换为float类型，无法转换时返回默认值。
        /// </summary>
        /// <param name="expression">要转换的对象</param>
        /// <param name="defValue">缺省值</param>
        /// <returns>转换后的float类型结果</returns>
        public static float StrToFloat(object expression, float defValue)
        {
            if (expression == null || expression is DBNull)
                return defValue;
            float result;
            // Numbers are formatted with the invariant culture, so a double 1.5 becomes "1.5"
            // whatever the server's culture, and the invariant parse below reads it back.
            string s = expression is IFormattable ? ((IFormattable)expression).ToString(null, CultureInfo.InvariantCulture) : expression.ToString();
            if (float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result)
                && !float.IsNaN(result) && !float.IsInfinity(result))
                return result;
            return defValue;
        }

        #endregion

        #region 判断

        /// <summary>
        /// 判断对象是否为整数（可带负号，在Int32范围内）。
        /// </summary>
        public static bool IsNumeric(object expression)
        {
            if (expression == null)
                return false;
            string s = expression.ToString();
            int result;
            // The pattern rejects " 5" and "+5", which TryParse alone would accept. TryParse then
            // rejects values out of range, such as "9999999999".
            return Regex.IsMatch(s, @"^-?[0-9]+$") && int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// 判断字符串是否为0或正整数（在Int32范围内）。
        /// </summary>
        public static bool IsInt(string str)
        {
            int result;
            // Leading zeros pass, so "007" is true; "-1" and "" are false.
            return str != null && Regex.IsMatch(str, @"^[0-9]+$") && int.TryParse(str, NumberStyles.None, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// 判断字符串数组的每一项是否都是整数（如 "1,2,3".Split(',')）。空数组返回false。
        /// </summary>
        public static bool IsNumericArray(string[] strNumber)
        {
            if (strNumber == null || strNumber.Length < 1)
                return false;
            foreach (string id in strNumber)
            {
                if (!IsNumeric(id))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 判断字符串能否解析为日期时间。
        /// </summary>
        public static bool IsDateString(string str)
        {
            DateTime dt;
            return TryParseDate(str, out dt);
        }

        /// <summary>
        /// 判断字符串是否只由Base64字符组成。
        /// </summary>
        public static bool IsBase64String(string str)
        {
            return str != null && Regex.IsMatch(str, @"^[A-Za-z0-9\+/]+={0,2}$");
        }

        /// <summary>
        /// 判断字符串中是否不含可用于SQL注入的字符（引号、分号、逗号、括号、注释符等）。
        /// </summary>
        public static bool IsSafeSqlString(string str)
        {
            if (str == null)
                return true;
            // A null string counts as passing. Any listed character or "--" fails the check:
            // "O'Brien" is false and "a-b" is true.
            return !Regex.IsMatch(str, @"['"";,/\\()\[\]{}%*<>!@]|--");
        }

        /// <summary>
        /// 检测是否为合法的Email地址。
        /// </summary>
        public static bool IsValidEmail(string strEmail)
        {
            return strEmail != null && Regex.IsMatch(strEmail, @"^[A-Za-z0-9_\.\-\+]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)+$");
        }

        /// <summary>
        /// 判断文件名是否为图片（jpg、jpeg、gif、png、bmp）。
        /// </summary>
        public static bool IsImgFilename(string filename)
        {
            if (filename == null)
                return false;
            // A name with surrounding spaces or upper case still matches: "A.JPG " is true. A name
            // without an extension gives "" and is false.
            string ext = Path.GetExtension(filename.Trim()).ToLower();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".gif" || ext == ".png" || ext == ".bmp";
        }

        /// <summary>
        /// 判断当前的POST请求是否来自其它站点：没有来路或来路主机与当前主机不同都算跨站提交。GET请求返回false。
        /// </summary>
        public static bool IsCrossSitePost()
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Request.HttpMethod != "POST")
                return false;
            Uri referrer;
            try
            {
                // UrlReferrer throws on a malformed Referer header; that case is treated as
                // cross-site.
                referrer = context.Request.UrlReferrer;
            }
            catch (UriFormatException)
            {
                return true;
            }
            if (referrer == null)
                return true;
            return string.Compare(referrer.Host, context.Request.Url.Host, true) != 0;
        }

        #endregion

        #region 数组

        /// <summary>
        /// 判断字符串是否是逗号分隔列表中的一项（不区分大小写，忽略各项首尾空白）。
        /// </summary>
        public static bool InArray(string str, string stringarray)
        {
            if (stringarray == null)
                return false;
            // Split keeps the spaces around items and GetInArrayID trims them, so "b" is found in
            // "a, B ,c".
            return InArray(str, stringarray.Split(','));
        }

        /// <summary>
        /// 判断字符串是否是数组中的一项（不区分大小写，忽略各项首尾空白）。
        /// </summary>
        public static bool InArray(string str, string[] stringarray)
        {
            return GetInArrayID(str, stringarray) >= 0;
        }

        /// <summary>
        /// 返回字符串在数组中的位置（不区分大小写，忽略各项首尾空白），不存在返回-1。
        /// </summary>
        public static int GetInArrayID(string strSearch, string[] stringArray)
        {
            if (strSearch == null || stringArray == null)
                return -1;
            for (int i = 0; i < stringArray.Length; i++)
            {
                // Null items are skipped, and the search string is trimmed again for each item.
                if (stringArray[i] != null && string.Compare(strSearch.Trim(), stringArray[i].Trim(), true) == 0)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// 判断IP是否在列表中。列表项可用*作通配，如 192.168.*.*；以*结尾的短项匹配其余各段，如 10.*。
        /// 空白项被忽略。
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="iparray">IP列表</param>
        public static bool InIPArray(string ip, string[] iparray)
        {
            if (string.IsNullOrEmpty(ip) || iparray == null)
                return false;
            string[] ipParts = ip.Trim().Split('.');
            foreach (string item in iparray)
            {
                if (item == null || item.Trim() == "")
                    continue;
                string[] parts = item.Trim().Split('.');
                // A pattern with more segments than the IP cannot match.
                if (parts.Length > ipParts.Length)
                    continue;
                if (parts.Length < ipParts.Length && parts[parts.Length - 1] != "*")
                    continue;
                bool match = true;
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i] != "*" && string.Compare(parts[i], ipParts[i], true) != 0)
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 按字符串分隔符分割字符串，保留空项。null返回空数组。
        /// </summary>
        public static string[] SplitString(string strContent, string strSplit)
        {
            if (strContent == null)
                return new string[0];
            if (string.IsNullOrEmpty(strSplit))
                return new string[] { strContent };
            // Empty items are kept: "a\n\nb" gives ["a", "", "b"].
            return strContent.Split(new string[] { strSplit }, StringSplitOptions.None);
        }

        /// <summary>
        /// 按最后修改时间对文件排序，新的在前（排序范围 low 到 high，含两端）。
        /// </summary>
        public static void QuickSort(FileInfo[] arr, int low, int high)
        {
            if (arr == null || low >= high)
                return;
            // Sorts the high - low + 1 items starting at low. The comparer puts b before a, so the
            // newest file comes first. Example: low 0 and high 4 sort the first five entries.
            Array.Sort(arr, low, high - low + 1, Comparer<FileInfo>.Create(
                (a, b) => b.LastWriteTimeUtc.CompareTo(a.LastWriteTimeUtc)));
        }

        #endregion

        #region 字符串

        /// <summary>
        /// 从字符串的指定位置截取指定长度的子字符串，起点或长度越界时按实际范围截取，不抛异常。
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="startIndex">子字符串的起始位置</param>
        /// <param name="length">子字符串的长度，小于0时返回空串</param>
        public static string CutString(string str, int startIndex, int length)
        {
            if (str == null || length <= 0)
                return "";
            if (startIndex < 0)
            {
                // A negative start shortens the length by the overshoot: CutString("abcdef", -2,
                // 4) becomes start 0, length 2, giving "ab".
                length += startIndex;
                startIndex = 0;
                if (length <= 0)
                    return "";
            }
            if (startIndex >= str.Length)
                return "";
            if (startIndex + length > str.Length)
                length = str.Length - startIndex;
            return str.Substring(startIndex, length);
        }

        /// <summary>
        /// 从字符串的指定位置截取到末尾。
        /// </summary>
        public static string CutString(string str, int startIndex)
        {
            if (str == null)
                return "";
            // Passing the full length is enough because the three-argument overload clips it.
            return CutString(str, startIndex, str.Length);
        }

        /// <summary>
        /// 按显示宽度截取字符串并加上后缀（与GetSubString相同）。
        /// </summary>
        public static string CutString(string str, int length, string tailString)
        {
            return GetSubString(str, length, tailString);
        }

        /// <summary>
        /// 按显示宽度截取字符串：英文、数字等单字节字符算1，汉字等算2。超过长度时截断并加上后缀。
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="length">最大显示宽度</param>
        /// <param name="tailString">截断后附加的后缀，如"..."</param>
        public static string GetSubString(string str, int length, string tailString)
        {
            if (string.IsNullOrEmpty(str) || length <= 0)
                return "";
            int width = 0;
            for (int i = 0; i < str.Length; i++)
            {
                // Any char above 0xff counts as width 2. For "ab中文" with length 5, the running
                // widths are 1, 2, 4, 6; the check fails at 文, and the result is "ab中" plus the
                // tail. The tail itself is not counted toward the width.
                width += str[i] > 0xff ? 2 : 1;
                if (width > length)
                    return str.Substring(0, i) + (tailString ?? "");
            }
            return str;
        }

        /// <summary>
        /// 删除字符串最后一个字符。
        /// </summary>
        public static string ClearLastChar(string str)
        {
            if (string.IsNullOrEmpty(str))
                return "";
            return str.Substring(0, str.Length - 1);
        }

        /// <summary>
        /// 去除HTML标签（连同script、style块的内容）。
        /// </summary>
        public static string RemoveHtml(string content)
        {
            if (string.IsNullOrEmpty(content))
                return "";
            // Script and style blocks are removed together with their content first; \1 makes the
            // closing tag match the opening one. Comments go next, then every remaining tag, so
            // text inside those blocks never survives as plain text.
            content = Regex.Replace(content, @"<(script|style)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            content = Regex.Replace(content, @"<!--.*?-->", "", RegexOptions.Singleline);
            return Regex.Replace(content, @"<[^>]*>", "");
        }

        /// <summary>
        /// 转义SQL Server中LIKE的通配符（[、%、_），用于 LIKE '%...%' 中。不处理单引号，调用者另行替换。
        /// </summary>
        public static string RegEsc(string str)
        {
            if (str == null)
                return null;
            // "[" must be replaced first; otherwise the brackets added for % and _ would be
            // escaped again. Example: "50%_a" becomes "50[%][_]a".
            return str.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }

        /// <summary>
        /// 把内容中指向upload目录的站内地址（src、href）改为当前网站路径下的upload目录。外部网址不变。
        /// </summary>
        /// <param name="content">HTML内容</param>
        /// <param name="webpath">当前网站路径，如"/"</param>
        public static string UpdateContentAtPath(string content, string webpath)
        {
            if (string.IsNullOrEmpty(content))
                return content ?? "";
            if (string.IsNullOrEmpty(webpath))
                webpath = "/";
            if (!webpath.EndsWith("/"))
                webpath += "/";
            return Regex.Replace(content, @"(\b(?:src|href)\s*=\s*[""']?)[^""'\s>:]*?upload/",
                m => m.Groups[1].Value + webpath + "upload/", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 返回跳转到指定地址的JavaScript语句（不含script标签）。
        /// </summary>
        public static string Location(string url)
        {
            // Backslashes are doubled first, so the escapes added for quotes are not doubled
            // again. Line breaks are dropped, and "</" becomes "<\/" so the value cannot close an
            // enclosing script element.
            url = (url ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("\n", "").Replace("</", "<\\/");
            return "window.location.href='" + url + "';";
        }

        /// <summary>
        /// URL编码（UTF-8）。
        /// </summary>
        public static string UrlEncode(string str)
        {
            return HttpUtility.UrlEncode(str ?? "");
        }

        /// <summary>
        /// URL解码（UTF-8）。
        /// </summary>
        public static string UrlDecode(string str)
        {
            return HttpUtility.UrlDecode(str ?? "");
        }

        /// <summary>
        /// MD5函数，返回32位小写十六进制字符串（UTF-8编码）。
        /// </summary>
        public static string MD5(string str)
        {
            byte[] b = Encoding.UTF8.GetBytes(str ?? "");
            using (HashAlgorithm md5 = System.Security.Cryptography.MD5.Create())
            {
                b = md5.ComputeHash(b);
            }
            StringBuilder ret = new StringBuilder(32);
            foreach (byte x in b)
                ret.Append(x.ToString("x2"));
            return ret.ToString();
        }

        /// <summary>
        /// 格式化字节数，如 "512 Bytes"、"1.50 KB"、"2.25 MB"、"1.00 GB"。
        /// </summary>
        public static string FormatBytesStr(long bytes)
        {
            // Thresholds are powers of 1024: 1536 bytes gives "1.50 KB". The decimal separator
            // follows the current culture.
            if (bytes >= 1073741824L)
                return ((double)bytes / 1073741824L).ToString("0.00") + " GB";
            if (bytes >= 1048576L)
                return ((double)bytes / 1048576L).ToString("0.00") + " MB";
            if (bytes >= 1024L)
                return ((double)bytes / 1024L).ToString("0.00") + " KB";
            return bytes.ToString() + " Bytes";
        }

        /// <summary>
        /// 生成HTML进度条。
        /// </summary>
        /// <param name="width">宽度（像素）</param>
        /// <param name="height">高度（像素）</param>
        /// <param name="percent">百分比，如"12.5%"，不能解析时按0处理</param>
        public static string ProgressBar(int width, int height, string percent)
        {
            double p;
            if (!double.TryParse((percent ?? "").Replace("%", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out p))
                p = 0;
            // The value is clamped to 0–100: "150%" draws a full bar and "abc" an empty one. The
            // format {2:0.##} prints 12.5 as "12.5".
            p = Math.Max(0, Math.Min(100, p));
            return string.Format(CultureInfo.InvariantCulture,
                "<div style=\"display:inline-block;vertical-align:middle;width:{0}px;height:{1}px;border:1px solid #999;background:#fff;\"><div style=\"width:{2:0.##}%;height:100%;background:#3a7bd5;\"></div></div>",
                width, height, p);
        }

        /// <summary>
        /// 返回程序版本号，如"1.0"。
        /// </summary>
        public static string GetAssemblyVersion()
        {
            Version v = typeof(Utils).Assembly.GetName().Version;
            // Only major and minor are returned; build and revision are dropped.
            return v.Major + "." + v.Minor;
        }

        #endregion

        #region 日期

        /// <summary>
        /// 返回当前日期，格式 yyyy-MM-dd。
        /// </summary>
        public static string GetDate()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 把字符串格式化为 yyyy-MM-dd，不能解析时返回替代字符串。
        /// </summary>
        /// <param name="datetimestr">日期字符串</param>
        /// <param name="replacestr">不能解析时的返回值</param>
        public static string GetDate(string datetimestr, string replacestr)
        {
            DateTime dt;
            if (!TryParseDate(datetimestr, out dt))
                return replacestr;
            return dt.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 返回当前时间，格式 HH:mm:ss。
        /// </summary>
        public static string GetTime()
        {
            return DateTime.Now.ToString("HH:mm:ss");
        }

        /// <summary>
        /// 返回当前日期时间，格式 yyyy-MM-dd HH:mm:ss。
        /// </summary>
        public static string GetDateTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 把日期字符串规范为 yyyy-MM-dd HH:mm:ss，不能解析时返回当前时间。
        /// </summary>
        public static string GetStandardDateTime(string fDateTime)
        {
            DateTime dt;
            if (!TryParseDate(fDateTime, out dt))
                return GetDateTime();
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 先按当前区域设置、再按固定区域设置解析日期。
        /// </summary>
        private static bool TryParseDate(string str, out DateTime dt)
        {
            dt = DateTime.MinValue;
            if (string.IsNullOrEmpty(str) || str.Trim() == "")
                return false;
            // Tries the current culture first, then the invariant culture, so both the local
            // format and ISO-style strings are accepted. On failure, dt stays DateTime.MinValue.
            return DateTime.TryParse(str.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out dt)
                || DateTime.TryParse(str.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
        }

        #endregion

        #region 分页

        /// <summary>
        /// 计算总页数，并把当前页限制在 1 到总页数之间。
        /// </summary>
        /// <param name="recordCount">记录总数</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">请求的页码</param>
        /// <param name="pageCount">输出总页数（至少为1）</param>
        /// <returns>修正后的当前页码</returns>
        public static int CalculateCurrentPage(int recordCount, int pageSize, int pageIndex, out int pageCount)
        {
            if (pageSize <= 0)
                pageSize = 1;
            if (recordCount < 0)
                recordCount = 0;
            // Rounds up: 45 records at 20 per page give 2 + 1 = 3 pages. 0 records give 0 pages,
            // which is forced up to 1 below. A requested page 5 then becomes 3, and page 0 becomes
            // 1.
            pageCount = recordCount / pageSize + (recordCount % pageSize == 0 ? 0 : 1);
            if (pageCount < 1)
                pageCount = 1;
            if (pageIndex > pageCount)
                pageIndex = pageCount;
            if (pageIndex < 1)
                pageIndex = 1;
            return pageIndex;
        }

        /// <summary>
        /// 获得页码显示链接（页码参数为page）。
        /// </summary>
        public static string GetPageNumbers(int curPage, int countPage, string url, int extendPage)
        {
            return GetWebPageNumbers(curPage, countPage, url, extendPage, "page", null);
        }

        /// <summary>
        /// 获得页码显示链接：当前页前后共extendPage个页码，首页、末页不在其中时另加链接和省略号。
        /// </summary>
        /// <param name="curPage">当前页数</param>
        /// <param name="countPage">总页数</param>
        /// <param name="url">超级链接地址，可带查询参数</param>
        /// <param name="extendPage">显示的页码个数</param>
        /// <param name="pagetag">页码参数名</param>
        /// <param name="anchor">锚点，可为null</param>
        public static string GetWebPageNumbers(int curPage, int countPage, string url, int extendPage, string pagetag, string anchor)
        {
            if (countPage < 1)
                return "";
            if (string.IsNullOrEmpty(pagetag))
                pagetag = "page";
            if (extendPage < 1)
                extendPage = 1;
            curPage = Math.Max(1, Math.Min(curPage, countPage));
            // Adds "&" or "?" as needed: "list.aspx?sortid=3" becomes "list.aspx?sortid=3&page=".
            url = (url ?? "") + ((url ?? "").IndexOf('?') >= 0 ? "&" : "?") + pagetag + "=";
            anchor = string.IsNullOrEmpty(anchor) ? "" : "#" + anchor;

            // Centres the window on the current page. The third line shifts it left near the end.
            // Example: curPage 12, countPage 12, extendPage 5 gives start 10 and end 12, then
            // start becomes 8, so pages 8 to 12 are shown.
            int start = Math.Max(1, curPage - extendPage / 2);
            int end = Math.Min(countPage, start + extendPage - 1);
            start = Math.Max(1, end - extendPage + 1);

            StringBuilder s = new StringBuilder();
            // Page 1 gets its own link when it is outside the window; the ellipsis appears only if
            // pages are skipped between it and the window.
            if (start > 1)
            {
                s.AppendFormat("<a href=\"{0}1{1}\">1</a>", url, anchor);
                if (start > 2)
                    s.Append("<span>...</span>");
            }
            for (int i = start; i <= end; i++)
            {
                if (i == curPage)
                    s.AppendFormat("<span class=\"current\">{0}</span>", i);
                else
                    s.AppendFormat("<a href=\"{0}{1}{2}\">{1}</a>", url, i, anchor);
            }
            if (end < countPage)
            {
                // Mirrors the start: the ellipsis appears only when pages are skipped before the
                // last-page link.
                if (end < countPage - 1)
                    s.Append("<span>...</span>");
                s.AppendFormat("<a href=\"{0}{1}{2}\">{1}</a>", url, countPage, anchor);
            }
            return s.ToString();
        }

        #endregion

        #region 路径与文件

        /// <summary>
        /// 获得虚拟路径对应的物理路径。
        /// 在网站中用Server.MapPath；不在网站中（测试、Focus.Update.exe）时相对于程序目录，
        /// 程序目录名为bin时相对于其上级目录。以/结尾的路径返回以目录分隔符结尾的物理路径。
        /// </summary>
        /// <param name="strPath">虚拟路径，如"/config/general.config"、"~/upload/"</param>
        public static string GetMapPath(string strPath)
        {
            if (strPath == null)
                strPath = "";
            strPath = strPath.Replace('\\', '/');
            bool isDir = strPath.EndsWith("/");
            string result;
            if (HostingEnvironment.IsHosted)
            {
                // Inside IIS, a request uses Server.MapPath. Without a request, for example on a
                // background thread, HostingEnvironment.MapPath needs the "/" or "~/" form, so a
                // bare "config/x" becomes "~/config/x".
                if (HttpContext.Current != null)
                    result = HttpContext.Current.Server.MapPath(strPath);
                else
                    result = HostingEnvironment.MapPath(strPath.StartsWith("/") || strPath.StartsWith("~") ? strPath : "~/" + strPath);
            }
            else
            {
                string root = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                // Outside IIS, a base directory of C:\app\bin\ is trimmed to C:\app\bin and then
                // lifted to C:\app. "/config/general.config" then maps to
                // C:\app\config\general.config.
                if (string.Compare(Path.GetFileName(root), "bin", true) == 0)
                    root = Path.GetDirectoryName(root);
                string relative = strPath.TrimStart('~').TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
                result = Path.GetFullPath(Path.Combine(root, relative));
            }
            // Restores the trailing separator for directory paths, because the mapping calls may
            // drop it.
            if (isDir && !result.EndsWith(Path.DirectorySeparatorChar.ToString()))
                result += Path.DirectorySeparatorChar;
            return result;
        }

        /// <summary>
        /// 返回网站根的虚拟路径（不带结尾的/，根目录时为空串）。
        /// </summary>
        public static string GetTrueForumPath()
        {
            string path = HttpRuntime.AppDomainAppVirtualPath;
            if (path == null && HttpContext.Current != null)
                path = HttpContext.Current.Request.ApplicationPath;
            // The site root "/" gives "", and "/site/" gives "/site".
            return (path ?? "").TrimEnd('/');
        }

        /// <summary>
        /// 建立目录（含上级目录），失败时抛出异常。
        /// </summary>
        /// <param name="name">物理路径</param>
        public static void CreateDir(string name)
        {
            // Does nothing if the directory already exists.
            Directory.CreateDirectory(name);
        }

        /// <summary>
        /// 判断物理路径的文件是否存在。
        /// </summary>
        public static bool FileExists(string filename)
        {
            return File.Exists(filename);
        }

        /// <summary>
        /// 返回虚拟路径所指目录下所有文件的总字节数（含子目录），目录不存在返回0。
        /// </summary>
        /// <param name="path">虚拟路径，如 BaseConfigs.GetWebpath + "upload/"</param>
        public static long DirSize(string path)
        {
            string dir = GetMapPath(path);
            if (!Directory.Exists(dir))
                return 0;
            long size = 0;
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                try
                {
                    // A file deleted between listing and reading throws FileNotFoundException, an
                    // IOException, and is skipped without affecting the total.
                    size += new FileInfo(file).Length;
                }
                catch (IOException)
                {
                }
            }
            return size;
        }

        #endregion

        #region Cookie

        /// <summary>
        /// 读取Cookie值，不存在返回空串。
        /// </summary>
        public static string GetCookie(string strName)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Request.Cookies[strName] == null)
                return "";
            return context.Request.Cookies[strName].Value ?? "";
        }

        /// <summary>
        /// 写会话Cookie（浏览器关闭即失效）。
        /// </summary>
        public static void WriteCookie(string strName, string strValue)
        {
            WriteCookie(strName, strValue, 0);
        }

        /// <summary>
        /// 写Cookie。
        /// </summary>
        /// <param name="strName">名称</param>
        /// <param name="strValue">值</param>
        /// <param name="expires">过期时间（分钟），0为会话Cookie</param>
        public static void WriteCookie(string strName, string strValue, int expires)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
                return;
            HttpCookie cookie = new HttpCookie(strName, strValue ?? "");
            // The cookie is visible site-wide. Set replaces a same-named cookie already added to
            // this response.
            cookie.Path = "/";
            // An expiry of 0 or less leaves Expires unset, which makes it a session cookie.
            if (expires > 0)
                cookie.Expires = DateTime.Now.AddMinutes(expires);
            context.Response.Cookies.Set(cookie);
        }

        /// <summary>
        /// 写只用一次的值：值存在服务器端的缓存中，Cookie 里只放取它的随机编号。
        /// </summary>
        /// <param name="strName">名称</param>
        /// <param name="strValue">值</param>
        /// <param name="expires">服务器端保存的时间（分钟）</param>
        public static void WriteServerCookie(string strName, string strValue, int expires)
        {
            // The cookie holds only a 32-hex-digit random key; the value lives in the cache under
            // name + key, with an absolute expiry and no sliding renewal.
            string key = Guid.NewGuid().ToString("N");
            HttpRuntime.Cache.Insert(strName + key, strValue ?? "", null, DateTime.Now.AddMinutes(expires), System.Web.Caching.Cache.NoSlidingExpiration);
            WriteCookie(strName, key);
        }

        /// <summary>
        /// 取出 WriteServerCookie 写的值并随即删除（只能取一次），不存在返回 null。
        /// </summary>
        public static string TakeServerCookie(string strName)
        {
            string key = GetCookie(strName);
            // Cache.Remove returns the removed item, so reading and deleting happen in one step. A
            // second call returns null, and so does an expired entry.
            return key == "" ? null : HttpRuntime.Cache.Remove(strName + key) as string;
        }

        #endregion

        #region 客户端

        /// <summary>
        /// 从User-Agent判断访问者的浏览器（type=1）或操作系统（type=2），无法判断时返回"其它"。
        /// </summary>
        public static string Agent(int type)
        {
            HttpContext context = HttpContext.Current;
            string ua = context == null ? "" : (context.Request.UserAgent ?? "");
            if (type == 1)
            {
                Match ie = Regex.Match(ua, @"MSIE ([0-9]+\.[0-9]+)");
                // Order matters: Edge and Opera user agents also contain "Chrome" and "Safari",
                // and Chrome user agents contain "Safari". IE 11 has no "MSIE" token, so it is
                // recognised by "Trident/7".
                if (ua.Contains("Edg/") || ua.Contains("Edge/")) return "Edge";
                if (ua.Contains("OPR/") || ua.Contains("Opera")) return "Opera";
                if (ie.Success) return "Internet Explorer " + ie.Groups[1].Value;
                if (ua.Contains("Trident/7")) return "Internet Explorer 11.0";
                if (ua.Contains("Firefox")) return "Firefox";
                if (ua.Contains("Chrome")) return "Chrome";
                if (ua.Contains("Safari")) return "Safari";
                return "其它";
            }
            if (type == 2)
            {
                // The first match wins, so specific NT versions come before plain "Windows".
                // Android user agents contain "Linux", and iPhone user agents contain "Mac OS X",
                // so each is listed ahead of the broader entry.
                string[,] systems = {
                    { "Windows NT 10.0", "Windows 10" }, { "Windows NT 6.3", "Windows 8.1" },
                    { "Windows NT 6.2", "Windows 8" }, { "Windows NT 6.1", "Windows 7" },
                    { "Windows NT 6.0", "Windows Vista" }, { "Windows NT 5.2", "Windows 2003" },
                    { "Windows NT 5.1", "Windows XP" }, { "Windows NT 5.0", "Windows 2000" },
                    { "Windows", "Windows" }, { "Android", "Android" }, { "iPhone", "iOS" },
                    { "iPad", "iOS" }, { "Mac OS X", "Mac OS" }, { "Linux", "Linux" }, { "Unix", "Unix" } };
                for (int i = 0; i < systems.GetLength(0); i++)
                {
                    if (ua.Contains(systems[i, 0]))
                        return systems[i, 1];
                }
                return "其它";
            }
            // Any type other than 1 or 2 returns "".
            return "";
        }

        #endregion
    }
}
