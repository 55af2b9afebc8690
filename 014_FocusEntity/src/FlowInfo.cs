/*
 * Classes that hold a workflow diagram and carry no logic. WorkFlowInfo holds nodes, links and a
 * canvas origin and size. Each FlowNode's meta wraps a NodeMetaData with the node's settings, its
 * condition lists and the operators, roles and groups tied to the node, each with its own
 * Condition list. FlowLine joins two nodes only through string ids. No list here is initialized,
 * so each stays null until assigned.
 */
using System.Collections.Generic;

namespace Focus.Entity
{
    public class NodeOper
    {
        public string copercode { get; set; }
        public string copername { get; set; }
        public string cond { get; set; }
        public string condguide { get; set; }
        public string guidetype { get; set; }
        /// <summary>
        /// Defaults to 0, so an operator entry built without a grade reads as grade zero.
        /// </summary>
        public int igrade { get; set; } = 0;
        /// <summary>
        /// Conditions that apply to this operator entry alone, separate from the node-level lists
        /// in NodeMetaData.
        /// </summary>
        public List<Condition> arrcond { get; set; }
    }

    public class NodeRole
    {
        public string cposcode { get; set; }
        public string cond { get; set; }
        public string condguide { get; set; }
        public string guidetype { get; set; }
        public List<Condition> arrcond { get; set; }
        public string cposname { get; set; }
    }

    public class NodeGroup
    {
        public string cgroupcode { get; set; }
        public string cond { get; set; }
        public string condguide { get; set; }
        public string guidetype { get; set; }
        public List<Condition> arrcond { get; set; }
        public string cgroupname { get; set; }
    }

    public class NodeMetaData
    {

        /// <summary>
        /// A string flag that defaults to "0", not a bool. The other string settings in this class
        /// default to null.
        /// </summary>
        public string notcombine { get; set; } = "0";
        public int ipasscount { get; set; }
        public int ihour { get; set; }
        public string pertype { get; set; }
        public string depzg { get; set; }
        public string depzgcond { get; set; }
        public string depdeepcond { get; set; }
        public string depfg { get; set; }
        public string depfgcond { get; set; }
        public string depdeep { get; set; }
        public string ifcond { get; set; }
        public string incond { get; set; }
        public bool bwx { get; set; }
        public bool bsign { get; set; }
        public bool bmobile { get; set; }
        public bool bemial { get; set; }
        public string cond { get; set; }
        public string notice { get; set; }
        /// <summary>
        /// 事件类型 1 .net类  2 OA基本操作
        /// </summary>
        public string eventtype { get; set; }
        public string weburl { get; set; }
        public string assmname { get; set; }
        public string classname { get; set; }
        public string incondguide { get; set; }
        public string ifcondguide { get; set; }
        public string ifguidetype { get; set; }
        public string inguidetype { get; set; }
        /// <summary>
        /// Typed as object, so this class does not fix its shape.
        /// </summary>
        public object spcondguide { get; set; }
        /// <summary>
        /// The three node-level condition lists (arrincond, arrpercond, arrifcond) sit beside the
        /// raw string forms incond and ifcond. Nothing here keeps the two forms in step.
        /// </summary>
        public List<Condition> arrincond { get; set; }
        public List<Condition> arrpercond { get; set; }
        public List<Condition> arrifcond { get; set; }
        public bool webapiwait { get; set; }
        /// <summary>
        /// The operators, roles and groups tied to this node. Every entry carries its own cond and
        /// arrcond.
        /// </summary>
        public List<NodeOper> veryperson { get; set; }
        public List<NodeRole> veryrole { get; set; }
        public List<NodeGroup> verygroup { get; set; }
        public List<bs_vomodel> editinfo { get; set; }
    }

    public class NodeMeta
    {
        public string prop { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
        public string id { get; set; }
        /// <summary>
        /// Holds the node's settings and is null unless assigned.
        /// </summary>
        public NodeMetaData data { get; set; }
    }

    public class Condition
    {
        public string and { get; set; }
        public string compare { get; set; }
        public string head { get; set; }
        public string field { get; set; }
        public string value { get; set; }
        public string table { get; set; }
        public string left { get; set; }
        public string right { get; set; }
    }

    public class FlowNode
    {
        public string id { get; set; }
        public NodeMeta meta { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        /// <summary>
        /// A list of decimals with no length enforced here. Readers must check its count before
        /// indexing.
        /// </summary>
        public List<decimal> coordinate { get; set; }
    }

    public class FlowLine
    {
        public string id { get; set; }
        /// <summary>
        /// startId and endId name FlowNode ids as plain strings. Nothing here checks that those
        /// nodes exist.
        /// </summary>
        public string startId { get; set; }
        public string endId { get; set; }
        public List<decimal> startAt { get; set; }
        public List<decimal> endAt { get; set; }
        /// <summary>
        /// Typed as object, unlike FlowNode.meta which is a NodeMeta, so a link's metadata has no
        /// fixed shape.
        /// </summary>
        public object meta { get; set; }
    }

    public class WorkFlowInfo
    {
        public List<FlowNode> nodeList { get; set; }
        public List<FlowLine> linkList { get; set; }
        /// <summary>
        /// Uses the same list-of-decimals form as FlowNode.coordinate, with no length enforced.
        /// </summary>
        public List<decimal> origin { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }

}
