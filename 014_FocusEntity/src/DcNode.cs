/*
 * Holds one node with its DcNodeMeta and result slots. Deep copies are made through a Newtonsoft
 * JSON round trip.
 */
using System;
using System.Data;
using Newtonsoft.Json;

namespace Focus.Entity
{
    public class DcNode:System.ICloneable
    {
        public string id{ get; set; }

        public DcNodeMeta meta { get; set; }

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string ret_querysql { get; set; } = "";
        public DataTable ret_data { get; set; }

        public string have_ret_data { get; set; }

        public string fileid { get; set; }

        public bool bgetdata { get; set; } = true;

        public bool bcomputed { get; set; } = false;


        /// <summary>
        /// The copy shares no objects with the source, ret_data included. Callers must cast the
        /// returned object to DcNode.
        /// </summary>
        public object Clone()
        {
            string json = JsonConvert.SerializeObject(this);
            return JsonConvert.DeserializeObject<DcNode>(json);
        }
    }
}
