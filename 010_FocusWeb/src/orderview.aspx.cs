/*
 * Shows one order and its product to the logged-in user who owns it. A missing login, a missing
 * order or another user's order each stops with an error before the product is loaded.
 */
using Focus.Factory;
using Focus.Entity;
using Focus.Web.UI.Pages;
using Focus.Common;

namespace Focus.Web
{
	public class orderview : BasePage
	{
		public int id = 0;
		public ProductInfo productinfo = new ProductInfo();
		public OrderInfo orderinfo = new OrderInfo();

		protected override void ShowPage()
		{
			id = FNTRequest.GetInt("id", 0);
			if (userid == -1)
			{
				AddErrLine("您尚未登录。");
				return;
			}
			orderinfo = Orders.GetOrderInfo(id);
			if (orderinfo == null)
			{
				AddErrLine("此订单已被删除！");
				return;
			}
			if (orderinfo.Uid != userid)
			{
				AddErrLine("对不起，您没有权限。");
				return;
			}
			pagetitle = "订单信息";
			pagenav = "订单信息";

			productinfo = Products.GetProductInfo(orderinfo.Productid);
		}
	}
}
