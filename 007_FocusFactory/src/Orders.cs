/*
 * Reads one order row from the database provider into an OrderInfo, returning null when the id has
 * no row.
 */
using System;
using System.Data;
using Focus.Common;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 订单管理
    /// </summary>
    public class Orders
    {
        /// <summary>
        /// 读取订单信息
        /// </summary>
        /// <returns>订单信息，不存在返回 null</returns>
        public static OrderInfo GetOrderInfo(int id)
        {
            using (IDataReader reader = DatabaseProvider.GetInstance().GetOrderInfo(id))
            {
                // Only the first row is read, and the using block disposes the reader on both
                // return paths.
                if (reader.Read())
                {
                    OrderInfo orderinfo = new OrderInfo();
                    orderinfo.Id = Utils.StrToInt(reader["id"].ToString(), 0);
                    orderinfo.Uid = Utils.StrToInt(reader["uid"].ToString(), 0);
                    orderinfo.Sortid = Utils.StrToInt(reader["sortid"].ToString(), 0);
                    orderinfo.Typeid = Utils.StrToInt(reader["typeid"].ToString(), 0);
                    // productid is trimmed before parsing, unlike the other numeric columns. A
                    // blank or non-numeric value still ends up as 0.
                    orderinfo.Productid = Utils.StrToInt(reader["productid"].ToString().Trim(), 0);
                    orderinfo.Productname = reader["productname"].ToString();
                    // Price and quantity keep the column's string form; they are not parsed as
                    // numbers.
                    orderinfo.Price = reader["price"].ToString();
                    orderinfo.Ordercount = reader["ordercount"].ToString();
                    orderinfo.Name = reader["name"].ToString();
                    orderinfo.Address = reader["address"].ToString();
                    orderinfo.Email = reader["email"].ToString();
                    orderinfo.Phone = reader["phone"].ToString();
                    orderinfo.Fax = reader["fax"].ToString();
                    orderinfo.Content = reader["content"].ToString();
                    orderinfo.Postdatetime = reader["postdatetime"].ToString();
                    orderinfo.State = Utils.StrToInt(reader["state"].ToString(), 0);
                    return orderinfo;
                }
            }
            return null;
        }
    }
}
