/*
 * Declares the cache contract that the memory-backed and Redis-backed helpers implement: keyed get
 * and set with optional expiry, removal, expiry changes, named fields inside one key, and a lock
 * pair.
 */
using System;

namespace Focus.Cache
{
    public interface ICacheHelper
    {
        /// <summary>
        /// 是否存在缓存
        /// </summary>
        bool Exists(string key);

        /// <summary>
        /// 设置缓存
        /// </summary>
        void Set<T>(string key, T value);

        /// <summary>
        /// 设置缓存
        /// </summary>
        void Set<T>(string key, T value, TimeSpan t);

        /// <summary>
        /// 获取缓存
        /// </summary>
        T Get<T>(string key);
        /// <summary>
        /// 删除缓存
        /// </summary>
        void Delete(string key);
        /// <summary>
        /// Both shown implementations throw NotSupportedException here; the Redis helper offers
        /// async Lock and UnLock outside this interface.
        /// </summary>
        bool Lock(string key, TimeSpan span);

        bool UnLock(string key);
        /// <summary>
        /// 设置过期时间
        /// </summary>
        void Expire(string key, DateTime dateTime);

        void Expire(string key, TimeSpan timeSpan);

        /// <summary>
        /// Writes one field inside the value stored under key; HashGet, HashExists and HashDelete
        /// address that same key and field pair.
        /// </summary>
        void HashSet(string key, string hashKey, object hashValue);

        T HashGet<T>(string key, string hashKey);

        bool HashExists(string key, string hashKey);

        void HashDelete(string key, string hashKey);
    }
}
