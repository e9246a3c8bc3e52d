/*
 * Orders TSD writers by Identifier ignoring case, then by Time with the earliest first.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace MelneVel.AvTSDExport
{
    public class TSDTracesComparer : IComparer
    {
        public TSDTracesComparer()
        {
        }
        #region IComparer Members

        public int Compare(object x, object y)
        {
            try
            {
                ITSDWriter w1 = (ITSDWriter)x;
                ITSDWriter w2 = (ITSDWriter)y;

                int Result = String.Compare(w1.Identifier, w2.Identifier, true);
                if (Result == 0)
                {
                    // Math.Sign reduces the long tick difference to -1, 0 or 1, so the int result
                    // is never truncated.
                    Result = Math.Sign((w1.Time - w2.Time).Ticks);
                }
                return Result;
            }
            catch (Exception)
            {
                // Any failure, such as an object that is not an ITSDWriter, makes the pair compare
                // as equal.
                return 0;
            }

        }

        #endregion
    }
}
