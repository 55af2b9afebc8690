/*
 * Home page class with no members; all behaviour comes from BasePage.
 */
using System.Web;
using System.Web.UI;
using Focus.Config;
using Focus.Common;
using Focus.Factory;
using Focus.Entity;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
    public class index : BasePage
    {
    }
}
