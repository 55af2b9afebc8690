/*
 * A user authorisation row with user code, org type, auth type, operator flag and cflag.
 */
using Focus.DBFactory;
using System;

namespace Focus.Entity
{
    [TableName("bs_userauthm")]

    public class bs_userauthm
    {
        [KeyField]
        public string id { get; set; } = Guid.NewGuid().ToString();

        public string cusercode { get; set; }

        public string corgtype { get; set; }
    
        public string cauthtype { get; set; }

        public string coperauthflag { get; set; }

        public string ddate { get; set; } = DateTime.Now.ToString(FocusDBCommand.DateFormat);

        public string cflag { get; set; } 
    }
}
