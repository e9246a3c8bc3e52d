/*
 * Derives a short key from a calendar date, so the same date always yields the same key whatever
 * the time of day.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace AvTimedKeyGen
{
	public class AvTkg
	{

        /// <summary>
        /// Return a key string for a given date
        /// </summary>
        /// <returns></returns>
        public static string GenerateKey(DateTime dtKey)
        {
            // Only the date part is formatted, so any two times on the same day give the same key.
            string strKeyHolder = dtKey.ToString("yyyy-MM-dd");

            UnicodeEncoding enc = new UnicodeEncoding();
            byte[] baEntropy = enc.GetBytes(strKeyHolder);

            SHA1Managed sha1GenKey = new SHA1Managed();

            byte[] outbytes = sha1GenKey.ComputeHash(baEntropy);

            // format output string
            StringBuilder        sb = new StringBuilder(256);
            // Takes the first four of the twenty hash bytes as two-digit hex, with a dash before
            // the third, then upper-cases the result: eight hex digits in two groups of four, nine
            // characters in all.
            for (int bin0 = 0; bin0 < 4; bin0++)
            {
                if ((bin0 > 0) && (bin0%2 == 0))
                    sb.Append('-');
                sb.AppendFormat("{0:x02}", outbytes.GetValue(bin0));
            }
            return sb.ToString().ToUpper();
        }
	}
}
