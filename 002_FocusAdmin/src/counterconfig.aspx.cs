/*
 * Shows and saves the site's visit-counter settings. ShowPage always loads the counter image
 * styles from images/counter, the general config file and the current counter totals. On a post,
 * only the founder may write four counter fields back to config/general.config. After that the
 * cached config is reset, the change is logged and the page redirects to itself.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Focus.Common;
using Focus.Config;

using Focus.Factory;
using Focus.Entity;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class counterconfig : AdminPage
    {
        public GeneralConfigInfo _configinfo = new GeneralConfigInfo();
        public DataTable counterstylelist = new DataTable();
        public CounterInfo _counterinfo = new CounterInfo();
        public int perday = 0;
        protected override void ShowPage()
        {

            counterstylelist = Factory.Counters.GetCounterStyleList(Utils.GetMapPath(webpath + "images/counter/"));
            _configinfo = GeneralConfigs.Deserialize(Utils.GetMapPath(webpath + "config/general.config"));
            _counterinfo = global::Focus.Factory.Counters.GetCounterInfo();
            // Average visits per day, so 3000 over 40 days gives 75. A Daynum of 0 leaves perday
            // at 0 and avoids dividing by zero.
            if (_counterinfo.Daynum != 0)
            {
                perday = Convert.ToInt32(_counterinfo.Counter / _counterinfo.Daynum);
            }
            if (ispost)
            {
                if (!isfounder)
                {
                    AddMsgLine("对不起，您没有权限。");
                    SetShowClose(false); ShowMessage(msgbox_text);
                }
                else
                {
                    // Missing form values fall back to 0, and the style number is stored as a
                    // string.
                    _configinfo.Pageview = FNTRequest.GetFloat("pageview", 0);
                    _configinfo.Countertype = FNTRequest.GetInt("countertype", 0);
                    _configinfo.Counterstyle = FNTRequest.GetInt("counterstyle", 0).ToString();
                    _configinfo.Counterbreak = FNTRequest.GetInt("counterbreak", 0);
                    GeneralConfigs.Serialiaze(_configinfo,Utils.GetMapPath(webpath+"config/general.config"));
                    AdminCaches.ReSetConfig();
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "修改流量统计设置", "修改站点的流量统计设置", StateType.Success);
                    }
                    // Redirecting turns the post into a fresh GET, so the page reloads from the
                    // newly written config.
                    Response.Redirect("counterconfig.aspx");
                }
            }
            
        }
    }
}
