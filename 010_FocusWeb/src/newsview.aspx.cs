/*
 * Shows one published news item with its comments and accepts new comments posted to the same
 * page. ShowPage loads the item by the id query value, requires State 1 and an existing sort, and
 * applies the sort's group restriction before anything else. A plain request counts the view and
 * loads the comment list. A post runs the origin, sign-in, comment-permission, length and captcha
 * checks, then stores a NewsCommentInfo. Each rejection adds an error line and stores nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Config;

namespace Focus.Web
{
    public class newsview : Focus.Web.UI.Pages.BasePage
    {
        /// <summary>
        /// Taken from the id query value, or 0 when absent; it is also used to build every return
        /// address back to this page.
        /// </summary>
        public int id;

        public SortInfo sortinfo = new SortInfo();

        public NewsInfo newsinfo = new NewsInfo();

        /// <summary>
        /// Filled only on a non-post request, so a post leaves an empty table and a commentcount of
        /// 0.
        /// </summary>
        public DataTable commentlist = new DataTable();

        public int commentcount = 0;

        protected override void ShowPage()
        {
            id = FNTRequest.GetInt("id", 0);
            newsinfo = NewsFactory.GetNewsInfo(id);
            if (newsinfo == null)
            {
                this.AddErrLine("您所查看的页面可能已被删除或者不存在!");
            }
            else
            {
                // Any State other than 1 is treated as not yet approved, and the item is not
                // shown.
                if (newsinfo.State != 1)
                    this.AddErrLine("此新闻信息未经审核！");
                else
                {
                    sortid = newsinfo.Sortid;
                    sortinfo = Sorts.GetSortInfo(sortid);
                    if (sortinfo == null)
                    {
                        this.AddErrLine("没有此栏目内容。");
                    }
                    else
                    {
                        pagetitle = newsinfo.Title;
                        pagenav = sortinfo.Pathlist;
                        // Group 2 bypasses the restriction. For other groups, when Groupflag is
                        // non-empty, Utils.InArray must find usergroupid in it; otherwise
                        // config.Viewflagmessage is shown and nothing further runs.
                        if ((sortinfo.Groupflag != "") && (usergroupid != 2))
                        {
                            if (!Utils.InArray(usergroupid.ToString(), sortinfo.Groupflag))
                            {
                                this.AddErrLine(config.Viewflagmessage);
                                return;
                            }
                        }
                        if (ispost)
                        {
                            if (Utils.IsCrossSitePost())
                            {
                                // SetUrl points each error message back to this news item.
                                this.SetUrl("newsview.aspx?id=" + id.ToString());
                                this.AddErrLine("您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。");
                            }
                            else
                            {
                                // When Commentanonymous is 1, a guest (userid -1) cannot comment;
                                // with any other value, guests pass this check.
                                if (config.Commentanonymous == 1)
                                {
                                    if (userid == -1)
                                    {
                                        this.SetUrl("newsview.aspx?id=" + id.ToString());
                                        this.AddErrLine("对不起，您还没有登录。");
                                        return;
                                    }
                                }
                                // An AllowComment value of 1 rejects the comment; any other value
                                // lets it through.
                                if (newsinfo.AllowComment == 1)
                                {
                                    this.SetUrl("newsview.aspx?id=" + id.ToString());
                                    this.AddErrLine("对不起，此新闻评论已关闭。");
                                }
                                else
                                {
                                    string poster = FNTRequest.GetString("username");
                                    string content = FNTRequest.GetString("content");
                                    if (content.Equals(""))
                                    {
                                        this.SetUrl("newsview.aspx?id=" + id.ToString());
                                        this.AddErrLine("评论内容不能为空！");
                                        return;
                                    }
                                    else
                                    {
                                        // Both bounds are inclusive: 2 to 200 characters pass, so
                                        // a 1-character text and a 201-character text both get the
                                        // same message.
                                        if (content.Length < 2)
                                        {
                                            this.SetUrl("newsview.aspx?id=" + id.ToString());
                                            this.AddErrLine("您发表的评论内容不得少于 2 字多于 200 字！");
                                            return;
                                        }
                                        else
                                        {
                                            if (content.Length > 200)
                                            {
                                                this.SetUrl("newsview.aspx?id=" + id.ToString());
                                                this.AddErrLine("您发表的评论内容不得少于 2 字多于 200 字！");
                                                return;
                                            }
                                        }
                                        // The captcha is checked only after the content checks,
                                        // and it is compared case-insensitively with the CheckCode
                                        // server cookie.
                                        if (isseccode)
                                        {
                                            if (FNTRequest.GetString("verify").Equals(""))
                                            {
                                                this.AddErrLine("验证码不能为空");
                                                return;
                                            }

                                            if (string.Compare(Utils.TakeServerCookie("CheckCode"), FNTRequest.GetString("verify"), true) != 0)
                                            {
                                                this.AddErrLine("验证码错误");
                                                return;
                                            }
                                        }
                                        NewsCommentInfo newscommentinfo = new NewsCommentInfo();
                                        string DateTime = Utils.GetDateTime();
                                        string posttitle = FNTRequest.GetString("title");
                                        // Id takes the poster's userid, which is -1 for a guest
                                        // when Commentanonymous lets guests through.
                                        newscommentinfo.Id = userid;
                                        newscommentinfo.Newsid = id;
                                        newscommentinfo.Sortid = newsinfo.Sortid;
                                        // Without a posted title, one is built by adding a prefix
                                        // to the news title and passing it to Utils.GetSubString
                                        // with 30 and "...".
                                        newscommentinfo.Posttitle = (posttitle == "") ? Utils.GetSubString("评论：" + newsinfo.Title, 30, "...") : posttitle;
                                        // An empty posted username falls back to the page's own
                                        // username.
                                        newscommentinfo.Poster = (poster == "") ? username : poster;
                                        newscommentinfo.Ip = FNTRequest.GetIP();
                                        newscommentinfo.Postdatetime = DateTime;
                                        newscommentinfo.Content = FNTRequest.GetString("content");
                                        // State is copied from config.Commentmustcheck, and the
                                        // same value chooses the outcome below: 1 redirects back
                                        // to the item, and any other value shows the review
                                        // notice.
                                        newscommentinfo.State = config.Commentmustcheck;
                                        NewsComments.PostNewsComment(newscommentinfo);
                                        if (config.Commentmustcheck == 1)
                                        {
                                            this.Context.Response.Redirect(global::Focus.Config.BaseConfigs.GetWebpath + "newsview.aspx?id=" + id.ToString());
                                        }
                                        else
                                        {
                                            this.SetUrl("newsview.aspx?id=" + id.ToString());
                                            this.AddErrLine("评论已提交，请等待管理员的审核。");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The in-memory Views is raised as well, so the page shows the view
                            // just recorded; UpdateNewsViewCount stores the increment.
                            newsinfo.Views = newsinfo.Views + 1;
                            NewsFactory.UpdateNewsViewCount(id, 1);
                            // Sort counters are updated only when config.Counterbreak is 1.
                            if (config.Counterbreak == 1)
                            {
                                Sorts.UpdateSortCounts(sortid, 1);
                            }
                            // Comments for this news id are loaded with the arguments 10 and 1,
                            // and the total is read by a separate count call.
                            commentlist = NewsComments.GetNewsCommentList(10, 1, id);
                            commentcount = NewsComments.GetNewsCommentRecordCount(id);
                        }
                    }
                }
            }
        }
    }
}
