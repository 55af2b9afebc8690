/*
 * Maps the bs_imuser table to a class keyed by an upper-case ID. Its columns are user code and
 * name, region, avatar, eight generic cdefine columns and clockfilter, all strings.
 */
using SqlSugar;
using Focus.DBFactory;


namespace Focus.Entity
{
    [DBFactory.TableName("bs_imuser")]
    public class bs_imuser
    {
        [DBFactory.KeyField]
        public string ID { set; get; }
        public string cRegion { set; get; }
        public string cUserCode { set; get; }
        public string cUserName { set; get; }
        public string cavatar { set; get; }
        public string cdefine1 { set; get; }
        public string cdefine2 { set; get; }
        public string cdefine3 { set; get; }
        public string cdefine4 { set; get; }
        public string cdefine5 { set; get; }
        public string cdefine6 { set; get; }
        public string cdefine7 { set; get; }
        public string cdefine8 { set; get; }
        public string clockfilter { set; get; }
    }
}
