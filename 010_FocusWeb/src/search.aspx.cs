/*
 * Acts as a dispatcher: it reads the location, sortid, searchtype and keyword query values and
 * redirects to the matching search page instead of rendering results. Location 1 goes to news, 2
 * to products and 3 to downloads. Any other value, including the default 0, falls back to news.
 */
using System.Web;
using System.Web.UI;
using Focus.Common;
using Focus.Factory;
using Focus.Entity;
using Focus.Config;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
    public class search : BasePage
    {
        public int searchlocation;
        public string searchtype;
        public string keyword;
        private string searchurl;

        protected override void ShowPage()
        {
            searchlocation = FNTRequest.GetInt("location", 0);
            // Here sortid is read directly from the query so it can be forwarded.
            sortid = FNTRequest.GetInt("sortid", 0);
            searchtype = FNTRequest.GetString("searchtype");
            keyword = FNTRequest.GetString("keyword");
            
            pagenav = "站内搜索";
            pagetitle = "站内搜索";
            string desfileurl = "";
            switch (searchlocation)
            {
                case 1:
                    desfileurl = "newssearch.aspx";
                    break;
                case 2:
                    desfileurl = "productsearch.aspx";
                    break;
                case 3:
                    desfileurl = "downloadsearch.aspx";
                    break;
                default:
                    desfileurl = "newssearch.aspx";
                    break;
            }
            searchurl=Globals.CreateSearchUrl(desfileurl, sortid, searchtype, keyword);
            // The target URL is prefixed with the web path from BaseConfigs.GetWebpath.
            this.Context.Response.Redirect(BaseConfigs.GetWebpath + searchurl);
        }
    }
}
