/*
 * Handles news comments through the database provider: posting, support and oppose votes,
 * deletion, counts and paged lists. The id-list methods check the comma-split list with
 * Utils.IsNumericArray and skip the database when it fails.
 */
namespace Focus.Factory
{
    using System.Data;
    using System.Data.SqlClient;

    using Focus.Common;
    using Focus.Entity;
    using Focus.Data;


    /// <summary>
    /// NewsComments 类用于管理新闻评论
    /// </summary>
    public class NewsComments
    {
        /// <summary>
        /// 发表评论
        /// </summary>
        public static bool PostNewsComment(NewsCommentInfo _newscommentinfo)
        {
            // The comment is inserted before the news comment count is raised by one; if the
            // insert throws, the count is left alone, and if the count update throws, false is
            // returned although the comment was already added.
            try
            {
                DatabaseProvider.GetInstance().AddNewsComment(_newscommentinfo);
                NewsFactory.UpdateNewsCommentCount(_newscommentinfo.Newsid, 1);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 支持评论
        /// </summary>
        public static int UpdateCommnetSupport(string idlist)
        {
            // Null or rejected lists return 0 here rather than the -1 used by Linkss, so 0 means
            // both no change and invalid input.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return 0;
            }
            return DatabaseProvider.GetInstance().UpdateCommnetSupport(idlist);
        }

        /// <summary>
        /// 反对评论
        /// </summary>
        public static int UpdateOppose(string idlist)
        {
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return 0;
            }
            return DatabaseProvider.GetInstance().UpdateOppose(idlist);
        }

        /// <summary>
        /// 删除评论
        /// </summary>
        public static void DeleteNewsComment(string idlist)
        {
            // Invalid input is ignored silently, since the method returns nothing to report it.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return;
            }
            DatabaseProvider.GetInstance().DeleteNewsComment(idlist);
        }

        /// <summary>
        /// 读取某条新闻的评论数
        /// </summary>
        /// <param name="newsid">新闻ID</param>
        public static int GetNewsCommentRecordCount(int newsid)
        {
            return DatabaseProvider.GetInstance().GetNewsCommentRecordCount(newsid);
        }

        /// <summary>
        /// 读取某条新闻的评论列表(分页,有计数器)
        /// </summary>
        /// <param name="pagesize">页面显示数</param>
        /// <param name="currentpage">当前页数</param>
        /// <param name="newsid">新闻ID</param>
        public static DataTable GetNewsCommentList(int pagesize, int currentpage, int newsid)
        {
            // The paging values pass to the provider unchecked.
            return DatabaseProvider.GetInstance().GetNewsCommentList(pagesize, currentpage, newsid);
        }
    }//End Class
}
