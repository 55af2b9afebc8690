/*
 * Collects the description of a new template from founders and hands it to
 * FocusTemplates.CreateTemplateAboutInfo. Page_Load fills default values on the first request
 * only. Button1_Click checks the cookie and requires a non-empty path that matches the name
 * pattern and a non-empty inherits value. It then copies the boxes and selections into a
 * TemplateAboutInfo, adds the assembly version, and goes to templatesgrid.aspx.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using Focus.Web.UI.Pages;
using Focus.Common;
using Focus.TemplateEngine;
using Focus.Control;

namespace Focus.Admin
{
    public class templatesnew : AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Focus.Control.TextBox name;
        protected Focus.Control.TextBox path;
        protected Focus.Control.TextBox m_copyright;
        protected Focus.Control.TextBox author;
        protected Focus.Control.TextBox createdate;
        protected Focus.Control.TextBox inherits;
        protected Focus.Control.TextBox importnamespace;
        protected Focus.Control.TextBox aspxpath;
        protected Focus.Control.RadioButtonList istemplatepath;
        protected Focus.Control.RadioButtonList buildtype;
        protected Focus.Control.Button Button1;

        //页面初始化
        protected override void ShowPage()
        {
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, Next.LastPage);
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                name.Text = "新建模板";
                m_copyright.Text = "星辰软件科技(http://www.xingchen.example)";
                author.Text = "星辰软件";
                // Taken from the server clock when the form is first shown; a postback keeps
                // whatever text the user left.
                createdate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                inherits.Text = "Focus.Web";
                aspxpath.Text = "aspx";
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie()) //验证cookie
            {
                // In .NET, \w also matches non-ASCII letters and digits, so a path such as 模板1
                // passes. The pattern is tested on the untrimmed text, so " abc" fails for its
                // space.
                string vstr = "^[a-zA-Z0-9_\\w]+$";
                // Trim here means a path of only spaces gets this first alert rather than the
                // pattern one.
                if (path.Text.Trim() == "")
                {
                    Alert("登录名不能为空。");
                    return;
                }
                else if (!(System.Text.RegularExpressions.Regex.IsMatch(path.Text, vstr, System.Text.RegularExpressions.RegexOptions.IgnoreCase)))
                {
                    Alert("模板存放路径只能由数字、字母、下划线组成。");
                    return;
                }
                else if (inherits.Text.Trim() == "")
                {
                    Alert("基础类库不能为空。");
                    return;
                }
                else
                {
                    string templatepath = path.Text;
                    //生成模板信息
                    TemplateAboutInfo aboutinfo = new TemplateAboutInfo();

                    aboutinfo.name = name.Text;
                    aboutinfo.copyright = m_copyright.Text;
                    aboutinfo.author = author.Text;
                    aboutinfo.createdate = createdate.Text;
                    aboutinfo.inherits = inherits.Text;
                    aboutinfo.importnamespace = importnamespace.Text;
                    aboutinfo.aspxpath = aspxpath.Text;
                    // A missing or unparseable selection falls back to 1 here, and to 0 for
                    // buildtype below.
                    aboutinfo.istemplatepath = Utils.StrToInt(istemplatepath.SelectedValue, 1); ;
                    // forver records the running assembly's version, not anything typed in the
                    // form.
                    aboutinfo.forver = Utils.GetAssemblyVersion();
                    aboutinfo.buildtype = Utils.StrToInt(buildtype.SelectedValue, 0); ;
                    // The folder name passed is path.Text exactly as typed and validated above.
                    FocusTemplates.CreateTemplateAboutInfo(templatepath, aboutinfo);
                    RegisterStartupScript("PAGE", Utils.Location("templatesgrid.aspx"));
                }
            }
        }
    }
}
