namespace Focus.Entity
{
    /// <summary>
    /// 下载信息（表 downloads）
    /// </summary>
    public class DownLoadInfo
    {
        #region 属性定义
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>下载次数</summary>
        public int Counts { get; set; }
        /// <summary>下载地址一</summary>
        public string Download1 { get; set; }
        /// <summary>下载地址二</summary>
        public string Download2 { get; set; }
        /// <summary>文件大小</summary>
        public string FileSize { get; set; }
        /// <summary>首页显示</summary>
        public int Firstindex { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>图片</summary>
        public string Img { get; set; }
        /// <summary>关键字</summary>
        public string Keyword { get; set; }
        /// <summary>软件介绍</summary>
        public string Note { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>发布者</summary>
        public string Poster { get; set; }
        /// <summary>授权方式</summary>
        public string Share { get; set; }
        /// <summary>软件名称</summary>
        public string Softname { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>星级</summary>
        public int Star { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>运行环境</summary>
        public string System { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        #endregion
    }
}
