namespace Focus.Entity
{
    /// <summary>
    /// 信息分类（表 infotypes）
    /// </summary>
    public class TypeInfo
    {
        #region 属性定义
        /// <summary>描述</summary>
        public string Description { get; set; }
        /// <summary>显示顺序</summary>
        public int Displayorder { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>分类名称</summary>
        public string Typename { get; set; }
        #endregion
    }
}
