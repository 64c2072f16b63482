/*
 * Makes random GUID text and joins any number of objects into one string, with a separator between
 * neighbours.
 */
using System;
using System.Linq;
using System.Text;

namespace ElleVan
{
    public class StringUtil
    {
        public static String getGuidStr()
        {
            return Guid.NewGuid().ToString();
        }

        public static String concat(String separator, params Object[] objList)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < objList.Length; i++)
			{
                // The separator goes only between items, so ("-", 1, 2, 3) gives "1-2-3" and no
                // items give an empty string.
                if (i > 0)
                {
                    sb.Append(separator);
                }
                sb.Append(objList[i]);
			}
            
            return sb.ToString();
        }
    }
}
