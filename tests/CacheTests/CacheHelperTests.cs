/*
 * Tests the two cache helpers directly, with no web site involved: the in-memory one over
 * Microsoft.Extensions.Caching.Memory and the Redis one over StackExchange.Redis. It also checks
 * the timestamp conversion in JsonHelper. The Redis test starts its own redis-server process on a
 * fixed port, waits until that port accepts connections, and kills the process when it is done.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Focus.Cache;
using Microsoft.Extensions.Caching.Memory;
using StackExchange.Redis;
using Xunit;

namespace Focus.Tests
{
    public class CacheHelperTests
    {
        [Fact]
        public void MemoryCacheStoresExpiresAndDeletes()
        {
            var cache = new MemoryCacheHelper(new MemoryCache(new MemoryCacheOptions()));
            var value = new[] { 1, 2, 3 };
            cache.Set("list", value);
            // Assert.Same shows that the memory helper returns the very array it stored, not a
            // copy.
            Assert.Same(value, cache.Get<int[]>("list"));

            cache.HashSet("user", "name", "管理员");
            Assert.Equal("管理员", cache.HashGet<string>("user", "name"));
            cache.HashDelete("user", "name");
            Assert.False(cache.HashExists("user", "name"));

            // A 50 ms lifetime and a 200 ms wait leave a wide margin before checking that the
            // entry is gone.
            cache.Set("short", "x", TimeSpan.FromMilliseconds(50));
            Thread.Sleep(200);
            Assert.False(cache.Exists("short"));

            cache.Delete("list");
            Assert.False(cache.Exists("list"));

            // 多个线程同时往同一个键写哈希项，一项也不能丢
            Parallel.For(0, 20000, i => cache.HashSet("online" + i % 20, "u" + i, i));
            for (int i = 0; i < 20000; i++)
                Assert.Equal(i, cache.HashGet<int>("online" + i % 20, "u" + i));
        }

        [Fact]
        public void TimeStampIsUnixMillisecondsOfABeijingTime()
        {
            // The local time is read as UTC+8, eight hours ahead, so it lands on the UTC midnight
            // 1577836800 seconds after the epoch, returned as milliseconds.
            Assert.Equal(1577836800000L, JsonHelper.ConvertToTimeStamp(new DateTime(2020, 1, 1, 8, 0, 0)));
        }

        [Fact]
        public void RedisCacheRoundTripsThroughJson()
        {
            const int port = 16379;
            // With no snapshots and no append-only file, nothing persists after the process is
            // killed.
            using (var redis = Process.Start(new ProcessStartInfo("redis-server", "--port " + port + " --bind 127.0.0.1 --save \"\" --appendonly no")
            { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    WaitForPort(port);
                    var options = new ConfigurationOptions { ClientName = "focus" };
                    options.EndPoints.Add("127.0.0.1", port);
                    var cache = RedisCacheHelper.CreateCache(options);

                    cache.Set("sort", new SortItem { Id = 7, Name = "新闻中心" });
                    var back = cache.Get<SortItem>("sort");
                    Assert.Equal(7, back.Id);
                    Assert.Equal("新闻中心", back.Name);
                    // The stored key is the client name followed by the given key.
                    Assert.True(cache._cache.KeyExists("focussort"));

                    cache.HashSet("online", "admin", 3);
                    Assert.Equal(3, cache.HashGet<int>("online", "admin"));

                    // 同一台机器上另一个进程持有的锁，本进程不能释放
                    Assert.True(cache._cache.LockTake("job", Environment.MachineName, TimeSpan.FromMinutes(1)));
                    // UnLock does not release the lock taken above, and the key stays in place.
                    Assert.False(cache.UnLock("job").Result);
                    Assert.True(cache._cache.KeyExists("job"));

                    // After expiry, Exists reports the entry missing and Get returns null.
                    cache.Expire("sort", TimeSpan.FromMilliseconds(100));
                    Thread.Sleep(400);
                    Assert.False(cache.Exists("sort"));
                    Assert.Null(cache.Get<SortItem>("sort"));
                }
                finally
                {
                    redis.Kill();
                }
            }
        }

        /// <summary>
        /// Tries up to 100 times, 100 ms apart (about ten seconds), before giving up.
        /// </summary>
        static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (var c = new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("redis-server did not start");
        }

        public class SortItem
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }
    }
}
