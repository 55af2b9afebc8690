using System.Collections.Generic;
using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 查询方案类
    /// </summary>
    [TableName("bs_filtersolution")]
    public class bs_filtersolution
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 用户编码
        /// </summary>
        public string cusercode { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string cname { get; set; }
        /// <summary>
        /// 方案JSON串
        /// </summary>
        public string cdata { get; set; }
        /// <summary>
        /// 是否公共的
        /// </summary>
        public string bpublic { get; set; }
        /// <summary>
        /// 是否系统默认的
        /// </summary>
        public string bdefault { get; set; }
        /// <summary>
        /// 保存日期
        /// </summary>
        public string ddate { get; set; }
        /// <summary>
        /// 关联表格Key
        /// </summary>
        [NotField]
        public string gridkey { get; set; }
        /// <summary>
        /// 调入后的类
        /// </summary>
        [NotField]
        public SolutionData data { get; set; }
        /// <summary>
        /// 表格的Key，用来关联方案
        /// </summary>
        public string cgridkey { get; set; }
    }

    /// <summary>
    /// 主要是减去部分字段
    /// </summary>
    [TableName("bs_filtersolution")]
    public class bs_filtersolution1
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 用户编码
        /// </summary>
        public string cusercode { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string cname { get; set; }
        /// <summary>
        /// 表格的Key，用来关联方案
        /// </summary>
        public string cgridkey { get; set; }
        /// <summary>
        /// 是否系统默认的
        /// </summary>
        public string bdefault { get; set; }
    }

    /// <summary>
    /// 左侧树的树节点情况
    /// </summary>
    [TableName("bs_mydefsolution")]
    public class bs_mydefsolution
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string cusercode { get; set; }
        /// <summary>
        /// 与bs_filtersolution关联的solutionid
        /// </summary>
        public string csolutionid { get; set; }
        /// <summary>
        /// 表格的key
        /// </summary>
        public string cgridkey { get; set; }
    }

    /// <summary>
    /// 方案数据类
    /// </summary>
    public class SolutionData
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 方案编码
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 数据来源表格key
        /// </summary>
        public string gridkey { get; set; }
        /// <summary>
        /// 是否为系统默认的
        /// </summary>
        public string bdefault { get; set; }
        /// <summary>
        /// 是否是公共的
        /// </summary>
        public string bpublic { get; set; }
        /// <summary>
        /// 查询详细信息类
        /// </summary>
        public List<SolutionItem> items { get; set; }
    }

    /// <summary>
    /// 详细查询信息类
    /// </summary>
    public class SolutionItem
    {
        /// <summary>
        /// 字段
        /// </summary>
        public string field { get; set; }

        /// <summary>
        /// 查询区间
        /// eq 等于
        /// ls 小于
        /// gt 大于
        /// le 小于等于
        /// ge 大于等于
        /// ne 不等于
        /// lk 包含
        /// bt 区间
        /// </summary>
        public string brange { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public string defvalue { get; set; }
        /// <summary>
        /// 是否公开
        /// </summary>
        public string bpublic { get; set; }
        /// <summary>
        /// 两种比较关系
        /// and=  or =
        /// </summary>
        public string compare { get; set; }
    }
}
