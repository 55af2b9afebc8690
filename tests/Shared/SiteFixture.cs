/*
 * Starts a private copy of the site for each test class by running start.sh with a unique instance
 * name and three free loopback ports passed in environment variables. It then adds a page that
 * prints the server-cached captcha and warms up the login page. Tests use the fixture to run SQL
 * on the instance's database, add top-level sorts, rewrite config settings for a while and open
 * cookie-keeping HTTP sessions. Dispose runs start.sh stop and deletes the instance directory.
 * WebClientSession keeps one HttpClient with its own cookies and no automatic redirects, so every
 * call records the status, Location and content headers for the test to check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Focus.Tests
{
    /// <summary>
    /// 用 start.sh 在 run/实例名/ 下启动一份独立的网站（新数据库、自己的端口），测试结束时停止并删除。
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public readonly string Root;
        public readonly string Instance;
        public readonly int HttpPort, FcgiPort, DbPort;

        public SiteFixture()
        {
            Root = FindRoot();
            // The name joins the process id and six hex characters of a GUID, for example
            // "t4312_9f2c1a". Fixtures in the same process or in parallel runs therefore get
            // separate run/ directories.
            Instance = "t" + Process.GetCurrentProcess().Id + "_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The ports must be set before Run, which hands them to start.sh through environment
            // variables.
            HttpPort = FreePort(); FcgiPort = FreePort(); DbPort = FreePort();
            string output;
            // An empty argument starts the instance. A nonzero exit aborts construction, carrying
            // the script's stdout and stderr.
            if (Run("", out output) != 0)
            {
                throw new Exception("start.sh failed:\n" + output);
            }
            // 验证码只存在网站的服务器端缓存中，Cookie 里只有编号：测试用的网站副本里放一个按编号读出验证码的页面
            File.WriteAllText(Path.Combine(SitePath, "tools", "checkcode.aspx"), "<%@ Page Language=\"C#\" %><%= HttpRuntime.Cache[\"CheckCode\" + Request.Cookies[\"CheckCode\"].Value] %>");
            // 第一次请求要编译页面，先预热
            var warm = NewClient();
            // The response is ignored; this request only pays the compile cost so the tests' first
            // real request is not slowed by it.
            warm.Get("admin/login.aspx");
        }

        /// <summary>网站副本所在目录（上传文件、配置都在这里）</summary>
        public string SitePath { get { return Path.Combine(Root, "run", Instance, "site"); } }

        public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }

        /// <summary>在实例的数据库上执行一句 SQL，返回第一行第一列</summary>
        public object Scalar(string sql)
        {
            // Each call opens its own connection as sa to the focus catalog on the instance's
            // database port, so every statement commits on its own.
            using (var conn = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1," + DbPort + ";Initial Catalog=focus;User ID=sa;Password=focus;"))
            {
                conn.Open();
                using (var cmd = new System.Data.SqlClient.SqlCommand(sql, conn))
                {
                    // The result is null for a statement that returns no rows, such as the INSERT
                    // in AddSort.
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>用 SQL 添加一个顶级栏目（须在网站第一次读取栏目缓存之前），返回它的编号</summary>
        public int AddSort(int typeid, string name, string pathlist = "", int displayorder = 1, int decomposition = 0, int allowcomment = 0)
        {
            // The name goes inside an N'' literal so non-ASCII names survive. Name and pathlist
            // are pasted into quoted literals, so they must not contain single quotes.
            Scalar("INSERT INTO [fnt_sorts] ([typeid],[parentid],[parentidlist],[pathlist],[sortname],[layer],[subsortcount],[displayorder],[disablewatermark],[groupflag],[otherurl],[navurl],[pagesize],[img],[system],[properties],[attachments],[hidden],[decomposition],[allowcomment],[postdatetime],[updatetime]) VALUES ("
                + typeid + ",0,'0','" + pathlist + "',N'" + name + "',0,0," + displayorder + ",0,'','','',20,'',0,0,'',0," + decomposition + "," + allowcomment + ",GETDATE(),GETDATE())");
            // The new id is read back as the largest id. That is only right while nothing else
            // inserts into fnt_sorts between the two calls.
            return Convert.ToInt32(Scalar("SELECT MAX([id]) FROM [fnt_sorts]"));
        }

        /// <summary>
        /// Shared by all fixtures. Each write moves the file time one more second into the future,
        /// so two writes within the same second still get distinct, rising timestamps that the site
        /// notices.
        /// </summary>
        static int touched;

        /// <summary>改网站副本 config/ 下某个设置文件的一项（网站按文件修改时间重新读取），Dispose 时恢复原文件</summary>
        public IDisposable Setting(string file, string name, string value)
        {
            string path = Path.Combine(SitePath, "config", file);
            string old = File.ReadAllText(path);
            // The pattern matches both the empty form and a text-only element. For example,
            // Setting("general.config", "Qqonline", "1") turns <Qqonline>0</Qqonline> into
            // <Qqonline>1</Qqonline>. The value is inserted as raw text, and if the element is not
            // found the text stays the same and only the timestamp changes.
            WriteSetting(path, Regex.Replace(old, "<" + name + " />|<" + name + ">[^<]*</" + name + ">", "<" + name + ">" + value + "</" + name + ">"));
            // Restoring writes the old text with an even later timestamp, so the site reloads it.
            // If the returned object is never disposed, the change stays for the rest of the
            // fixture.
            return new RestoreSetting(() => WriteSetting(path, old));
        }

        static void WriteSetting(string path, string text)
        {
            File.WriteAllText(path, text);
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddSeconds(++touched));
        }

        class RestoreSetting : IDisposable
        {
            readonly Action action;
            public RestoreSetting(Action action) { this.action = action; }
            public void Dispose() { action(); }
        }

        public WebClientSession NewClient()
        {
            return new WebClientSession(BaseUrl);
        }

        /// <summary>以创始人 admin/admin888 登录后台</summary>
        public WebClientSession AdminClient()
        {
            var c = NewClient();
            // Login fetches a captcha first and follows the redirect, so success shows up as the
            // frameset page.
            string page = c.Login("admin", "admin888");
            if (!page.Contains("<frameset"))
            {
                throw new Exception("admin login failed:\n" + page);
            }
            return c;
        }

        int Run(string arg, out string output)
        {
            // bash runs start.sh from the root directory; the argument is "" to start or "stop".
            var psi = new ProcessStartInfo("bash", "start.sh " + arg)
            {
                WorkingDirectory = Root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["FOCUS_INSTANCE"] = Instance;
            psi.EnvironmentVariables["FOCUS_HTTP_PORT"] = HttpPort.ToString();
            psi.EnvironmentVariables["FOCUS_FCGI_PORT"] = FcgiPort.ToString();
            psi.EnvironmentVariables["FOCUS_DB_PORT"] = DbPort.ToString();
            using (var p = Process.Start(psi))
            {
                // Stderr is drained asynchronously while stdout is read, so neither pipe can fill
                // up and block the script.
                var err = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd();
                // Waits up to ten minutes. If the script is still running after that, reading
                // ExitCode throws.
                p.WaitForExit(600000);
                output += err.Result;
                return p.ExitCode;
            }
        }

        public void Dispose()
        {
            string output;
            Run("stop", out output);
            // Deletion errors are swallowed so that a file still held open does not fail teardown.
            try { Directory.Delete(Path.Combine(Root, "run", Instance), true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Climbs from the test output directory to the nearest ancestor that holds start.sh.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "start.sh")))
            {
                dir = dir.Parent;
            }
            if (dir == null) throw new Exception("start.sh not found above " + AppDomain.CurrentDomain.BaseDirectory);
            return dir.FullName;
        }

        static int FreePort()
        {
            // Port 0 lets the operating system choose a free port, which is read back and
            // released.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    /// <summary>
    /// 带 Cookie 的浏览会话：GET、像浏览器一样提交表单（带来路 Referer、可上传文件）、WebForms 回发（带上页面表单里的全部字段）。
    /// </summary>
    public class WebClientSession
    {
        /// <summary>
        /// The handler shares this container, so the captcha cookie from one request goes with the
        /// login post and later requests.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();
        readonly HttpClient http;
        readonly Uri baseUri;
        public HttpStatusCode LastStatus;
        public Uri LastLocation;
        /// <summary>最后一次回应的内容头（Content-Type、Content-Disposition）</summary>
        public HttpContentHeaders LastContentHeaders;
        /// <summary>不为空时作为每个请求的 User-Agent</summary>
        public string UserAgent;

        public WebClientSession(string baseUrl)
        {
            baseUri = new Uri(baseUrl);
            // Redirects are not followed, so a 302 stays visible through LastStatus and
            // LastLocation.
            http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(5) };
        }

        public string Get(string url, string referer = null)
        {
            // A relative url is resolved against the base, while an absolute one, such as a
            // followed Location, is used as it is.
            var req = new HttpRequestMessage(HttpMethod.Get, new Uri(baseUri, url));
            if (referer != null) req.Headers.Referrer = new Uri(referer);
            return Send(req);
        }

        /// <summary>从 url 页面提交表单（来路即该页面）；给了 fileField 时以 multipart 连同文件 (fileName, contentType, content) 提交</summary>
        public string Post(string url, IEnumerable<KeyValuePair<string, string>> form, string fileField = null, string fileName = null, string contentType = null, byte[] content = null)
        {
            HttpContent body;
            if (fileField == null)
            {
                body = new FormUrlEncodedContent(form);
            }
            else
            {
                var multipart = new MultipartFormDataContent();
                // Field names are quoted in the Content-Disposition header as browsers send them.
                foreach (var f in form) multipart.Add(new StringContent(f.Value, Encoding.UTF8), "\"" + f.Key + "\"");
                var file = new ByteArrayContent(content);
                file.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                multipart.Add(file, "\"" + fileField + "\"", "\"" + fileName + "\"");
                body = multipart;
            }
            var req = new HttpRequestMessage(HttpMethod.Post, new Uri(baseUri, url)) { Content = body };
            // The Referer is the posting page itself, as when a browser submits a form from that
            // page.
            req.Headers.Referrer = req.RequestUri;
            return Send(req);
        }

        /// <summary>先取页面，再带着表单里浏览器会提交的全部字段回发：fields 换掉页面上的同名字段（同名可给多次，值为 null 则不提交），button 为按下的按钮名，可另带一个上传文件</summary>
        public string PostBack(string url, IEnumerable<KeyValuePair<string, string>> fields, string button, string fileField = null, string fileName = null, string contentType = null, byte[] content = null)
        {
            var form = Forms.Fields(Get(url));
            var given = fields.ToList();
            // A page field is dropped whenever any given entry has its name, even one with a null
            // value. So ("a", null) removes field a and adds nothing, and several entries named
            // "a" are all posted.
            form.RemoveAll(f => given.Any(g => g.Key == f.Key));
            form.AddRange(given.Where(g => g.Value != null));
            // The pressed button is posted with the value "1".
            if (button != null) form.Add(new KeyValuePair<string, string>(button, "1"));
            return Post(url, form, fileField, fileName, contentType, content);
        }

        /// <summary>取验证码图片（验证码存在服务器端，Cookie 里是它的编号），返回测试网站的 checkcode.aspx 读出的验证码</summary>
        public string Captcha()
        {
            // The image request makes the server store a new code and set the cookie that holds
            // its number. The checkcode page then reads that code back.
            Get("tools/verifyimage.aspx");
            return Get("tools/checkcode.aspx");
        }

        /// <summary>后台登录，成功时跟随跳转返回框架页</summary>
        public string Login(string username, string password)
        {
            string verify = Captcha();
            string page = Post("admin/login.aspx", new Dictionary<string, string> { { "username", username }, { "password", password }, { "verify", verify }, { "expires", "43200" } });
            // Follows a single 302; any other response is returned as posted.
            if (LastStatus == HttpStatusCode.Found && LastLocation != null)
            {
                return Get(LastLocation.ToString());
            }
            return page;
        }

        string Send(HttpRequestMessage req)
        {
            // TryAddWithoutValidation lets any string be sent, even one the header parser would
            // reject.
            if (UserAgent != null) req.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
            using (var resp = http.SendAsync(req).Result)
            {
                LastStatus = resp.StatusCode;
                LastContentHeaders = resp.Content.Headers;
                // Location may be relative, so it is resolved against the request URI.
                LastLocation = resp.Headers.Location == null ? null : new Uri(req.RequestUri, resp.Headers.Location);
                return resp.Content.ReadAsStringAsync().Result;
            }
        }
    }
}
