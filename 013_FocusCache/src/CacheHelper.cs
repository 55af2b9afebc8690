/*
 * Keeps static references to a Redis-backed helper and a memory-backed helper.
 */
namespace Focus.Cache
{
    public class CacheHelper
    {
        static RedisCacheHelper _redis;
        static MemoryCacheHelper _memory;
    }
}
