/*
 * Shows and processes the application form for one job posting. The job is looked up from the id
 * query value, must exist and must have State 1. Its own category then replaces any sortid from
 * the request. That category must exist, and if it restricts groups the user's group must be
 * listed. On a post that passes the cross-site check, the form fields are copied into a
 * JobAcceptInfo and submitted, with a link to the category list on success or back to this form on
 * failure.
 */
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

namespace Focus.Web
{
    public class jobaccept : Focus.Web.UI.Pages.BasePage
    {
        public int id;

        public SortInfo sortinfo = new SortInfo();

        public JobInfo jobinfo = new JobInfo();

        protected override void ShowPage()
        {
            // A missing id becomes 0, which is passed to the lookup like any other id.
            id = FNTRequest.GetInt("id", 0);
            jobinfo = Jobs.GetJobInfo(id);
            if (jobinfo == null)
            {
                this.AddErrLine("此职位已被删除！");
            }
            else
            {
                // Only a job whose State is 1 can be applied for; any other state gives an error
                // instead.
                if (jobinfo.State != 1)
                    this.AddErrLine("职位发布未经审核！");
                else
                {
                    // sortid is taken from the job record, so the category used for lookup,
                    // counting and the permission check is the job's own, not any sortid sent with
                    // the request.
                    sortid = jobinfo.Sortid;
                    sortinfo = Sorts.GetSortInfo(sortid);
                    if (sortinfo == null)
                    {
                        this.AddErrLine("没有此栏目内容。");
                    }
                    else
                    {
                        // The category counter is bumped only when Counterbreak is 1, and this
                        // happens before the permission check, so denied visits are counted too.
                        if (config.Counterbreak == 1)
                        {
                            Sorts.UpdateSortCounts(sortid, 1);
                        }
                        pagetitle = "应聘职位";
                        pagenav = sortinfo.Pathlist + " >> 应聘职位";
                        // An empty Groupflag means no restriction, and group 2 skips the check
                        // entirely; otherwise the user's group id must appear in Groupflag as
                        // tested by Utils.InArray.
                        if ((sortinfo.Groupflag != "") && (usergroupid != 2))
                        {
                            if (!Utils.InArray(usergroupid.ToString(), sortinfo.Groupflag))
                            {
                                this.AddErrLine("对不起，您没有权限。");
                                return;
                            }
                        }
                        if (ispost)
                        {
                            if (Utils.IsCrossSitePost())
                            {
                                this.SetUrl("sortlist.aspx?sortid=" + sortid.ToString());
                                this.AddErrLine("您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。");
                            }
                            else
                            {
                                JobAcceptInfo jobacceptinfo = new JobAcceptInfo();
                                jobacceptinfo.Jobid = id;
                                jobacceptinfo.Sortid = sortid;
                                jobacceptinfo.Name = FNTRequest.GetString("name");
                                jobacceptinfo.Sex = FNTRequest.GetInt("sex", 0);
                                jobacceptinfo.Marry = FNTRequest.GetString("marry");
                                jobacceptinfo.Birthday = FNTRequest.GetString("birthday");
                                jobacceptinfo.Stature = FNTRequest.GetString("stature");
                                jobacceptinfo.School = FNTRequest.GetString("school");
                                jobacceptinfo.Studydegree = FNTRequest.GetString("studydegree");
                                jobacceptinfo.Specialty = FNTRequest.GetString("specialty");
                                jobacceptinfo.Gradyear = FNTRequest.GetString("gradyear");
                                jobacceptinfo.Residence = FNTRequest.GetString("residence");
                                jobacceptinfo.Edulevel = FNTRequest.GetString("edulevel");
                                jobacceptinfo.Experience = FNTRequest.GetString("experience");
                                jobacceptinfo.Phone = FNTRequest.GetString("phone");
                                jobacceptinfo.Mobile = FNTRequest.GetString("mobile");
                                jobacceptinfo.Email = FNTRequest.GetString("email");
                                jobacceptinfo.Address = FNTRequest.GetString("address");
                                jobacceptinfo.Postcode = FNTRequest.GetString("postcode");
                                // The post time is set on the server rather than read from the
                                // form.
                                jobacceptinfo.Postdatetime = Utils.GetDateTime();
                                if (JobAccepts.PostJobAcceptInfo(jobacceptinfo))
                                {
                                    this.SetUrl("sortlist.aspx?sortid=" + sortid.ToString());
                                    this.AddMsgLine("您的资料已提交成功，请等待管理员的回复。");
                                }
                                else
                                {
                                    // On failure the link returns to this form with the same job
                                    // id so the applicant can retry.
                                    this.SetUrl("jobaccept.aspx?id=" + id.ToString());
                                    this.AddErrLine("提交失败，请检查输入是否正确。");
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
