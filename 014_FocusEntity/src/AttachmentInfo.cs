namespace Focus.Entity
{
    /// <summary>
    /// 附件信息（表 attachments）
    /// </summary>
    public class AttachmentInfo
    {
        #region 属性定义
        /// <summary>附件编号</summary>
        public int Aid { get; set; }
        /// <summary>附件路径</summary>
        public string Attachment { get; set; }
        /// <summary>描述</summary>
        public string Description { get; set; }
        /// <summary>文件名</summary>
        public string Filename { get; set; }
        /// <summary>文件大小</summary>
        public long Filesize { get; set; }
        /// <summary>文件类型</summary>
        public string Filetype { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>栏目类型</summary>
        public int SortType { get; set; }
        /// <summary>上传序号（非字段）</summary>
        public int Sys_index { get; set; }
        /// <summary>未上传提示（非字段）</summary>
        public string Sys_noupload { get; set; }
        /// <summary>所属信息编号</summary>
        public int Tid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        #endregion
    }
}
