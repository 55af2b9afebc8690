/*
 * Edits the image-attachment watermark settings kept in config/general.config. On first load the
 * file is read from disk and copied into the form. The font list comes from the fonts installed on
 * the server, the transparency list is fixed, and a 3×3 grid of radio buttons is generated for the
 * watermark position. On save the numeric inputs are checked for format and range, and any failure
 * shows an alert and reloads the page, which discards the input. Otherwise the file is read again,
 * only the watermark fields are overwritten, the result is written back, and an optional admin log
 * entry follows.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Factory;
using Focus.Common;
using System.Drawing.Text;
using Focus.Config;

namespace Focus.Admin
{
	public class watermarkset : Focus.Web.UI.Pages.AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm Form2;
		protected Focus.Control.RadioButtonList allowwatermark;
		protected Focus.Control.RadioButtonList watermarktype;
		protected Focus.Control.TextBox watermarktext;
		protected Focus.Control.TextBox watermarkpic;
		protected Focus.Control.DropDownList watermarkfontname;
		protected Focus.Control.TextBox watermarkfontsize;
		protected Focus.Control.DropDownList watermarktransparency;
		protected Focus.Control.TextBox attachimgquality;
		protected Focus.Control.TextBox attachimgmaxwidth;
		protected Focus.Control.TextBox attachimgmaxheight;
		/// <summary>
		/// The position grid is written into this literal as raw HTML, so its radio buttons are not
		/// server controls.
		/// </summary>
		protected Literal position;
        protected global::Focus.Control.Hint Hint1;
        protected Focus.Control.Button SaveInfo;


		/// <summary>
		/// Only the founder may change these settings.
		/// </summary>
		protected override void ShowPage()
		{
			if(!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
                ShowMessage(msgbox_text, (byte)0);
				return;
			}
		}


		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				LoadConfigInfo();
			}
		}

        public void LoadConfigInfo()
        {
            // Reads the file fresh from disk on each load rather than using the page's config
            // object.
            Focus.Config.GeneralConfigInfo config = GeneralConfigs.Deserialize(Utils.GetMapPath(webpath + "config/general.config"));
            allowwatermark.SelectedValue = config.Allowwatermark.ToString();
            watermarktype.SelectedValue = config.Watermarktype.ToString();
            attachimgmaxheight.Text = config.Attachimgmaxheight.ToString();
            attachimgmaxwidth.Text = config.Attachimgmaxwidth.ToString();
            attachimgquality.Text = config.Attachimgquality.ToString();
            watermarkfontsize.Text = config.Watermarkfontsize.ToString();
            watermarktext.Text = config.Watermarktext.ToString();
            watermarkpic.Text = config.Watermarkpic.ToString();
            watermarktransparency.Text = config.Watermarktransparency.ToString();
            // Draws the position grid with the stored position already checked.
            LoadPosition(config.Watermarkstatus);

            // The font list must be filled before a value can be selected; a stored font that
            // isn't installed makes the selection throw, and the catch then falls back to the
            // first font.
            LoadSystemFont();
            try
            {
                this.watermarkfontname.SelectedValue = config.Watermarkfontname.ToString();
            }
            catch
            {
                watermarkfontname.SelectedIndex = 0;
            }

            // The same order applies here: the items are created first, and a stored value outside
            // 1–10 falls back to the first item, "10%".
            LoadWatermarktransparency();
            try
            {
                this.watermarktransparency.SelectedValue = config.Watermarktransparency.ToString();
            }
            catch
            {
                watermarktransparency.SelectedIndex = 0;
            }

        }

        private void LoadSystemFont()
        {
            this.watermarkfontname.Items.Clear();
            // These are the fonts installed on the machine running the site, not on the browser's
            // machine; the item text and value are both the family name.
            InstalledFontCollection installedFontCollection = new InstalledFontCollection();
            foreach (System.Drawing.FontFamily font in installedFontCollection.Families)
            {
                this.watermarkfontname.Items.Add(new ListItem(font.Name, font.Name));
            }
        }

        private void LoadWatermarktransparency()
        {
            // Clearing the items first keeps a reload from adding the entries twice.
            this.watermarktransparency.Items.Clear();
            // Stored value n is shown as n×10%, so 1 is 10% and 10 is 100%; the save handler
            // checks the same 1–10 range.
            this.watermarktransparency.Items.Add(new ListItem("10%", "1"));
            this.watermarktransparency.Items.Add(new ListItem("20%", "2"));
            this.watermarktransparency.Items.Add(new ListItem("30%", "3"));
            this.watermarktransparency.Items.Add(new ListItem("40%", "4"));
            this.watermarktransparency.Items.Add(new ListItem("50%", "5"));
            this.watermarktransparency.Items.Add(new ListItem("60%", "6"));
            this.watermarktransparency.Items.Add(new ListItem("70%", "7"));
            this.watermarktransparency.Items.Add(new ListItem("80%", "8"));
            this.watermarktransparency.Items.Add(new ListItem("90%", "9"));
            this.watermarktransparency.Items.Add(new ListItem("100%", "10"));
        }

        /// <summary>
        /// Builds cells #1 to #9 row by row, three per row, and checks the radio whose value equals
        /// selectid; with selectid 5, the middle cell of the middle row is checked.
        /// </summary>
        public void LoadPosition(int selectid)
        {
            position.Text = "<table width=\"256\" height=\"207\" border=\"0\" background=\"images/flower.jpg\">";
            // n%3==1 opens a row at 1, 4 and 7, and n%3==0 closes it at 3, 6 and 9, which gives
            // three complete rows.
            for (int n = 1; n < 10; n++)
            {
                if (n % 3 == 1) position.Text += "<tr>";


                // When selectid is outside 1–9 no radio is checked, so none is posted and the save
                // stores position 0.
                if (selectid == n)
                {
                    // All nine radios share one name, so the browser posts a single
                    // "watermarkstatus" value, which the save handler reads from the request.
                    position.Text += "<td width=\"33%\" align=\"center\"><input type=\"radio\" id=\"watermarkstatus\" name=\"watermarkstatus\"    value=\""
                        + n + "\" checked><b>#" + n + "</b></td>";
                }
                else
                {
                    position.Text += "<td width=\"33%\" align=\"center\"><input type=\"radio\" id=\"watermarkstatus\" name=\"watermarkstatus\"    value=\""
                        + n + "\" ><b>#" + n + "</b></td>";
                }
                if (n % 3 == 0) position.Text += "</tr>";
            }
            position.Text += "</table>";

        }

        protected void SaveInfo_Click(object sender, System.EventArgs e)
        {
            // Every step of saving runs only when the base page's cookie check passes.
            if (this.CheckCookie())
            {
                // The keys are the field labels shown in the alert; Hashtable order is not fixed,
                // so which invalid field is reported first can vary.
                Hashtable ht = new Hashtable();
                ht.Add("图片附件文字水印大小", this.watermarkfontsize.Text);
                ht.Add("JPG图片质量", this.attachimgquality.Text);
                ht.Add("图片最大高度", this.attachimgmaxheight.Text);
                ht.Add("图片最大宽度", this.attachimgmaxwidth.Text);
                foreach (DictionaryEntry de in ht)
                {
                    if (!Utils.IsInt(de.Value.ToString()))
                    {
                        RegisterStartupScript("", "<script>alert('输入错误," + de.Key.ToString() + "只能是0或者正整数');window.location.href='watermarkset.aspx';</script>");
                        return;
                    }
                }

                // These range checks run only after every field has passed the integer check
                // above, so each parse here sees digits.
                if (Convert.ToInt16(this.attachimgquality.Text) > 100 || Convert.ToInt16(this.attachimgquality.Text) < 0)
                {
                    RegisterStartupScript("", "<script>alert('JPG图片质量只能在0-100之间');window.location.href='watermarkset.aspx';</script>");
                    return;
                }
                // The transparency comes from the dropdown's selected value, so it is normally one
                // of the loaded values 1–10.
                if (Convert.ToInt16(this.watermarktransparency.SelectedValue) > 10 || Convert.ToInt16(this.watermarktransparency.SelectedValue) < 1)
                {
                    RegisterStartupScript("", "<script>alert('图片水印透明度取值范围1-10');window.location.href='watermarkset.aspx';</script>");
                    return;
                }
                if (Convert.ToInt16(this.watermarkfontsize.Text) <= 0)
                {
                    RegisterStartupScript("", "<script>alert('图片附件添加文字水印的大小必须大于0');window.location.href='watermarkset.aspx';</script>");
                    return;
                }
                if (Convert.ToInt16(this.attachimgmaxheight.Text) < 0)
                {
                    RegisterStartupScript("", "<script>alert('图片最大高度必须大于或等于0');window.location.href='watermarkset.aspx';</script>");
                    return;
                }
                if (Convert.ToInt16(this.attachimgmaxwidth.Text) < 0)
                {
                    RegisterStartupScript("", "<script>alert('图片最大宽度必须大于或等于0');window.location.href='watermarkset.aspx';</script>");
                    return;
                }

                // The file is read again so settings this page doesn't edit are written back
                // unchanged.
                Focus.Config.GeneralConfigInfo config = GeneralConfigs.Deserialize(Utils.GetMapPath(webpath + "config/general.config"));
                config.Allowwatermark = Utils.StrToInt(allowwatermark.SelectedValue,0);
                // Reads the posted position radio and uses 0 when nothing was checked.
                config.Watermarkstatus = FNTRequest.GetInt("watermarkstatus", 0);
                config.Watermarktype = Convert.ToInt16(this.watermarktype.SelectedValue);
                config.Attachimgmaxheight = Convert.ToInt32(attachimgmaxheight.Text);
                config.Attachimgmaxwidth = Convert.ToInt32(attachimgmaxwidth.Text);
                config.Attachimgquality = Convert.ToInt32(attachimgquality.Text);
                config.Watermarktext = watermarktext.Text;
                config.Watermarkpic = watermarkpic.Text;
                config.Watermarkfontname = this.watermarkfontname.SelectedValue;
                config.Watermarkfontsize = Convert.ToInt32(this.watermarkfontsize.Text);
                config.Watermarktransparency = Convert.ToInt16(this.watermarktransparency.SelectedValue);
                // Writes the whole config back to the same file it was read from.
                GeneralConfigs.Serialiaze(config, Utils.GetMapPath(webpath + "config/general.config"));

                // The logging switch is read from the page's own config object, not from the one
                // just saved.
                if (this.config.Adminvistlog == 1)
                {
                    AdminVistLogs.InsertLog(this.userid, this.username, this.usergroupid, this.grouptitle, this.ip, "图片水印配置", "修改图片水印配置");
                }
                // The reload runs LoadConfigInfo again, so the form shows what was actually saved.
                RegisterStartupScript("PAGE", "window.location.href='watermarkset.aspx';");
            }
        }

	}
}
