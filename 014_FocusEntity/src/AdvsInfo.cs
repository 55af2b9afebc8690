namespace Focus.Entity
{
    /// <summary>
    /// 广告信息（表 advertisements）
    /// </summary>
    public class AdvsInfo
    {
        #region 属性定义
        /// <summary>是否限定时间</summary>
        public int Allowdatetime { get; set; }
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>代码</summary>
        public string Code { get; set; }
        /// <summary>显示顺序</summary>
        public int Displayorder { get; set; }
        /// <summary>结束时间</summary>
        public string Endtime { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>图片</summary>
        public string Img { get; set; }
        /// <summary>参数</summary>
        public string Parameters { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>开始时间</summary>
        public string Starttime { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>标题</summary>
        public string Title { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        /// <summary>链接地址</summary>
        public string Url { get; set; }
        #endregion
    }
}
