namespace Focus.Entity
{
    /// <summary>
    /// 单页介绍信息（表 instr）
    /// </summary>
    public class InstrInfo
    {
        #region 属性定义
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>内容</summary>
        public string Content { get; set; }
        /// <summary>图片</summary>
        public string Img { get; set; }
        /// <summary>简介</summary>
        public string Introdution { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>标题</summary>
        public string Title { get; set; }
        /// <summary>浏览次数</summary>
        public int Views { get; set; }
        #endregion
    }
}
