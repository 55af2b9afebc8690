/*
 * Maps two login tables. bs_login records an operator's code, name, date, memo and IP for each
 * entry. bs_loginuser ties a user code to a session id with date, bout and IP. Every column, dates
 * included, is a string, and both tables are keyed by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_login")]
    public class bs_login
    {
        [KeyField]
        public string id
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
        public string cip
        {
            get;
            set;
        }
    }

    [TableName("bs_loginuser")]
    public class bs_loginuser
    {
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cusercode
        {
            get;
            set;
        }
        public string csessionid
        {
            get;
            set;
        }
        public string ddate
        {
            get;
            set;
        }
        /// <summary>
        /// bout is a string like the other columns, so its values are compared as text.
        /// </summary>
        public string bout
        {
            get;
            set;
        }
        public string cip
        {
            get;
            set;
        }
    }
}
