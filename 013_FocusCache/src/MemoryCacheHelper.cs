using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;

namespace Focus.Cache
{
    /// <summary>
    /// 内存缓存
    /// </summary>
    public class MemoryCacheHelper : ICacheHelper
    {
        /// <summary>
        /// Values are kept as the objects given, not JSON, so Get&lt;T&gt; needs the stored type to
        /// match T.
        /// </summary>
        private readonly IMemoryCache _cache;
        private static readonly object _object = new object();
        public MemoryCacheHelper(IMemoryCache cache)
        {
            _cache = cache;
        }

        public bool Exists(string key)
        {
            return _cache.TryGetValue(key, out _);
        }

        public T Get<T>(string key)
        {
            return _cache.Get<T>(key);
        }

        public void Set<T>(string key, T value)
        {
            _cache.Set(key, value);
        }

        public void Set<T>(string key, T value, TimeSpan t)
        {
            _cache.Set(key, value, t);
        }

        public void Delete(string key)
        {
            _cache.Remove(key);
        }

        public void Expire(string key, DateTime dateTime)
        {
            // Rewrites the entry with the new absolute expiry; a missing key is stored as null
            // rather than skipped.
            var _value = _cache.Get(key);
            _cache.Set(key, _value, dateTime);
        }

        public void Expire(string key, TimeSpan timeSpan)
        {
            var _value = _cache.Get(key);
            _cache.Set(key, _value, timeSpan);
        }

        public void HashSet(string key, string hashKey, object hashValue)
        {
            // The whole dictionary is read, changed and stored again under one lock, so two callers
            // on one key cannot lose an update.
            lock (_object)
            {
                var _dic = _cache.Get<Dictionary<string, object>>(key) ?? new Dictionary<string, object>();
                if (_dic.ContainsKey(hashKey))
                {
                    _dic[hashKey] = hashValue;
                }
                else
                {
                    _dic.Add(hashKey, hashValue);
                }

                // Stored with no expiry, so an earlier Expire on this key no longer applies.
                _cache.Set(key, _dic);
            }
        }

        /// <summary>
        /// 获取要缓存字典里的指定键值
        /// </summary>
        /// <param name="key">缓存的key</param>
        /// <param name="hashKey">hash key</param>
        public T HashGet<T>(string key, string hashKey)
        {
            // Returns default when the key is absent; a stored value that is not T
            // throws on the cast.
            lock (_object)
            {
                var _dic = _cache.Get<Dictionary<string, object>>(key);
                if (_dic != null && _dic.ContainsKey(hashKey))
                {
                    return (T)_dic[hashKey];
                }
            }
            return default(T);
        }

        /// <summary>
        /// 判断指定缓存，字典里是否存在指定的key
        /// </summary>
        public bool HashExists(string key, string hashKey)
        {
            // Returns false when the key is absent.
            lock (_object)
            {
                var _dic = _cache.Get<Dictionary<string, object>>(key);
                return _dic != null && _dic.ContainsKey(hashKey);
            }
        }

        /// <summary>
        /// 删除要缓存字典里的指定键值
        /// </summary>
        public void HashDelete(string key, string hashKey)
        {
            // Changes the cached dictionary in place, under the same lock as HashSet, so no Set is
            // needed; does nothing when the key is absent.
            lock (_object)
            {
                var _dic = _cache.Get<Dictionary<string, object>>(key);
                if (_dic != null && _dic.ContainsKey(hashKey))
                {
                    _dic.Remove(hashKey);
                }
            }
        }

        /// <summary>
        /// Locking is not offered in memory; both calls always throw.
        /// </summary>
        public bool Lock(string key, TimeSpan span)
        {
            throw new NotSupportedException();
        }

        public bool UnLock(string key)
        {
            throw new NotSupportedException();
        }
    }
}
