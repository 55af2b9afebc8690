/*
 * Maps the workflow tables and views to classes for the Focus.DBFactory mapper, and defines the
 * JSON-shaped model of a drawn flow diagram and small parameter holders for linked lookups.
 * TableName names each table or view, and KeyField marks the key property. The mapped classes come
 * in near twins: a main table, a "comp" table and two views share most columns. A column added to
 * one twin does not exist in the others until it is added there too. In the diagram model, keyids
 * is recomputed from each node's nodedata tables on every read, so nodedata must be filled first.
 */
namespace Focus.Entity
{
    using Focus.DBFactory;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// One log row keyed by id; ddate and cversion are plain strings, so the date format is
    /// whatever the writer stored.
    /// </summary>
    [TableName("bs_flowlog")]
    public class bs_flowlog
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string ddate
        {
            get;
            set;
        }
        public string cmemo
        {
            get;
            set;
        }
        public string cversion { get; set; }


    }



    /// <summary>
    /// Per-flow settings keyed by id and named by cflowcode, the same column name used by
    /// bs_flowinstance and bs_flowmap. Each permission switch below is a string rather than a bool,
    /// so callers must compare text values. The three template columns are plain strings too.
    /// </summary>
    [TableName("bs_flow")]
    public class bs_flow
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cflowcode
        {
            get;
            set;
        }
        public string cflowname
        {
            get;
            set;
        }
        public string brefuse
       {
            get;
            set;
        }       //允许驳回
        public string bback
        {
            get;
            set;
        }         //允许回退
        public string bresetflow
       {
            get;
            set;
        } //允许重走流程
        public string bcombine
        {
            get;
            set;
        }         //允许会签
        public string ccombinegroup
        {
            get;
            set;
        }   //会签的分组名
        public string bignore
        {
            get;
            set;
        }          //允许忽略保存
        public string bdelcommit
        {
            get;
            set;
        }         //允许撤销
        public string bnew
        {
            get;
            set;
        }               //允许发起
        public string ctemplate
        {
            get;
            set;
        }        //处理流程模板
        public string cemailtemplate
        {
            get;
            set;
        }   //邮件通知模板
        public string csmstemplate
        {
            get;
            set;
        }    //短信通知模板
    }

    /// <summary>
    /// Small counter row: besides the key it pairs a node id string with an int icount, the only
    /// numeric column in the class.
    /// </summary>
    [TableName("bs_flowchecknode")]
    public class bs_flowchecknode
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }           //单据编号
        public string cnodeid
        {
            get;
            set;
        }
        public int icount
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds flow data per form and voucher in two separate text columns, cflowdata and cflowdata1.
    /// bs_flowmap and bs_flowmap1 split the same pair of column names between them. The publish,
    /// modify and create times are all strings.
    /// </summary>
    [TableName("bs_flowdata")]
    public class bs_flowdata
    {

        [KeyField]
        public string id
        {
            get;
            set;
        }               //编码
        public string cformid
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cflowdata
        {
            get;
            set;
        }
        public string cflowdata1
        {
            get;
            set;
        }
        public string cusercode
        {
            get;
            set;
        }
        public string cusername
        {
            get;
            set;
        }
        public string dlastpubdate
        {
            get;
            set;
        }
        public string cpubname
        {
            get;
            set;
        }
        public string dmodifytime
        {
            get;
            set;
        }
        public string dcreatetime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One row per handling step of a voucher at a node, with handler code, role, position,
    /// previous node, status and notification flags. bs_flowdetailcomp and the two view classes
    /// below mirror these columns with small differences.
    /// </summary>
    [TableName("bs_flowdetail")]
    public class bs_flowdetail
    {
        public string id
        {
            get;
            set;
        }          //编码
        /// <summary>
        /// Whole hours held as an int, so a newly built object holds 0 rather than null.
        /// </summary>
        public int ihour
        {
            get;
            set;
        }          //小时数       
        public string cversion
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cnodeid
        {
            get;
            set;
        }
        public string copercode
        {
            get;
            set;
        }
        /// <summary>
        /// Marked NotField while copercode is not. The two view classes declare copername as an
        /// ordinary property, and bs_flowdetailcomp has no copername at all.
        /// </summary>
        [NotField]
        public string copername
        {
            get;
            set;
        }
        public string curgtype
        {
            get;
            set;
        }
        public string ccheckmemo
        {
            get;
            set;
        }    //处理描述
        public string curgmemo
        {
            get;
            set;
        }      //催办描述
        public string crole
       {
            get;
            set;
        }          //角色
        public string cposcode
        {
            get;
            set;
        }
        public string cprenode
        {
            get;
            set;
        }
        public string cmemo
        {
            get;
            set;
        }    //备注
        public string dcompdate
        {
            get;
            set;
        }
        /// <summary>
        /// igrade is an int, unlike the string flags around it, so a new object starts at 0.
        /// </summary>
        public int igrade
        {
            get;
            set;
        }       //当前状态
        public string cverytype
        {
            get;
            set;
        }
        public string bready
        {
            get;
            set;
        }       //已经完成
        public string bback
        {
            get;
            set;
        }
        /// <summary>
        /// Initialised to "0" so a newly built step never holds null here; the comp and view
        /// classes repeat the same default.
        /// </summary>
        public string bread { set; get; } = "0";
        /// <summary>
        /// Starts at "-1", a value distinct from bread's "0" default, so a freshly built step never
        /// holds null. A fresh step also differs from one whose bpass was set to "0" or "1".
        /// </summary>
        public string bpass { set; get; } = "-1";
        public string ddate
        {
            get;
            set;
        } //开始日期
        public string bwx
        {
            get;
            set;
        }      //微信
        /// <summary>
        /// bsend exists only in this class; bs_flowdetailcomp and both view classes have no
        /// matching property to copy it into.
        /// </summary>
        public string bsend
       {
            get;
            set;
        }   //是否已经发送通知
        public string bmobile { get; set; }   //短信发送成功
        public string bmail { get; set; }   //邮件发送成功
        public string csign { get; set; }     //图片签字
        public string cnodetype { get; set; }   //节点类型 1开始  0普通节点 99结束
        public string cactiontype { get; set; }   //节点动作类型  0直接审批通过  99直接驳回结束
        /// <summary>
        /// The key is this autoid column, not id, so id is an ordinary column here and the
        /// KeyField-based mapper identifies a step by bs_flowdetail_autoid.
        /// </summary>
        [KeyField]
        public string bs_flowdetail_autoid
        {
            get;
            set;
        } //autoid 


    }


    /// <summary>
    /// Same shape as bs_flowdetail for a separate table, except that it has no copername, cposcode
    /// or bsend property. Code that moves a step between the two classes must deal with those three
    /// columns itself.
    /// </summary>
    [TableName("bs_flowdetailcomp")]
    public class bs_flowdetailcomp
    {
        public string id
        {
            get;
            set;
        }          //编码
        public int ihour
        {
            get;
            set;
        }          //小时数       
        public string cversion
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cnodeid
        {
            get;
            set;
        }
        public string copercode
        {
            get;
            set;
        }
        public string curgtype
        {
            get;
            set;
        }
        public string ccheckmemo
        {
            get;
            set;
        }    //处理描述
        public string curgmemo
        {
            get;
            set;
        }      //催办描述
        public string crole
       {
            get;
            set;
        }          //角色
        public string cprenode
        {
            get;
            set;
        }
        public string cmemo
        {
            get;
            set;
        }    //备注
        public string dcompdate
        {
            get;
            set;
        }
        public int igrade
        {
            get;
            set;
        }       //当前状态
        public string cverytype
        {
            get;
            set;
        }
        public string bready
        {
            get;
            set;
        }       //已经完成
        public string bback
        {
            get;
            set;
        }
        public string bread { set; get; } = "0";
        public string bpass { set; get; } = "-1";
        public string ddate
        {
            get;
            set;
        } //开始日期
        public string bwx
        {
            get;
            set;
        }      //微信
        public string bmobile { get; set; }   //短信发送成功
        public string bmail { get; set; }   //邮件发送成功
        public string csign { get; set; }     //图片签字
        public string cnodetype { get; set; }   //节点类型 1开始  0普通节点 99结束
        public string cactiontype { get; set; }   //节点动作类型  0直接审批通过  99直接驳回结束
        [KeyField]
        public string bs_flowdetail_autoid
        {
            get;
            set;
        } //autoid 
    }



    /// <summary>
    /// Maps the view named vi_bs_flowdetail1, with a trailing 1 that the class name lacks. Compared
    /// with bs_flowdetail it declares copername as a normal property and drops ccheckmemo and
    /// bsend.
    /// </summary>
    [TableName("vi_bs_flowdetail1")]
    public class vi_bs_flowdetail
    {
        public string id
        {
            get;
            set;
        }          //编码
        public int ihour
        {
            get;
            set;
        }          //小时数       
        public string cversion
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cnodeid
        {
            get;
            set;
        }
        public string copercode
        {
            get;
            set;
        }
        public string copername
        {
            get;
            set;
        }
        public string curgtype
        {
            get;
            set;
        }
        public string curgmemo
        {
            get;
            set;
        }      //催办描述
        public string crole
       {
            get;
            set;
        }          //角色
        public string cposcode
        {
            get;
            set;
        }
        public string cprenode
        {
            get;
            set;
        }
        public string cmemo
        {
            get;
            set;
        }    //备注
        public string dcompdate
        {
            get;
            set;
        }
        public int igrade
        {
            get;
            set;
        }       //当前状态
        public string cverytype
        {
            get;
            set;
        }
        public string bready
        {
            get;
            set;
        }       //已经完成
        public string bback
        {
            get;
            set;
        }
        public string bread { set; get; } = "0";
        public string bpass { set; get; } = "-1";
        public string ddate
        {
            get;
            set;
        } //开始日期
        public string bwx
        {
            get;
            set;
        }      //微信
        public string bmobile { get; set; }   //短信发送成功
        public string bmail { get; set; }   //邮件发送成功
        public string csign { get; set; }     //图片签字
        public string cnodetype { get; set; }   //节点类型 1开始  0普通节点 99结束
        public string cactiontype { get; set; }   //节点动作类型  0直接审批通过  99直接驳回结束
        [KeyField]
        public string bs_flowdetail_autoid
        {
            get;
            set;
        } //autoid 
    }


    /// <summary>
    /// Maps the view vi_bs_flowdetailcomp with the same property set as vi_bs_flowdetail, declared
    /// in a different order. Like it, this class has copername but no ccheckmemo or bsend.
    /// </summary>
    [TableName("vi_bs_flowdetailcomp")]
    public class vi_bs_flowdetailcomp
    {
        public string id
        {
            get;
            set;
        }          //编码
        public int ihour
        {
            get;
            set;
        }          //小时数       
        public string cversion
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cnodeid
        {
            get;
            set;
        }
        public string copercode
        {
            get;
            set;
        }
        public string curgtype
        {
            get;
            set;
        }
        public string curgmemo
        {
            get;
            set;
        }      //催办描述
        public string copername
        {
            get;
            set;
        }
        public string crole
       {
            get;
            set;
        }          //角色
        public string cposcode
        {
            get;
            set;
        }
        public string cprenode
        {
            get;
            set;
        }
        public string cmemo
        {
            get;
            set;
        }    //备注
        public string dcompdate
        {
            get;
            set;
        }
        public int igrade
        {
            get;
            set;
        }       //当前状态
        public string cverytype
        {
            get;
            set;
        }
        public string bready
        {
            get;
            set;
        }       //已经完成
        public string bback
        {
            get;
            set;
        }
        public string bread { set; get; } = "0";
        public string bpass { set; get; } = "-1";
        public string ddate
        {
            get;
            set;
        } //开始日期
        public string bwx
        {
            get;
            set;
        }      //微信
        public string bmobile { get; set; }   //短信发送成功
        public string bmail { get; set; }   //邮件发送成功
        public string csign { get; set; }     //图片签字
        public string cnodetype { get; set; }   //节点类型 1开始  0普通节点 99结束
        public string cactiontype { get; set; }   //节点动作类型  0直接审批通过  99直接驳回结束
        [KeyField]
        public string bs_flowdetail_autoid
        {
            get;
            set;
        } //autoid 
    }



    /// <summary>
    /// One run of a flow for a voucher. It holds both cvoucherno and cvoucherid, the flow code,
    /// state, submitter, company and department codes, notification texts and a cflowdata text
    /// column. burgent and bcommit start at "0" on new objects.
    /// </summary>
    [TableName("bs_flowinstance")]
    public class bs_flowinstance
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cversion
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cvoucherid
        {
            get;
            set;
        }
        public string dcommit
        {
            get;
            set;
        }
        public string ccommit
        {
            get;
            set;
        }
        public string cstate
        {
            get;
            set;
        }
        public string cflowcode
        {
            get;
            set;
        }
        public string burgent
        {
            get;
            set;
        } = "0";
        public string binuse
        {
            get;
            set;
        }
        public string cmemo
        {
            get;
            set;
        }
        public string ctitle
        {
            get;
            set;
        }
        public string cdescription
        {
            get;
            set;
        }
        public string ccommitcode
        {
            get;
            set;
        }
        public string ccorpcode
        {
            get;
            set;
        }
        public string cdepcode
        {
            get;
            set;
        }
        public string cemaildes
        {
            get;
            set;
        }
        public string csmsdes
        {
            get;
            set;
        }
        public string dcreatedate
        {
            get;
            set;
        }
        public string cformid
        {
            get;
            set;
        }
        public string cflowdata
        {
            get;
            set;
        }
        public string bcommit
        {
            get;
            set;
        } = "0";
    }

    /// <summary>
    /// Same properties as bs_flowinstance for a separate table, but only burgent has an
    /// initialiser. bcommit starts as null here, while bs_flowinstance starts it at "0", so a test
    /// of bcommit == "0" differs on new objects of the two classes.
    /// </summary>
    [TableName("bs_flowinstancecomp")]
    public class bs_flowinstancecomp
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cversion
        {
            get;
            set;
        }
        public string cvoucherno
        {
            get;
            set;
        }
        public string cvoucherid
        {
            get;
            set;
        }
        public string dcommit
        {
            get;
            set;
        }
        public string ccommit
        {
            get;
            set;
        }
        public string cstate
        {
            get;
            set;
        }
        public string cflowcode
        {
            get;
            set;
        }
        public string burgent
        {
            get;
            set;
        } = "0";
        public string binuse
        {
            get;
            set;
        }
        public string cmemo
        {
            get;
            set;
        }
        public string ctitle
        {
            get;
            set;
        }
        public string cdescription
        {
            get;
            set;
        }
        public string ccommitcode
        {
            get;
            set;
        }
        public string ccorpcode
        {
            get;
            set;
        }
        public string cdepcode
        {
            get;
            set;
        }
        public string cemaildes
        {
            get;
            set;
        }
        public string csmsdes
        {
            get;
            set;
        }
        public string dcreatedate
        {
            get;
            set;
        }
        public string cformid
        {
            get;
            set;
        }
        public string cflowdata
        {
            get;
            set;
        }
        public string bcommit
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Flow diagram row keyed by id, with code and name; bs_flowmap1 below maps the same bs_flowmap
    /// table but exposes cflowdata1 instead of cflowdata.
    /// </summary>
    [TableName("bs_flowmap")]
    public class bs_flowmap
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cflowcode
        {
            get;
            set;
        }
        public string cflowname
        {
            get;
            set;
        }
        public string cflowdata
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Second class over the bs_flowmap table, identical to bs_flowmap except that its text column
    /// is cflowdata1, so each class sees only one of the two data columns.
    /// </summary>
    [TableName("bs_flowmap")]
    public class bs_flowmap1
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cflowcode
        {
            get;
            set;
        }
        public string cflowname
        {
            get;
            set;
        }
        public string cflowdata1
        {
            get;
            set;
        }
    }


    #region 提交保存Map结构体
    /// <summary>
    /// Root of the diagram model: lists of nodes and lines, an origin given as a list of decimals,
    /// and integer width and height. Nothing here fixes the origin list's length or requires the
    /// lists to be non-null.
    /// </summary>
    public class FlowMapInfo
    {

        public List<FlowMapNode> nodeList { get; set; }
        public List<FlowMapLine> linkList { get; set; }

        public List<Decimal> origin { get; set; }

        public int width { get; set; }

        public int height { get; set; }


    }
    /// <summary>
    /// A connecting line. startId and endId are plain strings, and nothing in this class checks
    /// them against the ids in nodeList. startAt and endAt are decimal lists of no fixed length.
    /// </summary>
    public class FlowMapLine
    {
        public string id { get; set; }

        public string startId { get; set; }

        public string endId { get; set; }

        public List<Decimal> startAt { get; set; }

        public List<Decimal> endAt { get; set; }

        public LineMapData meta { get; set; }
    }
    /// <summary>
    /// A diagram node with an integer size, a decimal coordinate list and the meta object that
    /// holds its texts, settings and row data.
    /// </summary>
    public class FlowMapNode
    {
        public string id { get; set; }

        public int width { get; set; }
        public int height { get; set; }

        public List<Decimal> coordinate { get; set; }

        public NodeMapMeta meta { get; set; }
    }
    /// <summary>
    /// Node settings: all text except data, plus three lists (computestate, nodedata and viewtemps)
    /// that start empty, so callers can add to them without creating them first.
    /// </summary>
    public class NodeMapMeta
    {

        public string prop { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
        public string title { get; set; }
        public string titlecolor { get; set; }
        public string onway { get; set; }

        public string viewtmp { get; set; }
        public string id { get; set; }
        public NodeMapMetaData data { get; set; }
        /// <summary>
        /// Collects the distinct row keys across every table in nodedata, in first-seen order.
        /// Example: table A with an id column and rows "1" and "2", plus table B with no id but
        /// B_id rows "2" and "3", gives ["1","2","3"]. The list is rebuilt on each read, so reads
        /// in a loop repeat the full scan.
        /// </summary>
        public List<string> keyids
        {
            get
            {
                List<string> temp = new List<string>();

                this.nodedata.ForEach(a =>
                {
                    foreach (System.Data.DataRow r in a.Rows)
                    {
                        string tmpkey = "";
                        // A table without an "id" column falls back to a column named after the
                        // table plus "_id"; a table named bs_order is read from bs_order_id. If
                        // neither column exists, the DataRow indexer throws.
                        if (!a.Columns.Contains("id"))
                        {
                            tmpkey = r[a.TableName + "_id"].ToString();
                        }
                        else
                        {
                            tmpkey = r["id"].ToString();
                        }
                        // tmpkey comes from ToString and is never null, so Find returning null
                        // means the key is not listed yet. A DBNull cell becomes "" and is kept
                        // once like any other key.
                        if (temp.Find(c => c == tmpkey) == null)
                        {
                            temp.Add(tmpkey);
                        }

                    }

                });
                // Returns a new list on each read, so changing it does not touch nodedata or later
                // reads.
                return temp;
            }

        }


        //下一步骤是否已经处理完
        public List<NodeComputeState> computestate { get; set; } = new List<NodeComputeState>();

        /// <summary>
        /// Source tables for keyids; a table's TableName matters only when that table has no "id"
        /// column.
        /// </summary>
        public List<System.Data.DataTable> nodedata { get; set; } = new List<System.Data.DataTable>();

        public List<object> viewtemps { get; set; } = new List<object>();
    }

    /// <summary>
    /// Pairs a linked node id with a completion flag that starts as false.
    /// </summary>
    public class NodeComputeState
    {

        public string linknodeid { set; get; }

        public Boolean bcomp { set; get; } = false;
    }



    /// <summary>
    /// Node data settings. bauth is a real bool, unlike the string flags on the table classes. The
    /// voucher number, authsql, menu code and form id are text, and the fields list starts empty.
    /// </summary>
    public class NodeMapMetaData
    {
        public Boolean bauth { get; set; }
        public string voucherno { get; set; }


        public string authsql { get; set; }

        public string menucode { get; set; }
        public string formid { get; set; }

        public List<bs_vomodelc> fields { get; set; } = new List<bs_vomodelc>();

    }


    /// <summary>
    /// Line metadata: a title and a condition list that starts empty, so a line without conditions
    /// yields an empty list rather than null unless null is assigned.
    /// </summary>
    public class LineMapData
    {

        public string title { get; set; }

        public List<LineMapCondition> condition { get; set; } = new List<LineMapCondition>();

    }
    /// <summary>
    /// One condition as a from and to string pair; nothing here parses or validates either value.
    /// </summary>
    public class LineMapCondition
    {
        public string from { get; set; }
        public string to { get; set; }

    }
    #endregion



    #region 联查接口参数
    /// <summary>
    /// Pair of source and target table names for a linked lookup.
    /// </summary>
    public class LinkTableInfo
    {

        public string fromtable { get; set; }
        public string totable { get; set; }

    }

    /// <summary>
    /// One linked lookup from tablename.field to totablename.tofield. values starts empty and holds
    /// the string values for the lookup.
    /// </summary>
    public class LinkInfo
    {
        public string tablename { get; set; }

        public string totablename { get; set; }

        public string field { get; set; }

        public string tofield { get; set; }

        public List<string> values { get; set; } = new List<string>();

    }
    #endregion
}
