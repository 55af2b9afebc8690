/*
 * Admin page that sends a bulk email to named users or to checked user groups, and exports group
 * members' addresses as a text file. On the first GET it fills the body from the email template in
 * config and builds a checkbox tree of groups from ViewState. Button1_Click hands the sending to a
 * background thread, which starts one thread per recipient and pauses between batches. The page
 * then redirects to itself. A request with flag=1 streams the address list for the checked groups
 * and ends the response.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.Pages;
using Focus.Data;
using Focus.Common;
using Focus.Parser;
using Focus.Entity;
using Focus.Config;
using Focus.Factory;
using YYControls;
using System.Threading; 

namespace Focus.Admin
{
    public class usergroupsendemail : AdminPage
    {
        /// <summary>
        /// Only founders or groups with AdminUser == 1 may use the page.
        /// </summary>
        protected override void ShowPage()
        {
            if (!isfounder && usergroupinfo.AdminUser != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);

                ShowMessage(msgbox_text, 0);
            }
        }
       
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Focus.Control.TextBox usernamelist;
        protected SmartTreeView TreeView1;
        protected Focus.Control.TextBox subject;
        protected TextareaResize body;
        protected Focus.Control.Button Button1;
        protected System.Web.UI.WebControls.CheckBox selectall;


        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
              
                EmailConfigInfo emailconfiginfo = EmailConfigs.GetConfig();
                GeneralConfigInfo GeneralConfig = GeneralConfigs.GetConfig();
                // {webtitle} becomes the site title, and {weburl} becomes a link whose text and
                // target are both the site URL.
                string content = emailconfiginfo.Emailcontent.Replace("{webtitle}", GeneralConfig.Webtitle);
                content = content.Replace("{webtitle}", GeneralConfig.Webtitle);
                content = content.Replace("{weburl}", "<a href=" + GeneralConfig.Weburl + ">" + GeneralConfig.Weburl + "</a>");
                body.Text = content;

                DataTable dt=UserGroups.GetUserGroupTable();
                // The table is saved before AddTree, which reads it back from ViewState["dt"] to
                // find child groups.
                ViewState["dt"] = dt;
                AddTree(0, dt.Select("layer=0 AND [parentid]=0"),null);   

            }
            // This check runs on every load, postbacks included. When the export writes a file,
            // Response.End stops the rest of the page.
            if (FNTRequest.GetString("flag") == "1")
            {
                ExportUserEmails();
               
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                // A sendobject of 0 mails the typed user names and 1 mails the checked groups. If
                // the chosen mode has no matching input, nothing is sent and the page still
                // reloads.
                int sendobject = FNTRequest.GetInt("sendobject", 0);
                string groupid="";

                foreach (TreeNode tNode in TreeView1.CheckedNodes)
				{
					// The checked groups are joined into a comma-separated id list, such as "2,5".
					groupid +=  groupid==""?tNode.Value:","+tNode.Value;	
				}

                if ((groupid == "")&&(usernamelist.Text.Trim()==""))
                {
                    Alert("您需要输入接收邮件用户名称或选取相关的用户组,否则邮件无法发送!");
                }
                else
                {
                    // i is the batch limit checked against num in the send loop.
                    int i = 5;
                    if (sendobject == 0 && usernamelist.Text.Trim() != "")//用户
                    {
                        DataTable dt = DatabaseProvider.GetInstance().GetMailListTable(usernamelist.Text);

                        Thread[] thread = new Thread[dt.Rows.Count];
                        int num = 0;
                        // The subject and body are copied into local strings, so the background
                        // thread uses the text as it was at click time and never touches the
                        // controls.
                        string mailsubject = subject.Text;
                        string mailbody = body.Text;
                        // The outer thread lets the request return while sending goes on. With 12
                        // recipients, sends 1 to 6 start, then it waits 5 s; sends 7 to 11 start,
                        // then it waits again; send 12 starts last.
                        new Thread(new ThreadStart(delegate()
                        {
                        foreach ( DataRow dr  in dt.Rows)
                        {

                            EmailMultiThread mt = new EmailMultiThread(dr["UserName"].ToString(), dr["Email"].ToString(), mailsubject, mailbody);
                            // num is both the slot in the array and the batch counter, so only
                            // slots 0 to 5 are used and they are reused in later batches. The
                            // array is sized to the row count, so fewer than six rows still stay
                            // in range.
                            thread[num] = new Thread(new ThreadStart(mt.Send));
                            thread[num].Start();

                            if (num >= i)
                            {
                                Thread.Sleep(5000);
                                num = 0;
                            }
                            num++;
                        }
                        })).Start();
                        if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "批量发送邮件", "批量发送邮件至用户名:" + usernamelist.Text); }

                    }
                    else if (sendobject == 1 && groupid != "")//用户组
                    {
                        // Group ids are passed as the same comma-separated string built from the
                        // checked nodes.
                        DataTable dt =DatabaseProvider.GetInstance().GetUserEmailByGroupid(groupid);


                        Thread[] thread = new Thread[dt.Rows.Count];
                        int num = 0;
                        string mailsubject = subject.Text;
                        string mailbody = body.Text;
                        new Thread(new ThreadStart(delegate()
                        {
                        foreach (DataRow dr in dt.Rows)
                        {

                            EmailMultiThread mt = new EmailMultiThread(dr["username"].ToString(), dr["email"].ToString(), mailsubject, mailbody);
                            thread[num] = new Thread(new ThreadStart(mt.Send));
                            thread[num].Start();

                            if (num >= i)
                            {
                                Thread.Sleep(5000);
                                num = 0;
                            }
                            num++;
                        }
                        })).Start();
                        if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "批量发送邮件", "批量发送邮件至用户组:" + groupid); }

                    }
                    RegisterStartupScript("PAGE", "window.location.href='usergroupsendemail.aspx';");
                }
            }
        }

        /// <summary>
        /// Group ids are collected only when CheckCookie passes. With no ids, nothing is written
        /// and the page renders normally.
        /// </summary>
        private void ExportUserEmails()
        {
          
           string groupid="";
            if(CheckCookie())
            {
                foreach (TreeNode tNode in TreeView1.CheckedNodes)
                {
                    groupid += groupid == "" ? tNode.Value : "," + tNode.Value;
                }
            }
            
            if ( groupid != "")//用户组
            {
                DataTable dt = DatabaseProvider.GetInstance().GetUserEmailByGroupid(groupid);
                string emailstr = "";
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Column 1 of each row is trimmed and followed by "; ", so two rows give
                        // "a@x; b@y; ".
                        emailstr = emailstr + dt.Rows[i][1].ToString().Trim() + "; ";
                    }
                }
                string filename = "Useremail.txt";
                Response.Clear();
                // Buffering is turned off and the file is sent as a UTF-8 text attachment named
                // Useremail.txt.
                Response.Buffer = false;
                System.Web.HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.UTF8;
				Response.AppendHeader("Content-Disposition", "attachment;filename=" + Server.UrlEncode(filename));
                Response.ContentType = "text/plain";
                EnableViewState = false;
                Response.Write(emailstr);
                Response.End();
            }
        }

        /// <summary>
        /// The same recursion as in usergroupmanage builds the tree, but these nodes carry the
        /// group id as Value and show checkboxes for selection. Top-level nodes get the folders
        /// icon and all deeper nodes get the users icon. A non-zero layer requires a non-null
        /// parentNode.
        /// </summary>
        private void AddTree(int layer,DataRow[] drs, TreeNode parentNode)
        {
            DataTable groupTable =(DataTable)this.ViewState["dt"];
            
            if(layer==0)
            {              
                for (int i = 0; i < drs.Length; i++)
                {
                   
                    TreeNode tn = new TreeNode();

                    tn.ImageUrl="images/folders.gif";
                    tn.Text=drs[i]["groupname"].ToString();
                    tn.Value=drs[i]["groupid"].ToString();
                    tn.ShowCheckBox = true;


                    TreeView1.Nodes.Add(tn);

                    if (Convert.ToInt32(drs[i]["subgroupcount"].ToString())>0)
                    {
                        int templayer = Convert.ToInt32(drs[i]["layer"].ToString());
                        string expression="layer="+(++templayer)+" AND parentid="+drs[i]["groupid"].ToString();
                        AddTree(templayer, groupTable.Select(expression), tn);                       
                    }

                }
            }
            else
            {             
                for (int i = 0; i < drs.Length; i++)
                {
                    
                    TreeNode tn = new TreeNode();

                    tn.ImageUrl = "images/users.gif";
                    tn.Text = drs[i]["groupname"].ToString();
                    tn.Value = drs[i]["groupid"].ToString();
                    tn.ShowCheckBox = true;

                    parentNode.ChildNodes.Add(tn);
                    if (Convert.ToInt32(drs[i]["subgroupcount"].ToString()) > 0)
                    {
                        int templayer = Convert.ToInt32(drs[i]["layer"].ToString());
                        string expression = "layer=" + (++templayer) + " AND parentid=" + drs[i]["groupid"].ToString();
                        AddTree(templayer, groupTable.Select(expression), tn);
                    }

                }
            }
        }

    }
}
