/*
 * Bundles a node id, a query SQL string and a DataTable in properties backed by private fields.
 * The accessors only read and write those fields, and all three values start null.
 */
using System.Data;

namespace Focus.Entity
{
    public class NodeData
    {
        string _nodeid;
        /// <summary>
        /// 节点id
        /// </summary>
        public string nodeid
        {
            get { return _nodeid; }
            set { _nodeid = value; }
        }
        string _querysql;
        /// <summary>
        /// 取数SQL
        /// </summary>
        public string querysql 
        {
            get { return _querysql; }
            set { _querysql = value; }
        }
        DataTable _data;
        /// <summary>
        /// 节点数据
        /// </summary>
        public DataTable data 
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
