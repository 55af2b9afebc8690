/*
 * Creates the single IDataProvider used by the data layer on its first request. The implementation
 * is chosen by the database type in the base settings and loaded by reflection. Later calls return
 * the same instance, so changing the setting afterwards has no effect on the instance already
 * created.
 */
using System;
using Focus.Config;

namespace Focus.Data
{
    /// <summary>
    /// 数据提供者工厂：按基本设置中的数据库类型（Dbtype）以反射创建
    /// Focus.Data.{Dbtype}.DataProvider（程序集 Focus.Data.{Dbtype}），只创建一次。
    /// </summary>
    public static class DatabaseProvider
    {
        private static IDataProvider _instance = null;
        private static readonly object lockHelper = new object();

        /// <summary>
        /// 取得数据提供者实例
        /// </summary>
        public static IDataProvider GetInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // Checked again inside the lock so that two threads arriving together create
                    // only one instance.
                    if (_instance == null)
                    {
                        string dbtype = BaseConfigs.GetDbType;
                        if (string.IsNullOrEmpty(dbtype))
                        {
                            dbtype = "SqlServer";
                        }
                        // A Dbtype of "SqlServer" gives "Focus.Data.SqlServer.DataProvider,
                        // Focus.Data.SqlServer"; an empty setting falls back to that same name.
                        string typeName = string.Format("Focus.Data.{0}.DataProvider, Focus.Data.{0}", dbtype.Trim());
                        // Type.GetType with throwOnError true throws when the assembly or type
                        // cannot be loaded, and the cast throws if the type does not implement
                        // IDataProvider. Either way _instance stays null, so the next call tries
                        // again.
                        _instance = (IDataProvider)Activator.CreateInstance(Type.GetType(typeName, true, false));
                    }
                }
            }
            return _instance;
        }
    }
}
