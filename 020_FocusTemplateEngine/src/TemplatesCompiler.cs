/*
 * Turns each page template of a template set into an ASP.NET page whose OnInit appends literal
 * text and expression values to templateBuilder and writes the result to the response.
 * CreateTemplate resolves the set and reads its about.xml for the base namespace and extra
 * imports. It then calls CompilePage for each .htm whose name does not start with _. Pages are
 * collected in memory and written to the site root only after all of them compile. CompilePage
 * expands includes recursively first, then walks the control tags with a stack of open loop and if
 * blocks. The text between tags is turned into Append calls by EmitText.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Focus.Common;
using Focus.Config;

namespace Focus.TemplateEngine
{
    /// <summary>
    /// 模板编译器：把一套模板（templates/&lt;目录&gt;/*.htm）编译成站点根目录下的页面（&lt;页面名&gt;.aspx）。
    ///
    /// 生成的页面形如
    ///   &lt;%@ Page language="c#" Inherits="Focus.Web.index" %&gt;   （inherits 取自 about.xml，默认 Focus.Web）
    ///   &lt;script runat="server"&gt; override protected void OnInit(EventArgs e) { base.OnInit(e);
    ///       templateBuilder.Append(...); ... Response.Write(templateBuilder.ToString()); } &lt;/script&gt;
    /// 即把模板中的 HTML 与代码隐藏类的字段、方法写进 templateBuilder 后输出（与 003 中生成的后台页面相同）。
    /// 页面引用 System.Data、Focus.Common、Focus.Config、Focus.Entity、Focus.Factory 及 about.xml 的 importnamespace。
    ///
    /// 模板语法（标记都写在一行内）：
    ///   {name} {info.Title} {dr["title"]} {GetSortName(5)}   输出表达式（以字母或 _ 开头，不含空白、冒号、分号）
    ///   &lt;!--{loop 类型 变量 集合}--&gt; … &lt;!--{/loop}--&gt;   foreach (类型 变量 in 集合)；省略类型时为 var，
    ///                                                        遍历 DataTable 请写 &lt;!--{loop DataRow dr dt.Rows}--&gt;
    ///   &lt;!--{if 条件}--&gt; … &lt;!--{elseif 条件}--&gt; … &lt;!--{else}--&gt; … &lt;!--{/if}--&gt;
    ///   &lt;!--{include 文件}--&gt;                           插入同一模板目录中的文件（可嵌套，去掉文件末尾的一个换行）
    /// 独占一行的控制标记连同该行换行一起去掉。输出不做 HTML 编码。
    /// 以 _ 开头的 .htm（如 _header.htm）只供 include，不生成页面；about.xml 不是模板。
    /// </summary>
    public class TemplatesCompiler
    {
        /// <summary>
        /// Each include level adds one to depth, so a file that includes itself stops with an error
        /// after ten levels instead of recursing without end.
        /// </summary>
        private const int MaxIncludeDepth = 10;

        /// <summary>
        /// Captures the file name up to the closing brace on a single line; surrounding spaces, and
        /// quotes later on, are removed.
        /// </summary>
        private static readonly Regex IncludeRegex = new Regex(@"<!--\{include[ \t]+([^}\r\n]+?)[ \t]*\}-->", RegexOptions.IgnoreCase);

        /// <summary>
        /// The first alternative matches a tag standing alone on its line, including leading blanks
        /// and the line break, so no empty line is left in the output. The second matches a tag
        /// inside other text. Multiline lets ^ match at every line start, and \z covers a lone tag
        /// on a last line that has no newline.
        /// </summary>
        private static readonly Regex TagRegex = new Regex(
            @"^[ \t]*<!--\{(?<name>/?[a-zA-Z]+)(?:[ \t]+(?<args>[^\r\n]*?))?[ \t]*\}-->[ \t]*(?:\r?\n|\z)" +
            @"|<!--\{(?<name>/?[a-zA-Z]+)(?:[ \t]+(?<args>[^\r\n]*?))?[ \t]*\}-->",
            RegexOptions.Multiline);

        /// <summary>
        /// An expression starts with a letter or underscore and continues with word characters,
        /// dots, parentheses, brackets, quotes and commas, as in {dr["title"]}. Text such as { a }
        /// or CSS like {color:red} does not match and stays literal.
        /// </summary>
        private static readonly Regex ExprRegex = new Regex(@"\{(?<expr>[A-Za-z_][\w\.\(\)\[\]"",']*)\}");

        /// <summary>
        /// "DataRow dr dt.Rows" gives type DataRow, item dr and list dt.Rows. In "dr dt.Rows" the
        /// type group cannot match, because "dt" is not followed by whitespace, so dr becomes the
        /// item. Generic and array types such as List&lt;int&gt; or string[] are allowed.
        /// </summary>
        private static readonly Regex LoopRegex = new Regex(@"^(?:(?<type>[A-Za-z_][\w\.]*(?:<[\w\.,\s]+>)?(?:\[\])?)\s+)?(?<item>[A-Za-z_]\w*)\s+(?<list>.+)$");

        /// <summary>
        /// 编译一套模板
        /// </summary>
        /// <param name="directory">templates 下的模板目录名，或模板目录的物理路径</param>
        /// <param name="msg">成功时为生成的页面列表，失败时为错误信息</param>
        /// <returns>是否成功；有任何错误时不写入任何页面</returns>
        public static bool CreateTemplate(string directory, out string msg)
        {
            // A rooted path is used as given. Anything else is treated as a set name and validated
            // by GetTemplatePath, which returns null for a bad name.
            string templatedir = directory != null && Path.IsPathRooted(directory)
                ? FocusTemplates.NormalizePath(directory)
                : FocusTemplates.GetTemplatePath(directory);
            if (templatedir == null || !Directory.Exists(templatedir))
            {
                msg = "模板目录不存在：" + directory;
                return false;
            }

            TemplateAboutInfo about = FocusTemplates.GetTemplateAboutInfo(templatedir);
            // With the default, template index.htm produces a page that inherits Focus.Web.index.
            string inherits = about.inherits == null || about.inherits.Trim() == "" ? "Focus.Web" : about.inherits.Trim();
            // Pages are written to the site's root folder, not into the template folder.
            string outputdir = FocusTemplates.NormalizePath(Utils.GetMapPath(BaseConfigs.GetWebpath));

            // On Windows the *.htm pattern also returns longer extensions such as .html, so the
            // extension is checked again below.
            string[] files = Directory.GetFiles(templatedir, "*.htm");
            // Sorting makes the compile order, and so the first error reported, the same on every
            // run.
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> pages = new Dictionary<string, string>();
            foreach (string file in files)
            {
                string filename = Path.GetFileName(file);
                // Files starting with _ are include-only fragments and produce no page.
                if (filename.StartsWith("_") || !filename.EndsWith(".htm", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string pagename = Path.GetFileNameWithoutExtension(file);
                string error;
                // The first failing template stops the whole build, and nothing is written because
                // the pages built so far are only held in memory.
                string page = CompilePage(templatedir, filename, inherits + "." + pagename, about.importnamespace, out error);
                if (page == null)
                {
                    msg = "模板 " + filename + " " + error;
                    return false;
                }
                // The key is the output file name: index.htm becomes index.aspx.
                pages[pagename + ".aspx"] = page;
            }
            if (pages.Count == 0)
            {
                msg = "模板目录中没有页面模板（*.htm）：" + directory;
                return false;
            }

            try
            {
                foreach (KeyValuePair<string, string> page in pages)
                {
                    // If a write fails partway, the pages written before it stay on disk.
                    // UTF8Encoding(true) writes a UTF-8 byte-order mark.
                    File.WriteAllText(Path.Combine(outputdir, page.Key), page.Value, new UTF8Encoding(true));
                }
            }
            catch (Exception ex)
            {
                msg = "页面写入失败：" + ex.Message;
                return false;
            }
            msg = "已生成 " + pages.Count + " 个页面：" + string.Join(", ", new List<string>(pages.Keys).ToArray());
            return true;
        }

        /// <summary>
        /// 把一个模板文件编译成页面文本，出错时返回 null
        /// </summary>
        private static string CompilePage(string templatedir, string filename, string inherits, string importnamespace, out string error)
        {
            string template;
            try
            {
                // Includes are expanded before tag parsing, so tags inside included files join the
                // same block structure.
                template = ExpandIncludes(templatedir, File.ReadAllText(Path.Combine(templatedir, filename), Encoding.UTF8), 0);
            }
            catch (Exception ex)
            {
                // A missing include, a path outside the set or nesting that is too deep surfaces
                // here as the error message.
                error = ex.Message;
                return null;
            }

            StringBuilder code = new StringBuilder();
            Stack<string> blocks = new Stack<string>();
            int position = 0;
            foreach (Match m in TagRegex.Matches(template))
            {
                // Text before the tag is emitted at the current nesting depth, so it lands inside
                // any open loop or if.
                EmitText(code, template.Substring(position, m.Index - position), blocks.Count);
                position = m.Index + m.Length;

                string name = m.Groups["name"].Value.ToLower();
                string args = m.Groups["args"].Value.Trim();
                // The line number is counted in the text after include expansion.
                string line = "第 " + (CountLines(template, m.Index)) + " 行：";
                switch (name)
                {
                    case "loop":
                        Match loop = LoopRegex.Match(args);
                        if (!loop.Success)
                        {
                            error = line + "loop 的写法为 <!--{loop [类型] 变量 集合}-->";
                            return null;
                        }
                        string type = loop.Groups["type"].Success ? loop.Groups["type"].Value : "var";
                        // <!--{loop DataRow dr dt.Rows}--> emits foreach (DataRow dr in dt.Rows)
                        // followed by an opening brace at the current indent.
                        Indent(code, blocks.Count).Append("foreach (" + type + " " + loop.Groups["item"].Value + " in " + loop.Groups["list"].Value.Trim() + ")\r\n");
                        Indent(code, blocks.Count).Append("{\r\n");
                        // The kind pushed here is what the matching /loop or /if must name later.
                        blocks.Push("loop");
                        break;
                    case "if":
                        if (args == "")
                        {
                            error = line + "if 缺少条件";
                            return null;
                        }
                        // The condition is copied into the C# verbatim, so it must be a valid C#
                        // boolean expression.
                        Indent(code, blocks.Count).Append("if (" + args + ")\r\n");
                        Indent(code, blocks.Count).Append("{\r\n");
                        blocks.Push("if");
                        break;
                    case "elseif":
                    case "else":
                        // elseif and else need an if on top of the stack; an else written inside a
                        // loop that sits inside an if is rejected, because the loop is on top.
                        if (blocks.Count == 0 || blocks.Peek() != "if")
                        {
                            error = line + name + " 没有对应的 if";
                            return null;
                        }
                        if (name == "elseif" && args == "")
                        {
                            error = line + "elseif 缺少条件";
                            return null;
                        }
                        // Closes the current branch at the indent of the if itself, one level out,
                        // then opens the next branch. The stack is unchanged, so the final /if
                        // closes the last branch.
                        Indent(code, blocks.Count - 1).Append("}\r\n");
                        Indent(code, blocks.Count - 1).Append(name == "else" ? "else\r\n" : "else if (" + args + ")\r\n");
                        Indent(code, blocks.Count - 1).Append("{\r\n");
                        break;
                    case "/loop":
                    case "/if":
                        // For example, a /if while a loop is open fails here, because the top is
                        // "loop" and "/loop" differs from "/if".
                        if (blocks.Count == 0 || "/" + blocks.Peek() != name)
                        {
                            error = line + "<!--{" + name + "}--> 没有对应的开始标记";
                            return null;
                        }
                        blocks.Pop();
                        Indent(code, blocks.Count).Append("}\r\n");
                        break;
                    default:
                        // Any other tag name, such as a misspelled one, is an error rather than
                        // literal text.
                        error = line + "未知的模板标记 <!--{" + m.Groups["name"].Value + "}-->";
                        return null;
                }
            }
            // This is the text after the last tag, or the whole template when it has no tags.
            EmitText(code, template.Substring(position), blocks.Count);
            if (blocks.Count > 0)
            {
                // Only the innermost unclosed block is reported.
                error = "缺少 <!--{/" + blocks.Peek() + "}-->";
                return null;
            }

            StringBuilder page = new StringBuilder();
            page.Append("<%@ Page language=\"c#\" AutoEventWireup=\"false\" EnableViewState=\"false\" Inherits=\"" + inherits + "\" %>\r\n");
            List<string> namespaces = new List<string>(new string[] { "System.Data", "Focus.Common", "Focus.Config", "Focus.Entity", "Focus.Factory" });
            // Extra namespaces are split on commas, semicolons or whitespace and added once each:
            // "System.IO; System.Text,Focus.Common" adds System.IO and System.Text and skips the
            // default Focus.Common.
            foreach (string ns in (importnamespace ?? "").Split(new char[] { ',', ';', ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!namespaces.Contains(ns.Trim()))
                {
                    namespaces.Add(ns.Trim());
                }
            }
            foreach (string ns in namespaces)
            {
                page.Append("<%@ Import namespace=\"" + ns + "\" %>\r\n");
            }
            page.Append("<script runat=\"server\">\r\n");
            page.Append("/* 由模板 " + filename + " 生成（Focus.TemplateEngine.TemplatesCompiler），请修改模板后重新编译，不要直接修改本页。 */\r\n");
            // templateBuilder is not declared in the generated page, so the class named in
            // Inherits must provide it.
            page.Append("override protected void OnInit(EventArgs e)\r\n");
            page.Append("{\r\n");
            page.Append("\tbase.OnInit(e);\r\n\r\n");
            page.Append(code.ToString());
            page.Append("\r\n\tResponse.Write(templateBuilder.ToString());\r\n");
            page.Append("}\r\n");
            page.Append("</script>\r\n");
            error = "";
            return page.ToString();
        }

        /// <summary>
        /// 展开 &lt;!--{include 文件}--&gt;
        /// </summary>
        private static string ExpandIncludes(string templatedir, string text, int depth)
        {
            return IncludeRegex.Replace(text, delegate (Match m)
            {
                if (depth >= MaxIncludeDepth)
                {
                    throw new InvalidOperationException("include 嵌套超过 " + MaxIncludeDepth + " 层：" + m.Groups[1].Value);
                }
                // Quotes around the name are allowed, so include "_header.htm" and include
                // _header.htm resolve alike.
                string name = m.Groups[1].Value.Trim().Trim('"', '\'');
                // root ends with a separator so that a sibling folder sharing the prefix, such as
                // blue2 next to blue, fails the StartsWith test.
                string root = Path.GetFullPath(templatedir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string file = Path.GetFullPath(Path.Combine(templatedir, FocusTemplates.NormalizePath(name)));
                // A path that leaves the set through .. or an absolute path, and a file that does
                // not exist, both raise the same FileNotFoundException.
                if (!file.StartsWith(root, StringComparison.OrdinalIgnoreCase) || !File.Exists(file))
                {
                    throw new FileNotFoundException("找不到 include 的文件：" + name);
                }
                // 去掉被包含文件末尾的一个换行，换行由 include 标记所在的行给出
                string content = File.ReadAllText(file, Encoding.UTF8);
                if (content.EndsWith("\n"))
                {
                    // Only one trailing line break, \r\n or \n, is removed; any further blank
                    // lines stay.
                    content = content.Substring(0, content.Length - (content.EndsWith("\r\n") ? 2 : 1));
                }
                // Nested includes are resolved against the same set folder, not the folder of the
                // including file.
                return ExpandIncludes(templatedir, content, depth + 1);
            });
        }

        /// <summary>
        /// 输出一段模板文本：逐行写入 templateBuilder，{表达式} 写为表达式的值
        /// </summary>
        private static void EmitText(StringBuilder code, string text, int depth)
        {
            if (text.Length == 0)
            {
                return;
            }
            // Output line breaks are always \r\n: each line except the last gets \r\n appended, so
            // "a\nb" emits "a\r\n" and "b". A trailing newline leaves an empty last piece, which
            // is skipped.
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i] + (i < lines.Length - 1 ? "\r\n" : "");
                if (line.Length == 0)
                {
                    continue;
                }
                int position = 0;
                // Each line is split into literal runs and expressions: "Hi {name}!" emits
                // Append("Hi "), then Append(name), then Append("!").
                foreach (Match m in ExprRegex.Matches(line))
                {
                    if (m.Index > position)
                    {
                        Indent(code, depth).Append("templateBuilder.Append(\"" + EscapeString(line.Substring(position, m.Index - position)) + "\");\r\n");
                    }
                    // The expression is inserted as C# code and evaluated on the page, with Append
                    // choosing the overload by its type.
                    Indent(code, depth).Append("templateBuilder.Append(" + m.Groups["expr"].Value + ");\r\n");
                    position = m.Index + m.Length;
                }
                if (position < line.Length)
                {
                    Indent(code, depth).Append("templateBuilder.Append(\"" + EscapeString(line.Substring(position)) + "\");\r\n");
                }
            }
        }

        private static StringBuilder Indent(StringBuilder code, int depth)
        {
            // Adds one tab more than depth, because the generated statements sit inside OnInit.
            return code.Append('\t', depth + 1);
        }

        private static string EscapeString(string text)
        {
            StringBuilder result = new StringBuilder(text.Length + 8);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '"': result.Append("\\\""); break;
                    case '\r': result.Append("\\r"); break;
                    case '\n': result.Append("\\n"); break;
                    case '\t': result.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            result.Append("\\u" + ((int)c).ToString("x4"));
                        }
                        else
                        {
                            result.Append(c);
                        }
                        break;
                }
            }
            // 字符串中的 </script> 会提前结束页面的 <script runat="server"> 块，写成 <\u002fscript>
            return Regex.Replace(result.ToString(), "</(?=script)", "<\\u002f", RegexOptions.IgnoreCase);
        }

        private static int CountLines(string text, int index)
        {
            int line = 1;
            for (int i = 0; i < index && i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    line++;
                }
            }
            return line;
        }
    }
}
