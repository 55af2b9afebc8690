/*
 * Provides one process-wide object cache that other code reaches through GetCacheService and uses
 * with path-like string keys. Storage goes to a single MemoryCacheHelper over a MemoryCache
 * created with the singleton. The current strategy decides an entry's lifetime at the moment of
 * AddObject: a positive TimeOut sets a minute-based expiry, and anything else stores without
 * expiry. lockHelper guards both singleton creation and strategy reads and swaps, and every access
 * method ignores null or empty keys.
 */
using System;
using Microsoft.Extensions.Caching.Memory;

namespace Focus.Cache
{
    /// <summary>
    /// 缓存策略：TimeOut 为缓存存活期（分钟），0 表示不过期
    /// </summary>
    public interface ICacheStrategy
    {
        /// <summary>
        /// 缓存存活期（分钟）
        /// </summary>
        int TimeOut { get; set; }
    }

    /// <summary>
    /// 默认缓存策略
    /// </summary>
    public class FocusCacheStrategy : ICacheStrategy
    {
        /// <summary>
        /// 0 makes AddObject use the overload without expiry, and negative values are treated the
        /// same.
        /// </summary>
        private int _timeout = 0;

        /// <summary>
        /// 缓存存活期（分钟），0 表示不过期，直到被清除
        /// </summary>
        public int TimeOut
        {
            get { return _timeout; }
            set { _timeout = value; }
        }
    }

    /// <summary>
    /// 站点缓存服务（单例）。对象按 "/Focus/SortList" 这样的键存放在进程内存中（MemoryCacheHelper），
    /// 取回的是同一个对象，所以调用方可以直接用 as DataTable / as UserGroupInfo[] 转换。
    /// Redis 在此不适用：RedisCacheHelper 把对象存成 JSON，取回时类型已丢失。
    /// </summary>
    public class FocusCache
    {
        /// <summary>
        /// 缓存标志（AdminCaches 写在 key+"flag" 下）
        /// </summary>
        public enum CacheFlag
        {
            Valid,
            Invalid
        }

        /// <summary>
        /// It is volatile so that the unlocked first check sees a fully published instance.
        /// </summary>
        private static volatile FocusCache instance = null;
        private static readonly object lockHelper = new object();

        private readonly ICacheHelper cacheHelper;
        private static readonly ICacheStrategy defaultStrategy = new FocusCacheStrategy();
        /// <summary>
        /// The instance is a singleton, so a strategy loaded by one caller applies to every later
        /// AddObject in the process.
        /// </summary>
        private ICacheStrategy strategy = defaultStrategy;

        private FocusCache()
        {
            cacheHelper = new MemoryCacheHelper(new MemoryCache(new MemoryCacheOptions()));
        }

        #region 单例
        /// <summary>
        /// 获取缓存服务的唯一实例
        /// </summary>
        public static FocusCache GetCacheService()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    // The second check inside the lock stops two threads that both saw null from
                    // creating two instances.
                    if (instance == null)
                    {
                        instance = new FocusCache();
                    }
                }
            }
            return instance;
        }
        #endregion

        #region 缓存策略
        /// <summary>
        /// 载入缓存策略，之后的 AddObject 使用它的存活期，直到 LoadDefaultCacheStrategy
        /// </summary>
        public void LoadCacheStrategy(ICacheStrategy ics)
        {
            lock (lockHelper)
            {
                // Null falls back to the default, so strategy is never null when AddObject reads
                // it.
                strategy = ics ?? defaultStrategy;
            }
        }

        /// <summary>
        /// 恢复默认缓存策略（不过期）
        /// </summary>
        public void LoadDefaultCacheStrategy()
        {
            lock (lockHelper)
            {
                strategy = defaultStrategy;
            }
        }
        #endregion

        #region 存取
        /// <summary>
        /// 加入缓存对象（同名键被覆盖）
        /// </summary>
        /// <param name="xpath">缓存键，如 /Focus/SortList</param>
        /// <param name="o">缓存对象</param>
        public void AddObject(string xpath, object o)
        {
            if (string.IsNullOrEmpty(xpath))
            {
                return;
            }
            int timeout;
            lock (lockHelper)
            {
                // Copying into a local means the test and the Set call use one value even if the
                // strategy is swapped meanwhile. Example: TimeOut 30 gives a 30-minute expiry.
                timeout = strategy.TimeOut;
            }
            if (timeout > 0)
            {
                cacheHelper.Set<object>(xpath, o, TimeSpan.FromMinutes(timeout));
            }
            else
            {
                cacheHelper.Set<object>(xpath, o);
            }
        }

        /// <summary>
        /// 取回缓存对象
        /// </summary>
        /// <param name="xpath">缓存键</param>
        /// <returns>缓存对象，不存在时为 null</returns>
        public object RetrieveObject(string xpath)
        {
            if (string.IsNullOrEmpty(xpath))
            {
                return null;
            }
            return cacheHelper.Get<object>(xpath);
        }

        /// <summary>
        /// 删除缓存对象
        /// </summary>
        /// <param name="xpath">缓存键</param>
        public void RemoveObject(string xpath)
        {
            if (string.IsNullOrEmpty(xpath))
            {
                return;
            }
            cacheHelper.Delete(xpath);
        }
        #endregion
    }
}
