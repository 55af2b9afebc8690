/*
 * Lets rows of string values, held in a string-keyed dictionary, be compared and hashed by value.
 * data must be set before either method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Focus.Entity
{
    public class FocusDataRow : IEquatable<FocusDataRow>
    {
        public Dictionary<string, string> data{ get; set; }

        /// <summary>
        /// Each pass XORs the hash codes of two neighbouring values in key order, counting null as
        /// empty. With fewer than two keys the loop does not run and 0 is returned.
        /// </summary>
        public override int GetHashCode()
        {
            List<string> keyList = data.Keys.ToList<string>();
            int code = 0;
            for (int i = 0; i < keyList.Count - 1; i++)
            {
                string str1 = data[keyList[i]];
                string str2 = data[keyList[i + 1]];
                str1 = str1 == null ? "" : str1;
                str2 = str2 == null ? "" : str2;
                code = str1.GetHashCode() ^ str2.GetHashCode();
            }
            return code;
        }

        /// <summary>
        /// Walks only this row's keys and indexes other.data with each, so other must contain every
        /// one of them. Null and empty count as equal, and the first differing value ends the loop
        /// with false.
        /// </summary>
        public bool Equals(FocusDataRow other)
        {
            bool result = true;
            List<string> keyList = this.data.Keys.ToList<string>();
            foreach (var key in keyList)
            {
                string data1 = this.data[key];
                string data2 = other.data[key];
                data1 = data1 == null ? "" : data1;
                data2 = data2 == null ? "" : data2;
                if (data1 != data2)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
