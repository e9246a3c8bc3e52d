using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using WinCom2BLL;

namespace WinCom2
{
	/// <summary>
	/// Orders the items of a file list by the column in SortColumn, in the order the list view's
	/// Sorting gives: sizes and dates by value, names and types as text. Folders stay ahead of
	/// files either way, and equal values fall back to the name. Local items carry a FileSystemInfo in Tag, remote ones an IFileDescription.
	/// </summary>
	public class FileListItemComparer : IComparer
	{
		private ListView	mListView;
		private bool		mIsLocal;
		private int			mNameColumn;
		private int			mSizeColumn;
		private int			mDateColumn;
		private int			mSortColumn;

		public FileListItemComparer(ListView listView, bool isLocal, int nameColumn, int sizeColumn, int typeColumn, int dateColumn)
		{
			mListView	= listView;
			mIsLocal	= isLocal;
			mNameColumn	= nameColumn;
			mSizeColumn	= sizeColumn;
			mDateColumn	= dateColumn;
			mSortColumn	= nameColumn;
		}

		public int SortColumn
		{
			get { return mSortColumn; }
			set { mSortColumn = value; }
		}

		public int Compare(object x, object y)
		{
			ListViewItem itemX = (ListViewItem)x;
			ListViewItem itemY = (ListViewItem)y;
			bool folderX = IsFolder(itemX);
			if (folderX != IsFolder(itemY))
				return folderX ? -1 : 1;

			int result;
			if (mSortColumn == mSizeColumn)
				result = GetSize(itemX).CompareTo(GetSize(itemY));
			else if (mSortColumn == mDateColumn)
				result = GetDate(itemX).CompareTo(GetDate(itemY));
			else
				result = String.Compare(GetText(itemX, mSortColumn), GetText(itemY, mSortColumn), true);
			if (result == 0 && mSortColumn != mNameColumn)
				result = String.Compare(GetText(itemX, mNameColumn), GetText(itemY, mNameColumn), true);

			return (mListView.Sorting == SortOrder.Descending) ? -result : result;
		}

		private bool IsFolder(ListViewItem item)
		{
			if (mIsLocal)
				return item.Tag is DirectoryInfo;
			IFileDescription description = item.Tag as IFileDescription;
			return description != null && description.IsFolder;
		}

		private ulong GetSize(ListViewItem item)
		{
			if (mIsLocal)
			{
				FileInfo file = item.Tag as FileInfo;
				return (file != null) ? (ulong)file.Length : 0;
			}
			IFileDescription description = item.Tag as IFileDescription;
			return (description != null) ? description.Size : 0;
		}

		private DateTime GetDate(ListViewItem item)
		{
			if (mIsLocal)
			{
				FileSystemInfo info = item.Tag as FileSystemInfo;
				return (info != null) ? info.LastWriteTime : DateTime.MinValue;
			}
			IFileDescription description = item.Tag as IFileDescription;
			return (description != null) ? description.Date : DateTime.MinValue;
		}

		private static string GetText(ListViewItem item, int column)
		{
			return (column < item.SubItems.Count) ? item.SubItems[column].Text : "";
		}
	}
}
