namespace Focus.Entity
{
    /// <summary>
    /// 投票信息（表 polls）
    /// </summary>
    public class PollInfo
    {
        #region 属性定义
        /// <summary>结束时间</summary>
        public string EndDatetime { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>是否首页显示</summary>
        public int IsIndex { get; set; }
        /// <summary>是否推荐</summary>
        public int IsRec { get; set; }
        /// <summary>选项个数</summary>
        public int Itemcount { get; set; }
        /// <summary>选项名称列表</summary>
        public string ItemNamelist { get; set; }
        /// <summary>选项票数列表</summary>
        public string ItemValuelist { get; set; }
        /// <summary>投票类型</summary>
        public int Polltype { get; set; }
        /// <summary>发布时间</summary>
        public string PostDatetime { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>标题</summary>
        public string Title { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        #endregion
    }
}
