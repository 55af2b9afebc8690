/*
 * Lets a founder edit the QQ customer-service settings. These are the on/off value stored in
 * general.config and the area, position, style and code values kept by QQKefuConfigs. ShowPage
 * loads both configs and the style list from images\kefu\ on every request. On a post it
 * overwrites those fields from the form, saves both configs, resets the admin config cache,
 * removes the cached QQ list and redirects back to this page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Cache;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;
using Focus.Web;
using Focus.TemplateEngine;


namespace Focus.Admin
{
    ///<summary>
    ///客服QQ参数设置
    ///</summary>
    public class qqkefuconfig : AdminPage
    {
       

        public GeneralConfigInfo _configinfo = new GeneralConfigInfo();//配置参数
        public DataTable qqkefustylelist = new DataTable();  //客服QQ样式
        public QQKefuConfigInfo qqkefuconfiginfo = new QQKefuConfigInfo();

        protected override void ShowPage()
        {
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
            else
            {
                // general.config is read straight from the file, and the save below writes back
                // every other general setting exactly as it was loaded here.
                _configinfo = GeneralConfigs.Deserialize(Utils.GetMapPath(webpath + "config/general.config"));
                qqkefustylelist = QQKefus.GetQQKefuStyleList(Utils.GetMapPath(webpath + "images\\kefu\\"));
                qqkefuconfiginfo = QQKefuConfigs.GetConfig();

                if (ispost)
                {
                    // The second argument of each GetInt call is the default passed for that
                    // field: qqbreak 0, area 0, showx 10, showy 300, style 1 and code 0. Style is
                    // stored as the string form of the number.
                    _configinfo.Qqonline = FNTRequest.GetInt("qqbreak", 0);
                    qqkefuconfiginfo.Area = FNTRequest.GetInt("area", 0);
                    qqkefuconfiginfo.Showx = FNTRequest.GetInt("showx", 10);
                    qqkefuconfiginfo.Showy = FNTRequest.GetInt("showy", 300);
                    qqkefuconfiginfo.Style = Convert.ToString(FNTRequest.GetInt("style", 1));
                    qqkefuconfiginfo.Code = FNTRequest.GetInt("code", 0);
                   
                    GeneralConfigs.Serialiaze(_configinfo, Utils.GetMapPath(webpath + "config/general.config"));
                    AdminCaches.ReSetConfig();
                    QQKefuConfigs.SaveConfig(qqkefuconfiginfo);//保存客服QQ设置信息
                    FocusCache.GetCacheService().RemoveObject("/Focus/QQKefuList"); //清空客服QQ缓存
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "客服QQ参数设置", "修改客服QQ参数设置", StateType.Succeed);
                    }
                    // Redirecting after the save means a browser refresh requests the page with
                    // GET instead of posting the form again.
                    this.Context.Response.Redirect("qqkefuconfig.aspx");

                }
            }
        }
    }
}
