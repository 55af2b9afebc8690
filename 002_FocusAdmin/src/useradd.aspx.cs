/*
 * Back-office form that creates a user account. ShowPage turns away anyone who is neither a
 * founder nor in a group with AdminUser set to 1. Page_Load fills the group tree on first load.
 * Button1_Click checks the inputs in a fixed order and stops at the first failure with an alert.
 * Otherwise it builds a UserInfo and calls CreateUser, then may send mail, may log, and either
 * redirects or alerts depending on the result.
 */
namespace Focus.Admin
{
    using Focus.Common;
    using Focus.Control;
    using Focus.Entity;
    using Focus.Entity.Enum;
    using Focus.Factory;
    using Focus.Web.UI.Pages;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    /// <summary>
    /// useradd 的摘要说明。
    /// </summary>
    public class useradd : AdminPage
    {
        protected Focus.Control.DropDownTreeList Groupid;
        protected Focus.Control.TextBox address;
        protected Focus.Control.TextBox avatar;
        protected Focus.Control.Button Button1;
        protected Focus.Control.TextBox email;
        protected Focus.Control.RadioButtonList genter;
        protected Focus.Control.TextBox mobile;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.CheckBox sentmail;
        protected Focus.Control.TextBox Password;
        protected Focus.Control.TextBox phone;
        protected Focus.Control.TextBox Realname;
        protected Focus.Control.TextBox Username;
        protected Focus.Control.TextBox zipcode;

        protected override void ShowPage()
        {
            if (!isfounder && (usergroupinfo.AdminUser != 1))
            {
                base.AddMsgLine("对不起，您没有权限。");
                base.SetShowClose(false);
                base.ShowMessage(msgbox_text, Titletype.Error);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
                // Filled only on the first load; Button1_Click then reads the chosen group from
                // SelectedValue.
                this.Groupid.BuildTree(UserGroups.GetUserGroupTree());
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            if (base.CheckCookie())
            {
                // Each check runs only if all earlier ones passed, so the user sees one message at
                // a time. Names and passwords that are blank after trimming are rejected.
                if (this.Username.Text.Trim() == "")
                {
                    base.Alert("登录名不能为空。");
                }
                else if (this.Password.Text.Trim() == "")
                {
                    base.Alert("密码不能为空。");
                }
                else if (Utils.StrToInt(this.Groupid.SelectedValue, 0) == 0)
                {
                    // Reached when StrToInt turns the group value into 0, meaning no group was
                    // chosen.
                    base.Alert("请选择用户所在的用户组。");
                }
                else if (!Utils.IsSafeSqlString(this.Username.Text))
                {
                    base.Alert("您输入的用户名包含不安全的字符,因此无法提交。");
                }
                else if (this.Username.Text == "系统")
                {
                    // Reached for this exact reserved name; the comparison uses the raw, untrimmed
                    // text.
                    base.Alert("您不能创建该用户名,因为它是系统保留的用户名,请您输入其它的用户名!");
                }
                else if (this.email.Text.Equals(""))
                {
                    base.Alert("Email不能为空");
                }
                else if (!Utils.IsValidEmail(this.email.Text))
                {
                    base.Alert("Email格式不正确");
                }
                else if (Users.FindUserEmail(this.email.Text) != -1)
                {
                    // Reached when FindUserEmail returns anything other than -1, meaning the
                    // address is already in use.
                    base.Alert("Email: \"" + this.email.Text + "\" 已经被其它用户注册使用");
                }
                else
                {
                    int groupid = Convert.ToInt32(this.Groupid.SelectedValue);
                    // Password holds Utils.MD5 of the typed text. Join, last-visit and
                    // last-activity times all take the current time, and registration and last IP
                    // both take the request IP. An empty avatar field becomes the common default
                    // image.
                    UserInfo info = new UserInfo
                    {
                        Username = this.Username.Text,
                        Realname = this.Realname.Text,
                        Password = Utils.MD5(this.Password.Text),
                        Secques = Users.GetUserSecques(FNTRequest.GetInt("question", 0), FNTRequest.GetString("answer")),
                        Groupid = groupid,
                        Email = this.email.Text,
                        Joindatetime = DateTime.Now.ToString(),
                        Regip = FNTRequest.GetIP(),
                        Lastip = FNTRequest.GetIP(),
                        Lastvisit = DateTime.Now.ToString(),
                        Lastactivity = DateTime.Now.ToString(),
                        Genter = int.Parse(this.genter.SelectedValue),
                        Avatar = (this.avatar.Text == "") ? "avatars\\common\\0.gif" : this.avatar.Text,
                        Mobile = this.mobile.Text,
                        Phone = this.phone.Text,
                        Province = FNTRequest.GetString("province"),
                        City = FNTRequest.GetString("city"),
                        Address = this.address.Text,
                        Zipcode = this.zipcode.Text,
                        Authstr = "",
                        Authflag = 0
                    };
                    // A result of -1 from CreateUser is treated as a name already taken; any other
                    // result counts as success.
                    if (Users.CreateUser(info) != -1)
                    {
                        if (this.sentmail.Checked)
                        {
                            // The mail is given the password exactly as typed, not the stored
                            // hash.
                            Emails.FocusSmtpMail(this.Username.Text, this.email.Text, this.Password.Text);
                        }
                        if (config.Adminvistlog == 1)
                        {
                            // Logged only when admin logging is on in config; the failure branch
                            // below logs with StateType.Failure.
                            AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "后台添加用户", "后台添加用户,用户名:" + this.Username.Text);
                        }
                        // On success the browser goes to the user list page.
                        base.RegisterStartupScript("PAGE", "window.location.href='usermanage.aspx';");
                    }
                    else
                    {
                        if (config.Adminvistlog == 1)
                        {
                            AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "后台添加用户", "后台添加用户,用户名:" + this.Username.Text, StateType.Failure);
                        }
                        base.Alert("您所输入的用户名已被使用过, 请输入其他的用户名!");
                    }
                }
            }
        }
    }
}
