/*
 * Wraps one StackExchange.Redis connection and database behind ICacheHelper. The instance is built
 * once through CreateCache and then reached through Instance. Values are written as JSON text
 * through JsonHelper and read back by deserializing into the requested type. Every key except lock
 * keys is prefixed with the ClientName from the connection options. Most operations come in both
 * sync and async forms, and the interface's Lock and UnLock throw while the public async pair
 * takes and releases Redis locks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using StackExchange.Redis;

namespace Focus.Cache
{
    /// <summary>
    /// Redis 分布式缓存助手
    /// </summary>
    public class RedisCacheHelper : ICacheHelper
    {
        /// <summary>
        /// Holds the single shared instance; it stays null until CreateCache first runs.
        /// </summary>
        private static RedisCacheHelper _rediscache = null;
        private static readonly object _object = new object();
        /// <summary>
        /// Public, so callers can run any command directly; keys used that way get no prefix unless
        /// the caller adds it.
        /// </summary>
        public IDatabase _cache;
        ConnectionMultiplexer _connection;
        private readonly string _instance;
        /// <summary>
        /// Lock owner token: the machine name and a number new to each process, so another process
        /// on the same host cannot release this one's lock.
        /// </summary>
        private readonly string _lockOwner = Environment.MachineName + ":" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Private, so CreateCache is the only way to build an instance.
        /// </summary>
        private RedisCacheHelper(ConfigurationOptions options, int database = 0)
        {
            _connection = ConnectionMultiplexer.Connect(options);
            _cache = _connection.GetDatabase(database);
            // This becomes the prefix for every non-lock key; a null ClientName interpolates as
            // empty text, so keys then go unprefixed.
            _instance = options.ClientName;
        }
        /// <summary>
        /// Double-checked locking means only the first call connects; later calls return that same
        /// instance and ignore their options and database arguments.
        /// </summary>
        public static RedisCacheHelper CreateCache(ConfigurationOptions options, int database = 0)
        {
            if (_rediscache == null)
            {
                lock (_object)
                {
                    if (_rediscache == null)
                    {
                        _rediscache = new RedisCacheHelper(options, database);
                    }
                }
            }
            return _rediscache;
        }
        /// <summary>
        /// Returns null if CreateCache has not been called yet.
        /// </summary>
        public static RedisCacheHelper Instance => _rediscache;

        /// <summary>
        /// 存在类
        /// </summary>
        public bool Exists(string key)
        {
            return _cache.KeyExists($"{_instance}{key}");
        }
        /// <summary>
        /// 异步存在
        /// </summary>
        public async Task<bool> ExistsAsync(string key)
        {
            return await _cache.KeyExistsAsync($"{_instance}{key}");
        }
        /// <summary>
        /// 原子操作+1
        /// </summary>
        public async Task<long> StringIncrement(string key)
        {
            // Redis treats a missing key as 0, so the first increment returns 1; a stored value
            // that is not an integer makes the call fail.
            return await _cache.StringIncrementAsync($"{_instance}{key}");
        }
        /// <summary>
        /// Atomically adds num to the stored value and returns the new value.
        /// </summary>
        public async Task<long> StringIncrement(string key,long num=1)
        {
            return await _cache.StringIncrementAsync($"{_instance}{key}", num);
        }

        /// <summary>
        /// 存储数据
        /// </summary>
        public void Set<T>(string key, T value)
        {
            // A plain SET like this also drops any expiry the key already had.
            _cache.StringSet($"{_instance}{key}", JsonHelper.SerializeJson(value));
        }
        /// <summary>
        /// 异步存储数据
        /// </summary>
        public async Task SetAsync<T>(string key, T value)
        {
            await _cache.StringSetAsync($"{_instance}{key}", JsonHelper.SerializeJson(value));
        }
        /// <summary>
        /// 存储数据
        /// </summary>
        public void Set<T>(string key, T value, TimeSpan t)
        {
            // The value t becomes the key's time-to-live, replacing any earlier one.
            _cache.StringSet($"{_instance}{key}", JsonHelper.SerializeJson(value), t);
        }
        /// <summary>
        /// 异步存储数据
        /// </summary>
        public async Task SetAsync<T>(string key, T value, TimeSpan t)
        {
            await _cache.StringSetAsync($"{_instance}{key}", JsonHelper.SerializeJson(value), t);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public T Get<T>(string key)
        {
            // This takes three round trips: an existence check, a read compared with null, and a
            // second read for the value. A missing key, a null value or text that will not
            // deserialize each give default(T).
            if (_cache.KeyExists($"{_instance}{key}"))
                if (_cache.StringGet($"{_instance}{key}") != RedisValue.Null)
                {
                    var str = _cache.StringGet($"{_instance}{key}");
                    try
                    {
                        return JsonHelper.DeserializeJson<T>(str);
                    }
                    catch
                    {
                        // Only the sync path logs the key and raw text of a failed
                        // deserialization.
                        Console.WriteLine("异常错误：" + key + ">>" + str);
                        return default(T);
                    }

                }
                else
                    return default(T);
            else
                return default(T);
        }
        /// <summary>
        /// 异步获取数据
        /// </summary>
        public async Task<T> GetAsync<T>(string key)
        {
            // This follows the same flow as Get, except that a deserialization failure is
            // swallowed without logging.
            if (await _cache.KeyExistsAsync($"{_instance}{key}"))
                if (await _cache.StringGetAsync($"{_instance}{key}") != RedisValue.Null)
                {
                    var str = await _cache.StringGetAsync($"{_instance}{key}");
                    try
                    {
                        return JsonHelper.DeserializeJson<T>(str);
                    }
                    catch
                    {
                        return default;
                    }

                }
                else
                    return default;
            else
                return default;
        }
      
        /// <summary>
        /// Lock keys get no client-name prefix; the lock owner is this process's _lockOwner, so threads
        /// of one process share it (UnLock takes only the key).
        /// </summary>
        public async Task<bool> Lock(string key, TimeSpan span)
        {
            // The call returns false while another owner holds the key; the lock lapses after span
            // even if it is never released.
            return await _cache.LockTakeAsync(key, _lockOwner, span);
        }
        public async Task<bool> UnLock(string key)
        {
            // Release succeeds only while the stored value still equals _lockOwner, so a lock that
            // has expired and been taken by another owner is left alone.
            return await _cache.LockReleaseAsync(key, _lockOwner);
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        public void Delete(string key)
        {
            _cache.KeyDelete($"{_instance}{key}");
        }
        /// <summary>
        /// 异步删除数据
        /// </summary>
        public async Task DeleteAsync(string key)
        {
            await _cache.KeyDeleteAsync($"{_instance}{key}");
        }
        /// <summary>
        /// 设置过期时间
        /// </summary>
        public void Expire(string key, DateTime dateTime)
        {
            // This sets an absolute expiry time; on a missing key Redis changes nothing, and the
            // bool result is discarded.
            _cache.KeyExpire($"{_instance}{key}", dateTime);
        }

        public void Expire(string key, TimeSpan timeSpan)
        {
            // This sets a relative time-to-live counted from now, replacing any earlier expiry.
            _cache.KeyExpire($"{_instance}{key}", timeSpan);
        }

        public void HashSet(string key, string hashKey, object hashValue)
        {
            // The field is stored as JSON so that HashGet can deserialize it into any requested
            // type.
            var _hashValue = JsonHelper.SerializeJson(hashValue);
            _cache.HashSet($"{_instance}{key}", hashKey, _hashValue);
        }

        /// <summary>
        /// A missing field comes back as a null RedisValue and gives default(T).
        /// </summary>
        public T HashGet<T>(string key, string hashKey)
        {
            var _hashRedisValue = _cache.HashGet($"{_instance}{key}", hashKey);
            if (_hashRedisValue.IsNull)
                return default(T);
            // Unlike Get, there is no catch here, so malformed JSON throws to the caller.
            return JsonHelper.DeserializeJson<T>(_hashRedisValue);
        }

        public bool HashExists(string key, string hashKey)
        {
            // A missing key or a missing field gives false.
            return _cache.HashExists($"{_instance}{key}", hashKey);
        }

        public void HashDelete(string key, string hashKey)
        {
            // Redis deletes the whole key once its last field is removed; a missing field or key
            // is a no-op.
            _cache.HashDelete($"{_instance}{key}", hashKey);
        }

        /// <summary>
        /// These are explicit interface members, so a caller holding ICacheHelper gets these
        /// throwing versions, while one holding RedisCacheHelper gets the async Lock and UnLock.
        /// </summary>
        bool ICacheHelper.Lock(string key, TimeSpan span)
        {
            throw new NotSupportedException();
        }

        bool ICacheHelper.UnLock(string key)
        {
            throw new NotSupportedException();
        }
    }
}
