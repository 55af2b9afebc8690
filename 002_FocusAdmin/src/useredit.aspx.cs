/*
 * Admin page for editing one user, chosen by the uid request value. ShowPage turns away callers
 * who are neither the founder nor in an admin group, then loads the user. On the first request,
 * Page_Load checks the uid and edit rights, fills the form, and keeps the original username and
 * password in ViewState. Button1_Click repeats the rights checks, validates the input in a fixed
 * order, builds a fresh UserInfo and saves it, logging the outcome when admin visit logging is on.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.Pages;
using Focus.Entity;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Control;

namespace Focus.Admin
{
    public partial class useredit : AdminPage
    {
        /// <summary>
        /// Filled from the loaded user in ShowPage; stays empty when no user is found.
        /// </summary>
        public String province = "";
        public String city = "";
        public int uid = 0;

        /// <summary>
        /// Reassigned in ShowPage and becomes null when the lookup finds no user, which Page_Load
        /// checks before filling the form.
        /// </summary>
        public UserInfo _userinfo = new UserInfo();

        protected override void ShowPage()
        {
            // Lets through the founder or any member of a group whose AdminUser flag is 1;
            // everyone else gets a message and no user is loaded.
            if (isfounder == false && usergroupinfo.AdminUser != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text);

                return;
            }

            // A missing uid falls back to -1.
            uid = FNTRequest.GetInt("uid", -1);
            _userinfo = Users.GetUserInfo(uid);
            if (_userinfo != null)
            {
                province = _userinfo.Province;
                city = _userinfo.City;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request fills the form; on postback the controls keep the edited
            // values that Button1_Click reads.
            if (!this.Page.IsPostBack)
            {
                if (FNTRequest.GetString("uid") == "")
                {
                    Response.Write("<script>alert('错误的用户ID!');window.location.href='usermanage.aspx';</script>");
                    // Response.End stops the request here, so none of the later checks run for a
                    // missing uid.
                    Response.End();
                }
                if (!this.AllowEditUser(userid, FNTRequest.GetInt("uid", -1)))
                {
                    Response.Write("<script>alert('非创始人身份不能修改其它管理员的信息!');window.location.href='usermanage.aspx';</script>");
                    Response.End();
                    return;
                }

                if (_userinfo == null)
                {
                    Response.Write("<script>alert('此用户已被删除或者不存在!');window.location.href='usermanage.aspx';</script>");
                    Response.End();
                }

                Username.Text = _userinfo.Username;
                // Kept for the postback: the username to detect a rename, and the stored password
                // to reuse when the password box is left blank.
                this.ViewState["username"] = _userinfo.Username;
                this.ViewState["password"] = _userinfo.Password;
                Realname.Text = _userinfo.Realname;
                genter.SelectedValue = _userinfo.Genter.ToString();
                email.Text = _userinfo.Email;
                avatar.Text = _userinfo.Avatar;
                mobile.Text = _userinfo.Mobile;
                phone.Text = _userinfo.Phone;
                address.Text = _userinfo.Address;
                zipcode.Text = _userinfo.Zipcode;
                Groupid.BuildTree(UserGroups.GetUserGroupTree(), _userinfo.Groupid.ToString());
            }
        }

        /// <summary>
        /// Decides whether managerUId may edit targetUId, checked in this order: a missing target,
        /// editing oneself and the founder all pass; a manager sharing the target's group is
        /// refused; anyone else passes. For example, a non-founder in group 2 editing another user
        /// in group 2 gets false, but editing a user in group 3 gets true.
        /// </summary>
        private bool AllowEditUser(int managerUId, int targetUId)
        {
            int managerUserGroup = global::Focus.Factory.Users.GetUserInfo(managerUId).Groupid;
            UserInfo targetUser = global::Focus.Factory.Users.GetUserInfo(targetUId);
            if (targetUser == null)
            {
                return true;
            }
            int targetUserGroup = targetUser.Groupid;
            int founderuid = BaseConfigs.GetBaseConfig().Founderuid;

            if (managerUId == targetUId)
            {
                return true;
            }
            else if (managerUId == founderuid)
            {
                return true;
            }
            else if (managerUserGroup == targetUserGroup)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Protects only the founder's record: a non-founder target passes, and a founder target
        /// passes only when the logged-in user is that founder. With founder uid 1 and userid 5,
        /// editing uid 1 returns false and, when redirect is set, shows an alert.
        /// </summary>
        public bool AllowEditUserInfo(int uid, bool redirect)
        {
            if (BaseConfigs.GetBaseConfig().Founderuid == uid && uid == userid)
            {
                return true;
            }
            else
            {
                if (BaseConfigs.GetBaseConfig().Founderuid != uid)
                {
                    return true;
                }
                else
                {
                    if (redirect)
                    {
                        RegisterStartupScript("", "<script>alert('您要编辑信息是系统创始人信息,请您以创始人身份登陆后台才能修改!');</script>");
                    }
                    return false;
                }
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                // Read again from the request, because this local hides the uid field.
                int uid = FNTRequest.GetInt("uid", -1);
                if (!AllowEditUserInfo(uid, true))
                {
                    return;
                }

                if (!this.AllowEditUser(userid, uid))
                {
                    Alert("非创始人身份不能修改其它管理员的信息!");
                    return;
                }

                // The duplicate check runs only when the name differs from the one loaded on the
                // first request, so a user can keep their own name.
                if (Username.Text != this.ViewState["username"].ToString())
                {
                    if (Users.Exists(Username.Text))
                    {
                        Alert("您所输入的用户名已被使用过, 请输入其他的用户名!");

                        return;
                    }
                }
                // Only the first failing rule shows an alert; nothing is saved unless every rule
                // passes.
                if (Username.Text == "")
                {
                    Alert("用户名不能为空!");
                }
                else if (Groupid.SelectedValue == "0")
                {
                    Alert("您未选中任何用户组!");
                }
                else if (!Utils.IsSafeSqlString(Username.Text))
                {
                    Alert("您输入的用户名包含不安全的字符,因此无法提交!");
                }
                else if (Username.Text == "系统")
                {
                    Alert("您不能创建该用户名,因为它是系统保留的用户名,请您输入其它的用户名!");
                }
                else if (email.Text.Equals(""))
                {
                    Alert("Email不能为空");
                }
                else if (!Utils.IsValidEmail(email.Text))
                {
                    Alert("Email格式不正确");
                }
                else
                {
                    int groupid = Convert.ToInt32(Groupid.SelectedValue);
                    UserInfo __userinfo = new UserInfo();
                    __userinfo.Username = Username.Text;
                    __userinfo.Realname = Realname.Text;
                    // A blank box keeps the stored password from ViewState; otherwise the new text
                    // goes through Utils.MD5.
                    __userinfo.Password = Password.Text == "" ? this.ViewState["password"].ToString() : Utils.MD5(Password.Text);
                    __userinfo.Secques = Users.GetUserSecques(FNTRequest.GetInt("question", 0), FNTRequest.GetString("answer"));
                    __userinfo.Groupid = groupid;
                    __userinfo.Email = email.Text;
                    __userinfo.Genter = int.Parse(genter.SelectedValue);
                    __userinfo.Avatar = avatar.Text == "" ? "avatars\\common\\0.gif" : avatar.Text;
                    __userinfo.Mobile = mobile.Text;
                    __userinfo.Phone = phone.Text;
                    // Province and city are read from request values by name, not from server
                    // controls.
                    __userinfo.Province = FNTRequest.GetString("province");
                    __userinfo.City = FNTRequest.GetString("city");
                    __userinfo.Address = address.Text;
                    __userinfo.Zipcode = zipcode.Text;
                    __userinfo.Uid = uid;

                    if (Users.UpdateUserInfo(__userinfo))
                    {
                        #region 系统日志
                        if (config.Adminvistlog == 1)
                        {
                            AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "后台编辑用户", "用户名:" + Username.Text);
                        }
                        #endregion

                        // Sends the browser back to the user list after a successful save.
                        RegisterStartupScript("PAGE", "window.location.href='usermanage.aspx';");
                    }
                    else
                    {
                        #region 系统日志
                        if (config.Adminvistlog == 1)
                        {
                            AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "后台编辑用户", "后台编辑用户,用户名:" + Username.Text, StateType.Failed);
                        }
                        #endregion

                        Alert("操作失败，未能更新数据!");
                    }
                }
            }
        }
    }
}
