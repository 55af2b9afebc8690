namespace Focus.Entity
{
    /// <summary>
    /// 计数器信息（只读）（表 counter）
    /// </summary>
    public class CounterInfo
    {
        #region 属性定义
        /// <summary>总访问量</summary>
        public int Counter { get; set; }
        /// <summary>统计天数</summary>
        public int Daynum { get; set; }
        /// <summary>统计开始日期</summary>
        public string Oto { get; set; }
        /// <summary>今日访问量</summary>
        public int Today { get; set; }
        /// <summary>最高访问日期</summary>
        public string Topdate { get; set; }
        /// <summary>最高日访问量</summary>
        public int Tops { get; set; }
        /// <summary>昨日访问量</summary>
        public int Yesterday { get; set; }
        #endregion
    }
}
