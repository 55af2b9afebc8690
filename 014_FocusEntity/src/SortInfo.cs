namespace Focus.Entity
{
    /// <summary>
    /// 栏目信息（表 sorts）
    /// </summary>
    public class SortInfo
    {
        #region 属性定义
        /// <summary>允许评论</summary>
        public int Allowcomment { get; set; }
        /// <summary>允许的附件扩展名</summary>
        public string Attachextensions { get; set; }
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>是否分解</summary>
        public int Decomposition { get; set; }
        /// <summary>禁用水印</summary>
        public int Disablewatermark { get; set; }
        /// <summary>显示顺序</summary>
        public int Displayorder { get; set; }
        /// <summary>允许访问的会员组</summary>
        public string Groupflag { get; set; }
        /// <summary>是否隐藏</summary>
        public int Hidden { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>图片</summary>
        public string Img { get; set; }
        /// <summary>层次</summary>
        public int Layer { get; set; }
        /// <summary>列表页</summary>
        public string Listpage { get; set; }
        /// <summary>管理页</summary>
        public string Managepage { get; set; }
        /// <summary>导航地址</summary>
        public string Navurl { get; set; }
        /// <summary>外部链接</summary>
        public string Otherurl { get; set; }
        /// <summary>每页条数</summary>
        public int Pagesize { get; set; }
        /// <summary>父编号</summary>
        public int Parentid { get; set; }
        /// <summary>父编号列表</summary>
        public string Parentidlist { get; set; }
        /// <summary>父栏目名称</summary>
        public string Parentname { get; set; }
        /// <summary>路径列表</summary>
        public string Pathlist { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>属性</summary>
        public int Properties { get; set; }
        /// <summary>栏目名称</summary>
        public string Sortname { get; set; }
        /// <summary>栏目地址</summary>
        public string Sorturl { get; set; }
        /// <summary>子栏目数</summary>
        public int Subsortcount { get; set; }
        /// <summary>是否系统</summary>
        public int System { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>更新时间</summary>
        public string Updatetime { get; set; }
        /// <summary>查看页</summary>
        public string Viewpage { get; set; }
        #endregion
    }
}
