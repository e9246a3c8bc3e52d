/*
 * Orders ListView rows by the text of one subitem column, for use as an IComparer. Column 0 is
 * compared as unsigned integers, column 2 as floats, and any other column as strings. If parsing
 * fails, it falls back to string comparison, and descending order negates the result.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;

namespace ChannelPlan
{
	public class ChannelListSorter : IComparer  
	{
		private  int mSortColumn = 0;
	
		private  SortOrder mSorting = SortOrder.Ascending;

		public ChannelListSorter ()
		{
		}

		public int SortColumn
		{
			get { return  mSortColumn; }
			set { mSortColumn = value; }
		}

		public SortOrder Sorting
		{
			get { return mSorting; }
			set { mSorting = value; }
		}

		public int Compare (Object x, Object y)  
		{
			// None treats every pair as equal, so the sort imposes no order of its own.
			if (mSorting == SortOrder.None)
				return 0;
			int lCompareResult = 0;

			string lItemX = ((ListViewItem) x).SubItems[mSortColumn].Text;
			string lItemY = ((ListViewItem) y).SubItems[mSortColumn].Text;
			try
			{
                switch (mSortColumn)
                {
                    case 0:
                        // Ui32 comparison for DX: 
                        lCompareResult = UInt32.Parse(lItemX).CompareTo(UInt32.Parse(lItemY));
                        break;
                    case 2:
                        // Float comparison for LCN:
                        float lFloatX = float.Parse(lItemX);
                        float lFloatY = float.Parse(lItemY);
                        lCompareResult = lFloatX.CompareTo(lFloatY);
                        break;
                    case 1:
                    default:
                        lCompareResult = lItemX.CompareTo(lItemY);
                        break;
                }
			}
			catch (Exception aEx)
			{
                Debug.WriteLine("Exception in ChannelListSorter.Compare: " + aEx.ToString());
				// For example, "12" against "abc" in column 0 throws during parsing, so that pair
				// is compared as strings instead.
				try 
				{
					lCompareResult = lItemX.CompareTo(lItemY);
				}
				catch (Exception) { }
			}


			// In descending order the sign flips, so a pair ranked negative when ascending ranks
			// positive.
			if (mSorting == SortOrder.Ascending)
				return lCompareResult;
			else
				return -lCompareResult;
		}
	}
}
