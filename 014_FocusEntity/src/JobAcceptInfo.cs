namespace Focus.Entity
{
    /// <summary>
    /// 应聘信息（表 jobaccepts）
    /// </summary>
    public class JobAcceptInfo
    {
        #region 属性定义
        /// <summary>地址</summary>
        public string Address { get; set; }
        /// <summary>出生日期</summary>
        public string Birthday { get; set; }
        /// <summary>学历</summary>
        public string Edulevel { get; set; }
        /// <summary>电子邮件</summary>
        public string Email { get; set; }
        /// <summary>工作经历</summary>
        public string Experience { get; set; }
        /// <summary>毕业年份</summary>
        public string Gradyear { get; set; }
        /// <summary>职位编号</summary>
        public int Jobid { get; set; }
        /// <summary>婚姻状况</summary>
        public string Marry { get; set; }
        /// <summary>手机</summary>
        public string Mobile { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
        /// <summary>电话</summary>
        public string Phone { get; set; }
        /// <summary>邮编</summary>
        public string Postcode { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>户口所在地</summary>
        public string Residence { get; set; }
        /// <summary>毕业学校</summary>
        public string School { get; set; }
        /// <summary>性别</summary>
        public int Sex { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>专业</summary>
        public string Specialty { get; set; }
        /// <summary>身高</summary>
        public string Stature { get; set; }
        /// <summary>学位</summary>
        public string Studydegree { get; set; }
        #endregion
    }
}
