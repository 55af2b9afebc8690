/*
 * Sends system mail over SMTP using settings loaded once from EmailConfigs and kept in a static
 * field. ReSetISmtpMail clears that field, so the next send reloads the settings. Every public
 * sender builds a subject and HTML body and goes through Send. Send returns false instead of
 * throwing when settings are missing or delivery fails. EmailMultiThread stores one message's
 * arguments so its parameterless Send can run on its own thread.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;
using Focus.Config;

namespace Focus.Factory
{
    /// <summary>
    /// 系统邮件：通过 email.config 中的 SMTP 服务器（Smtp 可写作 "主机" 或 "主机:端口"）发送
    /// </summary>
    public class Emails
    {
        /// <summary>
        /// One lock guards both the reset and the lazy load, so a reset cannot interleave with a
        /// load in progress.
        /// </summary>
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Null means the settings are not loaded yet. The next GetSmtpConfig reads them again.
        /// </summary>
        private static EmailConfigInfo smtpconfig = null;

        /// <summary>
        /// 邮件设置保存后重新载入 SMTP 设置
        /// </summary>
        public static void ReSetISmtpMail()
        {
            lock (lockHelper)
            {
                smtpconfig = null;
            }
        }

        private static EmailConfigInfo GetSmtpConfig()
        {
            lock (lockHelper)
            {
                if (smtpconfig == null)
                {
                    // Loading inside the lock means concurrent first callers read the settings
                    // only once. If GetConfig returns null, the field stays null and the next call
                    // tries again.
                    smtpconfig = EmailConfigs.GetConfig();
                }
                return smtpconfig;
            }
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="email">收件地址</param>
        /// <param name="username">收件人名称</param>
        /// <param name="subject">主题</param>
        /// <param name="body">内容（HTML）</param>
        /// <returns>是否发送成功</returns>
        public static bool Send(string email, string username, string subject, string body)
        {
            // An empty recipient returns false before the settings are touched.
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            EmailConfigInfo config = GetSmtpConfig();
            if (config == null || string.IsNullOrEmpty(config.Smtp) || string.IsNullOrEmpty(config.Sysemail))
            {
                return false;
            }
            string host = config.Smtp.Trim();
            int port = 25;
            // Only the last colon splits host from port, and a colon at position 0 is ignored.
            // Example: "host:587" gives host "host" and port 587. "host:x" keeps port 25 but still
            // cuts the host to "host".
            int colon = host.LastIndexOf(':');
            if (colon > 0)
            {
                int p;
                if (int.TryParse(host.Substring(colon + 1), out p))
                {
                    port = p;
                }
                host = host.Substring(0, colon);
            }
            try
            {
                using (MailMessage message = new MailMessage())
                using (SmtpClient client = new SmtpClient(host, port))
                {
                    // The sender's display name is the site title. An invalid Sysemail or
                    // recipient makes MailAddress throw, which the catch below turns into false.
                    message.From = new MailAddress(config.Sysemail.Trim(), GeneralConfigs.GetConfig().Webtitle);
                    message.To.Add(new MailAddress(email.Trim(), username ?? ""));
                    message.Subject = subject;
                    message.Body = body;
                    message.IsBodyHtml = true;
                    // UTF-8 for the subject and body keeps non-ASCII text intact.
                    message.SubjectEncoding = Encoding.UTF8;
                    message.BodyEncoding = Encoding.UTF8;
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    // Credentials are set only when a user name is configured. Otherwise the
                    // client connects without authentication.
                    if (!string.IsNullOrEmpty(config.Username))
                    {
                        client.Credentials = new NetworkCredential(config.Username, config.Password);
                    }
                    client.Send(message);
                }
                // True only means client.Send returned without an exception.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 新用户欢迎邮件（含用户名和密码）
        /// </summary>
        public static bool FocusSmtpMail(string username, string email, string password)
        {
            // General site settings are read on each call rather than taken from the cached SMTP
            // settings.
            GeneralConfigInfo general = GeneralConfigs.GetConfig();
            string subject = "欢迎您成为 " + general.Webtitle + " 的会员";
            StringBuilder body = new StringBuilder();
            body.Append(username + "，您好！<br />");
            body.Append("您已成为 " + general.Webtitle + " 的会员。<br />");
            body.Append("用户名：" + username + "<br />");
            body.Append("密码：" + password + "<br />");
            body.Append("网址：<a href=\"" + general.Weburl + "\">" + general.Weburl + "</a><br />");
            return Send(email, username, subject, body.ToString());
        }

        /// <summary>
        /// 发送邮件给指定地址（测试邮件等）
        /// </summary>
        public static bool FocusSmtpMailToUser(string email, string subject, string body)
        {
            // The recipient gets an empty display name.
            return Send(email, "", subject, body);
        }

        /// <summary>
        /// 发送找回的新密码
        /// </summary>
        public static bool SendPswMail(string username, string email, string newpassword)
        {
            GeneralConfigInfo general = GeneralConfigs.GetConfig();
            string subject = general.Webtitle + " 密码找回";
            StringBuilder body = new StringBuilder();
            body.Append(username + "，您好！<br />");
            body.Append("您在 " + general.Webtitle + " 的新密码是：" + newpassword + "<br />");
            body.Append("请登录后尽快修改密码。网址：<a href=\"" + general.Weburl + "\">" + general.Weburl + "</a><br />");
            return Send(email, username, subject, body.ToString());
        }
    }

    /// <summary>
    /// 群发邮件的单个发送任务（在线程中运行 Send）
    /// </summary>
    public class EmailMultiThread
    {
        /// <summary>
        /// The fields are fixed at construction, so an instance can be handed to another thread
        /// with nothing left to set.
        /// </summary>
        private readonly string username;
        private readonly string email;
        private readonly string subject;
        private readonly string body;

        public EmailMultiThread(string username, string email, string subject, string body)
        {
            this.username = username;
            this.email = email;
            this.subject = subject;
            this.body = body;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        public void Send()
        {
            // The result of Emails.Send is discarded, so a failed send leaves no trace here.
            Emails.Send(email, username, subject, body);
        }
    }
}
