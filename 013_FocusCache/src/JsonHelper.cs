using Newtonsoft.Json;
using System;

namespace Focus.Cache
{
    public class JsonHelper
    {
        public static string SerializeJson(object data)
        {
            return JsonConvert.SerializeObject(data);
        }

        public static T DeserializeJson<T>(string json)
        {
            // Throws on malformed JSON; callers decide whether to catch.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Milliseconds from the Unix epoch (1970-01-01 UTC), after taking eight hours off the input,
        /// so a UTC+8 local time lines up with the UTC start.
        /// </summary>
        public static long ConvertToTimeStamp(DateTime time)
        {
            /// 时间戳的开始时间
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            /// 计算时间差
            return (Int64)(time.AddHours(-8) - startTime).TotalMilliseconds;
        }
    }
}
