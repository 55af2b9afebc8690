/*
 * Adds, deletes, moves and copies products, and reads single products or pages of them through the
 * database provider. The list and count queries take a SQL condition string assembled here.
 * GetProductCondition covers category and type, GetSearchCondition covers keyword search, and
 * GetOptionsCondition covers the recommended and home-page flags. The private GetProductList runs
 * a condition and maps each row with LoadSingleProductInfo, which GetProductInfo also uses before
 * it adds the content column. CopyProduct chains GetProductInfo and PostProduct to insert copies.
 */
using System;
using System.Data;
using System.Text;
using Focus.Common;
using Focus.Common.Generic;
using Focus.Config;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 产品管理
    /// </summary>
    public class Products
    {
        /// <summary>
        /// 添加产品
        /// </summary>
        /// <returns>新产品的ID，失败返回 -1</returns>
        public static int PostProduct(ProductInfo _productinfo)
        {
            try
            {
                // Any exception becomes -1, so callers should treat only a positive value as a new
                // id.
                return DatabaseProvider.GetInstance().PostProduct(_productinfo);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 更新产品图片
        /// </summary>
        public static void UpdateProductImg(string img, int id)
        {
            DatabaseProvider.GetInstance().UpdateProductImg(img, id);
        }

        /// <summary>
        /// 删除产品
        /// </summary>
        /// <param name="idlist">产品ID列表(逗号分隔)</param>
        public static void DeleteProducts(string idlist)
        {
            // A null or non-numeric list is ignored silently, with no return value to signal it.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return;
            }
            DatabaseProvider.GetInstance().DeleteProducts(idlist);
        }

        /// <summary>
        /// 读取产品信息
        /// </summary>
        /// <returns>产品信息，不存在返回 null</returns>
        public static ProductInfo GetProductInfo(int id)
        {
            using (IDataReader reader = DatabaseProvider.GetInstance().GetProductInfo(id))
            {
                if (reader.Read())
                {
                    ProductInfo productinfo = LoadSingleProductInfo(reader);
                    // content is read only for a single product; list rows go through
                    // LoadSingleProductInfo alone and leave it unset.
                    productinfo.Content = reader["content"].ToString();
                    return productinfo;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取产品附件
        /// </summary>
        /// <returns>附件Id列表，格式0,3,5,x</returns>
        public static string GetProductAttachments(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetProductAttachments(id);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取产品名称
        /// </summary>
        public static string GetProductName(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetProductName(id);
            }
            catch
            {
                return "";
            }
        }

        #region 产品列表
        /// <summary>
        /// 产品查询条件（与 NewsFactory 相同：容器栏目取其子栏目；options 1 推荐，6 首页）
        /// </summary>
        private static string GetProductCondition(int sortid, int typeid, int options)
        {
            string table = "[" + BaseConfigs.GetTablePrefix + "products]";
            // Each condition starts with id>0 so every later filter can be appended with " AND ".
            string condition = table + ".[id]>0";
            if (sortid != 0)
            {
                // A sortid with no SortInfo adds no category filter, so all products match, just
                // as for sortid 0.
                SortInfo si = Sorts.GetSortInfo(sortid);
                if (si != null)
                {
                    // When Properties is 1, the filter uses the child id list from GetChildSort
                    // and ignores typeid. If that list is empty, no category filter is added at
                    // all.
                    if (si.Properties == 1)
                    {
                        string childsort = Sorts.GetChildSort(sortid);
                        if (childsort != "")
                        {
                            condition += " AND " + table + ".[sortid] IN(" + childsort + ")";
                        }
                    }
                    else
                    {
                        // Example: sortid 5 and typeid 2 append "[sortid]=5" and "[typeid]=2" on
                        // the prefixed products table.
                        condition += " AND " + table + ".[sortid]=" + sortid;
                        if (typeid != 0)
                        {
                            condition += " AND " + table + ".[typeid]=" + typeid;
                        }
                    }
                }
            }
            return condition + GetOptionsCondition(options);
        }

        private static string GetOptionsCondition(int options)
        {
            string table = "[" + BaseConfigs.GetTablePrefix + "products]";
            // Only 1 and 6 add a flag filter; every other value, including 0, adds nothing.
            switch (options)
            {
                case 1:
                    return " AND " + table + ".[isrec]=1";
                case 6:
                    return " AND " + table + ".[isindex]=1";
            }
            return "";
        }

        /// <summary>
        /// 获得某栏目、某类型的产品列表
        /// </summary>
        public static List<ProductInfo> GetProductList(int pagesize, int pageid, int sortid, int typeid, int options)
        {
            return GetProductList(pagesize, pageid, GetProductCondition(sortid, typeid, options));
        }

        /// <summary>
        /// 获得某些栏目的产品列表
        /// </summary>
        /// <param name="sortids">栏目ID列表(逗号分隔)</param>
        public static List<ProductInfo> GetProductList(int pagesize, int pageid, string sortids, int options)
        {
            string table = "[" + BaseConfigs.GetTablePrefix + "products]";
            string condition = table + ".[id]>0";
            // An empty or non-numeric list adds no category filter, so the query spans all
            // categories.
            if (sortids != null && sortids != "" && Utils.IsNumericArray(sortids.Split(',')))
            {
                condition += " AND " + table + ".[sortid] IN(" + sortids + ")";
            }
            return GetProductList(pagesize, pageid, condition + GetOptionsCondition(options));
        }

        /// <summary>
        /// 某栏目、某类型的产品数
        /// </summary>
        public static int GetProductRecordCount(int sortid, int typeid)
        {
            // Counts pass options 0, so the isrec and isindex flags never narrow the count.
            return DatabaseProvider.GetInstance().GetProductRecordCount(GetProductCondition(sortid, typeid, 0));
        }

        /// <summary>
        /// 搜索产品
        /// </summary>
        /// <param name="searchtype">搜索字段，空为产品名称</param>
        public static List<ProductInfo> GetSearchProductList(int pagesize, int pageid, string searchtype, string keyword, int sortid)
        {
            return GetProductList(pagesize, pageid, GetSearchCondition(searchtype, keyword, sortid));
        }

        /// <summary>
        /// 搜索到的产品数
        /// </summary>
        public static int GetSearchProductRecordCount(string searchtype, string keyword, int sortid)
        {
            return DatabaseProvider.GetInstance().GetProductRecordCount(GetSearchCondition(searchtype, keyword, sortid));
        }

        private static string GetSearchCondition(string searchtype, string keyword, int sortid)
        {
            StringBuilder condition = new StringBuilder();
            condition.Append("[" + BaseConfigs.GetTablePrefix + "products].[id]>0");
            if (sortid != 0)
            {
                condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "products].[sortid]=" + sortid);
            }
            // Without a keyword only the id and category filters apply, and searchtype is ignored.
            if (keyword != null && keyword != "")
            {
                // searchtype becomes the column name, with each "]" doubled so the name stays
                // inside the brackets. The keyword has its single quotes doubled and is wrapped in
                // % for a contains match.
                string column = (searchtype == null || searchtype == "") ? "productname" : Utils.RegEsc(searchtype).Replace("]", "]]");
                condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "products].[" + column + "] LIKE '%" + Utils.RegEsc(keyword).Replace("'", "''") + "%'");
            }
            return condition.ToString();
        }

        private static List<ProductInfo> GetProductList(int pagesize, int pageid, string condition)
        {
            List<ProductInfo> productlist = new List<ProductInfo>();
            // A page size below 1 returns an empty list without querying; a page id below 1 is
            // treated as page 1.
            if (pagesize < 1)
            {
                return productlist;
            }
            IDataReader reader = DatabaseProvider.GetInstance().GetProductList(pagesize, pageid < 1 ? 1 : pageid, condition);
            // A null reader from the provider gives an empty list; otherwise the reader is
            // disposed once all rows are read.
            if (reader != null)
            {
                using (reader)
                {
                    while (reader.Read())
                    {
                        productlist.Add(LoadSingleProductInfo(reader));
                    }
                }
            }
            return productlist;
        }

        /// <summary>
        /// 读取一条产品信息（列表中没有的 content 不读）
        /// </summary>
        private static ProductInfo LoadSingleProductInfo(IDataReader reader)
        {
            ProductInfo productinfo = new ProductInfo();
            productinfo.Id = Utils.StrToInt(reader["id"].ToString(), 0);
            productinfo.Uid = Utils.StrToInt(reader["uid"].ToString(), 0);
            productinfo.Sortid = Utils.StrToInt(reader["sortid"].ToString(), 0);
            productinfo.Typeid = Utils.StrToInt(reader["typeid"].ToString(), 0);
            productinfo.Productname = reader["productname"].ToString();
            productinfo.Keywords = reader["keywords"].ToString();
            productinfo.Prouctno = reader["prouctno"].ToString();
            productinfo.Otherurl = reader["otherurl"].ToString();
            productinfo.Abstract = reader["abstract"].ToString();
            productinfo.Img = reader["img"].ToString();
            productinfo.Preprice = ToDecimal(reader["preprice"]);
            productinfo.Nowprice = ToDecimal(reader["nowprice"]);
            productinfo.IsRec = Utils.StrToInt(reader["isrec"].ToString(), 0);
            productinfo.IsIndex = Utils.StrToInt(reader["isindex"].ToString(), 0);
            productinfo.Postdatetime = reader["postdatetime"].ToString();
            productinfo.Attachments = reader["attachments"].ToString();
            productinfo.State = Utils.StrToInt(reader["state"].ToString(), 0);
            return productinfo;
        }

        private static decimal ToDecimal(object value)
        {
            decimal result;
            // NULL, DBNull and any text that decimal.TryParse rejects all become 0, so a missing
            // price reads as 0.
            if (value == null || value == DBNull.Value || !decimal.TryParse(value.ToString(), out result))
            {
                return 0;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// 将产品移动到新栏目
        /// </summary>
        /// <returns>移动的产品数，失败返回 -1</returns>
        public static int MoveProduct(string idlist, int sortid)
        {
            // Unlike DeleteProducts, a blank list is rejected here and returns -1.
            if (idlist == null || idlist.Trim() == "" || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            // The attachments are moved to the new category before the product rows are updated.
            Attachments.UpdateAttachmentSort(idlist, sortid);
            return DatabaseProvider.GetInstance().UpdateProduct(idlist, sortid);
        }

        /// <summary>
        /// 将产品复制到新栏目
        /// </summary>
        /// <returns>复制的产品数，失败返回 -1</returns>
        public static int CopyProduct(string idlist, int sortid)
        {
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            int count = 0;
            foreach (string id in idlist.Split(','))
            {
                // Each product is reloaded in full, content included, and inserted as a new row;
                // ids with no product are skipped.
                ProductInfo productinfo = GetProductInfo(Utils.StrToInt(id, 0));
                if (productinfo != null)
                {
                    // The copy goes into the new category with no type, the current time, and both
                    // flags cleared. All other fields, including the attachments text, are copied
                    // exactly as read.
                    productinfo.Sortid = sortid;
                    productinfo.Typeid = 0;
                    productinfo.Postdatetime = Utils.GetDateTime();
                    productinfo.IsRec = 0;
                    productinfo.IsIndex = 0;
                    // Only copies that get a positive id are counted, so the result can be smaller
                    // than the number of ids: "1,2,99" with product 99 missing gives at most 2.
                    if (PostProduct(productinfo) > 0)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
