/*
 * Maps the button permission tables, a group-user link and two style tables for the DBFactory
 * mapper. Button rights span three tables. bs_formbtnauth lists a form's buttons, and
 * bs_userbtnauth ties a form to a user code and user type. bs_userbtnauthc holds per-button bauth
 * rows keyed by an autoid.
 */
namespace Focus.Entity
{
    using Focus.DBFactory;

    [TableName("bs_formbtnauth")]
    public class bs_formbtnauth
    {
        #region 单据与按钮
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cformid
        {
            get;
            set;
        }
        public string cbtnid
        {
            get;
            set;
        }
        public string cbtntitle
        {
            get;
            set;
        }
        /// <summary>
        /// bauth is marked NotField here, but it is a plain mapped property on bs_userbtnauthc.
        /// </summary>
        [NotField]
        public string bauth
        {
            get;
            set;
        }
        #endregion
    }

    [TableName("bs_userbtnauth")]
    public class bs_userbtnauth
    {
        #region 用户单据与按钮
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cformid
        {
            get;
            set;
        }

        public string cusertype
        {
            get;
            set;
        }

        public string cusercode
        {
            get;
            set;
        }

        #endregion
    }

    [TableName("bs_userbtnauthc")]
    public class bs_userbtnauthc
    {
        #region  按钮权限

        public string bs_userbtnauthc_id
        {
            get;
            set;
        }
        /// <summary>
        /// This autoid is the key, so bs_userbtnauthc_id is an ordinary column.
        /// </summary>
        [KeyField]
        public string bs_userbtnauthc_autoid
        {
            get;
            set;
        }


        public string cbtnid
        {
            get;
            set;
        }

        public string bauth
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// No property in this class carries KeyField.
    /// </summary>
    [TableName("oa_groupuser")]
    public class oa_groupuser
    {
        public string oa_groupuser_id
        {
            get;
            set;
        }

        public string cusercode
        {
            get;
            set;
        }
    }


    [TableName("bs_formcss")]
    public class bs_formcss
    {
        #region 
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cstyle
        {
            get;
            set;
        }
        #endregion
    }


    /// <summary>
    /// Same two properties as bs_formcss, mapped to a separate table.
    /// </summary>
    [TableName("bs_formcss_standard")]
    public class bs_formcss_standard
    {
        #region 
        [KeyField]
        public string id
        {
            get;
            set;
        }
        public string cstyle
        {
            get;
            set;
        }
        #endregion
    }
}
