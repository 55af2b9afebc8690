/*
 * Date text box whose SelectedDate parses the typed text and falls back to the 1900-01-01
 * sentinel. Setting a date writes it back as text, with no time part when the time is midnight.
 * Before rendering, the box adds a click handler that opens a date picker if the page defines
 * WdatePicker.
 */
namespace Focus.Control
{
    using System;
    using System.Globalization;

    /// <summary>
    /// 日期输入框: 文本框里填写日期, 没有填写或无法识别时 SelectedDate 为 1900-1-1(页面据此判断“未选择”)
    /// </summary>
    public class Calendar : System.Web.UI.WebControls.TextBox
    {
        /// <summary>
        /// The setter clears the box for this value and the getter returns it for an empty box, so
        /// the sentinel round-trips as "".
        /// </summary>
        private static readonly DateTime NoDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// 选中的日期
        /// </summary>
        public DateTime SelectedDate
        {
            get
            {
                DateTime date;
                // The text is parsed with the invariant culture. Empty or unrecognised text gives
                // NoDate, so a page cannot tell typed 1900-01-01 from no entry.
                if (DateTime.TryParse(this.Text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return date;
                }
                return NoDate;
            }
            set
            {
                // Only the date part is compared, so 1900-01-01 08:00 also clears the box.
                if (value.Date == NoDate)
                {
                    this.Text = "";
                }
                else
                {
                    // The time is written in 24-hour form, and both formats parse back in the
                    // getter.
                    this.Text = value.TimeOfDay == TimeSpan.Zero ? value.ToString("yyyy-MM-dd") : value.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            //页面引入了 My97 日期控件时点击弹出日期选择
            if (this.Attributes["onclick"] == null)
            {
                // Any onclick already set is kept, and the typeof test avoids a script error when
                // the picker script is absent.
                this.Attributes["onclick"] = "if(typeof(WdatePicker)=='function')WdatePicker();";
            }
            base.OnPreRender(e);
        }
    }
}
