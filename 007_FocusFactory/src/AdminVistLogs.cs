/*
 * Writes one admin action log row through the data provider. Each text is trimmed to a fixed
 * length first, and the state enum is turned into the word that is stored. Any error during the
 * insert is swallowed, so a failed log write never breaks the calling page.
 */
using System;
using Focus.Data;

namespace Focus.Factory
{
    /// <summary>
    /// 操作状态：Failed 与 Failure、Succeed 与 Success 同值同义（页面传入的字面量 0 即失败）
    /// </summary>
    public enum StateType
    {
        /// <summary>
        /// Failure shares 0 with Failed, and Success shares 1 with Succeed. A case on Failed
        /// therefore also matches Failure, because switch cases compare values.
        /// </summary>
        Failed = 0,
        Failure = 0,
        Succeed = 1,
        Success = 1,
        Private = 2
    }

    /// <summary>
    /// 后台管理日志（表 adminvisitlog）
    /// </summary>
    public class AdminVistLogs
    {
        /// <summary>
        /// 写入一条管理日志；写入失败不影响调用的页面
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="username">用户名</param>
        /// <param name="groupid">用户组ID</param>
        /// <param name="grouptitle">用户组名称</param>
        /// <param name="ip">IP地址</param>
        /// <param name="actions">操作</param>
        /// <param name="others">备注</param>
        /// <param name="state">状态，省略时为成功</param>
        public static void InsertLog(int uid, string username, int groupid, string grouptitle, string ip, string actions, string others, StateType state = StateType.Succeed)
        {
            try
            {
                // Each text is cut before the insert. The 15-character limit fits a dotted IPv4
                // address such as 255.255.255.255.
                DatabaseProvider.GetInstance().AddVisitLog(uid, Cut(username, 50), groupid, Cut(grouptitle, 50), Cut(ip, 15), Cut(actions, 100), Cut(others, 200), GetStateText(state));
            }
            catch
            {
            }
        }

        /// <summary>
        /// 状态写入日志表的文字：成功、失败、保密
        /// </summary>
        public static string GetStateText(StateType state)
        {
            // Every value other than 0 and 2 is recorded as success. That includes Succeed,
            // Success and any undefined cast such as (StateType)5.
            switch (state)
            {
                case StateType.Failed:
                    return "失败";
                case StateType.Private:
                    return "保密";
                default:
                    return "成功";
            }
        }

        private static string Cut(string text, int length)
        {
            if (text == null)
            {
                return "";
            }
            // Example: Cut("abcdef", 4) gives "abcd". Text at or under the limit is returned as
            // is, and null becomes "".
            return text.Length > length ? text.Substring(0, length) : text;
        }
    }
}
