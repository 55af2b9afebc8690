namespace Focus.Entity
{
    /// <summary>
    /// 招聘信息（表 jobs）
    /// </summary>
    public class JobInfo
    {
        #region 属性定义
        /// <summary>地址</summary>
        public string Address { get; set; }
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>内容</summary>
        public string Content { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>待遇</summary>
        public string Income { get; set; }
        /// <summary>有效期</summary>
        public string Indatetime { get; set; }
        /// <summary>职位名称</summary>
        public string Jobname { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>招聘人数</summary>
        public string Rcount { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        #endregion
    }
}
