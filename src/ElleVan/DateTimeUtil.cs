/*
 * Static helpers that read the current time, parse text into a UTC DateTime, and format a DateTime
 * as an XML Schema UTC string.
 */
using System;
using System.Globalization;
using System.Xml;

namespace ElleVan
{
    public class DateTimeUtil
    {
        public static DateTime getCurrUtc()
        {
            return DateTime.UtcNow;
        }

        public static DateTime getCurrLocalDateTime()
        {
            return DateTime.Now;   
        }

        public static DateTime strToUtcDateTime(String str)
        {
            // A string carrying an offset is shifted to UTC, so "10:00+02:00" gives 08:00.
            return DateTime.Parse(str, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        public static String dateTimeToRFC(DateTime datetime)
        {
            // Local values are converted to UTC before formatting.
            return XmlConvert.ToString(datetime, XmlDateTimeSerializationMode.Utc);
        }
    }
}
