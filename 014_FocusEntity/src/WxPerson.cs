/*
 * Classes that hold person and department records. WxPerson and WxDepartment use public fields,
 * while the lowercase wx_ classes use properties. The two result wrappers pair errcode and errmsg
 * with a list that starts empty, so iterating it never hits null even when nothing was filled in.
 */
using System.Collections.Generic;

namespace Focus.Entity
{
    public class WxPerson
    {
        public string userid;

        public string name;

        /// <summary>
        /// Department ids as an int array, whereas wx_person.department is a list of strings.
        /// </summary>
        public int[] department;

        public string position;

        public string mobile;

        public string gender;

        public string email;

        public string weixinid;
    }

    public class WxDepartment
    {
        
        public int id;

        public string name;

        public string parentid;

        /// <summary>
        /// A string here, while wx_department.order is an int.
        /// </summary>
        public string order;
	}

    public class wx_department
    {
        public int id { get; set; }
        public string name { get; set; }
        public string name_en { get; set; }
        public List<string> department_leader { get; set; }
        public string parentid { get; set; }
        public int order { get; set; }
    }

    public class wx_depresult
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
        /// <summary>
        /// Starts as an empty list, so a result with only errcode and errmsg set still yields zero
        /// departments, not null.
        /// </summary>
        public List<wx_department> department { get; set; } = new List<wx_department>();
    }

    public class wx_person
    {
        public string userid { get; set; }
        public string name { get; set; }
        public List<string> department { get; set; }
        public string open_userid { get; set; }
    }

    public class wx_personresult
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
        public List<wx_person> userlist { get; set; } = new List<wx_person>();
    }
}
