/*
 * Keeps one shared, static offset between device time and server time, so that every clock read in
 * the game follows the server. Sync or SyncGMT stores three things: the server timestamp in
 * milliseconds since 1970, the Unity realtime at that moment, and the gap in seconds between
 * server time and the device UTC clock. Now and UtcNow add that gap to the device clock.
 * GetSystemTimeLong instead counts forward from the stored stamp by elapsed realtime. Until a sync
 * runs, the gap and the offset are zero, so the values follow the device clock.
 */
using System;
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// 统一管理跟时间相关的操作
    /// </summary>
    public static class SyncTime
    {
        #region 属性
        /// <summary>
        /// 当前设备的UTC时区
        /// </summary>
        private static int m_GmtHour;
        /// <summary>
        /// 服务器与设备当前时间差
        /// </summary>
        private static double m_DeltaTime;
        /// <summary>
        /// 服务器时间
        /// </summary>
        private static double m_ServerTime;
        /// <summary>
        /// 获取服务器时间时当前的时间
        /// </summary>
        private static double m_ValidStartGameTime;
        /// <summary>
        /// 当前UTC时间（system.DateTime）
        /// </summary>
        /// <value>The UTC now.</value>
        public static DateTime UtcNow { get { return DateTime.UtcNow.AddSeconds(m_DeltaTime).AddHours(-m_GmtHour); } }
        /// <summary>
        /// 当前本地时间（system.DateTime）
        /// </summary>
        /// <value>The now.</value>
        public static DateTime Now { get { return DateTime.UtcNow.AddSeconds(m_DeltaTime); } }
        /// <summary>
        /// 获取当前GMT时间，精确到日
        /// </summary>
        /// <value>The today.</value>
        public static DateTime UtcToday { get { return UtcNow.AddTicks(-UtcNow.TimeOfDay.Ticks); } }
        /// <summary>
        /// 获取当前本地时间，精确到日
        /// </summary>
        /// <value>The today.</value>
        public static DateTime Today { get { return Now.AddTicks(-Now.TimeOfDay.Ticks); } }
        #endregion
        #region 方法
        /// <summary>
        /// 同步服务器时间
        /// </summary>
        public static void Sync(long time)
        {
            // The realtime reading is stored so that GetSystemTimeLong can add the time elapsed
            // since this sync to the server stamp.
            m_ValidStartGameTime = Time.realtimeSinceStartup;
            // Sync leaves m_GmtHour unchanged, so Now becomes server UTC and UtcNow still
            // subtracts any hour offset set earlier.
            m_DeltaTime = (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).AddMilliseconds(time) - DateTime.UtcNow).TotalSeconds;
            m_ServerTime = time;
        }

        public static void SyncGMT(int gmtHour, long time)
        {
            m_GmtHour = gmtHour;
            m_ValidStartGameTime = Time.realtimeSinceStartup;
            // Server UTC is shifted by the offset before the gap is taken, so Now reads server
            // time in that zone and UtcNow shifts it back. For example, with an offset of 8 and a
            // device clock that matches the server, the gap is 28800 seconds.
            var currentTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).AddMilliseconds(time).AddHours(m_GmtHour);
            m_DeltaTime = (currentTime - DateTime.UtcNow).TotalSeconds;
            m_ServerTime = time;
            // The third value is gmtHour*3600 minus the gap. It is 0 when the device clock matches
            // the server and otherwise shows the drift in seconds.
            Debug.Log(string.Format("System time synced!\nCurrent Time {0} {1}\t Time Delta: {2}\nServerTStamp: {4} TimeStamp: {3}",
                Now.ToLongDateString(), Now.ToLongTimeString(), gmtHour * 3600 - (int)m_DeltaTime, GetSystemTimeStampUTC(), m_ServerTime));
        }

        public static TimeSpan GetLeftTime(long validTimeStamp)
        {
            var serverExpiratTime = new DateTime(1970, 1, 1);
            serverExpiratTime = serverExpiratTime.AddMilliseconds(validTimeStamp);
            var diff = UtcNow;
            // The result is negative once the expiry stamp has passed.
            var left = serverExpiratTime.Subtract(diff);
            return left;
        }

        /// <summary>
        /// 获取当前UTC时间戳(long)
        /// </summary>
        public static long GetSystemTimeLong()
        {
            // Elapsed realtime is converted from seconds to milliseconds, which keeps this value
            // independent of changes to the device clock. Before any sync, it is just the
            // milliseconds since startup.
            var flag = (long)(m_ServerTime + (Time.realtimeSinceStartup - m_ValidStartGameTime) * 1000.0);
            return flag;
        }
        /// <summary>
        /// 获取当前GMT时间戳(long)
        /// </summary>
        public static long GetSystemTimeStampUTC()
        {
            return (long)(UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).TotalMilliseconds;
        }

        public static long GetSystemTimeStampLocal()
        {
            return (long)(Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).TotalMilliseconds;
        }
        /// <summary>
        /// 将时间戳转换为本地日期字符串
        /// </summary>
        public static string TimeStampToLocalDateString(long time)
        {
            // Shifts Now by the gap between the given stamp and the current local stamp. A stamp
            // 86400000 ms ahead gives tomorrow's date.
            return Now.AddMilliseconds(time - GetSystemTimeStampLocal()).ToString("yyyy-MM-dd");
        }

        public static int GetDaysofCurrentMonth()
        {
            return DateTime.DaysInMonth(Now.Year,Now.Month);
        }
        /// <summary>
        /// 将DateTime转换为UTC时间戳
        /// </summary>
        public static long UTCToTimeStamp(this DateTime time)
        {
            return (long)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).TotalMilliseconds;
        }
        /// <summary>
        /// 将DateTime转换为本地时间戳
        /// </summary>
        public static long LocalToTimeStamp(this DateTime time)
        {
            return (long)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).AddHours(-m_GmtHour)).TotalMilliseconds;
        }

        public static DateTime TimeStampToUTC(this long _timeStamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).AddMilliseconds(_timeStamp);
        }

        public static DateTime TimeStampToLocal(this long _timeStamp)
        {
            // Adds the offset set by SyncGMT to the UTC reading of the stamp.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).AddMilliseconds(_timeStamp).AddHours(m_GmtHour);
        }
        #endregion
    }
}
