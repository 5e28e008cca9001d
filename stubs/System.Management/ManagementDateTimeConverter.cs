// Stand-in for WMI (Windows Management Instrumentation): DMTF date conversion.
using System.Globalization;

namespace System.Management
{
    public static class ManagementDateTimeConverter
    {
        /// <summary>
        /// Converts a DMTF date, yyyyMMddHHmmss.ffffff+UUU (UUU: minutes from UTC), to local time.
        /// Asterisks stand for unknown fields: an unknown fraction reads as 0 and an unknown
        /// offset leaves the time as it is written.
        /// </summary>
        public static DateTime ToDateTime(string dmtfDate)
        {
            if (dmtfDate == null || dmtfDate.Length != 25 || dmtfDate[14] != '.' || (dmtfDate[21] != '+' && dmtfDate[21] != '-'))
            {
                throw new ArgumentOutOfRangeException("dmtfDate");
            }
            DateTime time = DateTime.ParseExact(dmtfDate.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            string fraction = dmtfDate.Substring(15, 6);
            if (fraction.IndexOf('*') < 0)
            {
                time = time.AddTicks(long.Parse(fraction, CultureInfo.InvariantCulture) * 10);
            }
            string offset = dmtfDate.Substring(22, 3);
            if (offset.IndexOf('*') < 0)
            {
                int minutes = int.Parse(offset, CultureInfo.InvariantCulture) * (dmtfDate[21] == '-' ? -1 : 1);
                time = DateTime.SpecifyKind(time.AddMinutes(-minutes), DateTimeKind.Utc).ToLocalTime();
            }
            return time;
        }
    }
}
