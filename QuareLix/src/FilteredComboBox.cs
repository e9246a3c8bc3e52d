/*
 * Drop-down combo box that narrows its item list as the user types, keeping items whose text
 * contains the typed characters, ignoring case. Removed items are stored with their former
 * positions, so the full list can be put back before the next filter runs or when a selection is
 * committed. Selection changes and list navigation keys set a flag that makes the following text
 * change skip filtering.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace QuareLix
{
	public class FilteredComboBox : ComboBox
	{
		#region Private attributes
		
		private class FilteredOutItem
		{
			public int		IndexInList;
			public Object	Item;

			public FilteredOutItem()
			{
				IndexInList = -1;
				Item = null;
			}

			public FilteredOutItem(int indexInList, Object item) : this()
			{
				IndexInList = indexInList;
				Item = item;
			}

			public override string ToString()
			{
				return Item.ToString();
			}
		}

		private const string NoMatch = "No match found";

		private System.Collections.ArrayList	mFilteredOutItems = new System.Collections.ArrayList();

		private bool							mShowNoMatch = true;
		
		private bool							mDoNextFiltering = true;

		private bool							mFilteringInProcess = false;
		
		private bool							mLockText = false;
		#endregion Private attributes

		
		public FilteredComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDown;
		}
		#region Public attributes
		public bool TextLocked
		{
			get	{ return mLockText; }
		}


		public bool ShowNoMatch
		{
			get	{ return mShowNoMatch; }
			set
			{
				if (ShowNoMatch != value) 
				{
					mShowNoMatch = value;
				}
			}
		}
		#endregion Public attributes
		
		
		#region Private methods

		/// <summary>
		/// Restores the original list to the control
		/// </summary>
		private void RestoreOriginalList()
		{
			Items.Remove(NoMatch);

			if (mFilteredOutItems.Count > 0)
			{
				// Items go back in the order they were recorded, which is ascending index, so each
				// insert lands where it stood in the full list.
				foreach(FilteredOutItem foi in mFilteredOutItems)
				{
					Items.Insert(foi.IndexInList, foi.Item);
				}
				mFilteredOutItems.Clear();
			}
		}



		/// <summary>
		/// Removes all the entries that do not match with the given filter
		/// </summary>
		/// <param name="filter">Characters to look for in the list's items</param>
		private void ReduceList(string filter)
		{
			// Filtering always starts from the full list, so recorded indices refer to it. For
			// example, with apple, banana and cherry and the filter an, apple at 0 and cherry at 2
			// are recorded and removed, leaving banana.
			RestoreOriginalList();
			for(int li = 0; li < Items.Count; li++)
			{
				Object o = Items[li];
				string content = o.ToString();
				int index = content.ToLower().IndexOf(filter.ToLower());
			
				if (index < 0)
				{
					mFilteredOutItems.Add(new FilteredOutItem(li, o));
				}
			}

			// Removal is a second pass because deleting inside the first loop would shift the
			// indices still being read.
			foreach(FilteredOutItem foi in mFilteredOutItems)
			{
				if (Items.Contains(foi.Item))
				{
					Items.Remove(foi.Item);
				}
			}

			if (Items.Count == 0 && ShowNoMatch)
			{
				Items.Add(NoMatch);
			}
		}
		
		/// <summary>
		/// Selects the closer item to the given filter. Closer means the item with
		/// less index with relation to the entry index.
		/// </summary>
		private void SelectCloserItem()
		{
			int closerIndex = 0;
			int selectedIndex = -1;
			int currentIndex = -1;
			for(int li = 0; li < Items.Count; li++)
			{
				string item = Items[li].ToString();
				currentIndex = item.IndexOf(Text);
				if (currentIndex >= 0 && 
					currentIndex < closerIndex)
				{
					closerIndex = currentIndex;
					selectedIndex = li;
				}
			}

			if (selectedIndex >= 0)
			{
				base.SelectedIndex = selectedIndex;
			}
		}
		
		/// <summary>
		/// Applies a filter (a string with characters) to the control
		/// </summary>
		/// <param name="filter"></param>
		private void ApplyFilter(string filter)
		{
			// Changing items and Text below raises OnTextChanged again, and this flag stops that
			// nested call from starting another filter.
			if (!mFilteringInProcess)
			{
				mFilteringInProcess = true;

				mLockText = true;


				string copyText = Text;
				int  copySelectionStart = SelectionStart;

				BeginUpdate();
				
				ReduceList(filter);
			
				if (DroppedDown)
				{
					DroppedDown = false;
				}
				DroppedDown = true;
			
				mLockText = false;
				
				// Text is written back only after the lock is lifted, since the setter ignores
				// values while TextLocked is true; the caret returns to its old place with nothing
				// selected.
				Text = copyText;
				Select(copySelectionStart, 0);
				EndUpdate();

				mFilteringInProcess = false;
			}
		}
		#endregion Private methods

		#region Overriden methods
		public override string Text
		{
	
			get
			{
				return base.Text; 
			}
			set
			{
				if (!TextLocked)
				{
					base.Text = value;
				}
			}
		}

		/// <summary>
		/// Each text change filters the list unless a selection change or navigation key cleared
		/// mDoNextFiltering; then this one change is skipped and the flag is set again.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			//text has been typed in
			if (mDoNextFiltering)
			{
				ApplyFilter(Text.ToLower());
			}
			else
			{
				mDoNextFiltering = true;
			}
			base.OnTextChanged(e);
		}

		protected override void OnSelectionChangeCommitted(EventArgs e)
		{
			base.OnSelectionChangeCommitted (e);

			mDoNextFiltering = false;

			RestoreOriginalList();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			mDoNextFiltering = false;
			
			base.OnSelectedIndexChanged (e);
		}
	
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Moving through an open list with these keys changes the selection and text, so
			// filtering is suppressed; any other key turns it back on.
			if (DroppedDown && 
				(	e.KeyCode == System.Windows.Forms.Keys.Down 
					|| e.KeyCode == System.Windows.Forms.Keys.Up 
					|| e.KeyCode == System.Windows.Forms.Keys.PageDown 
					|| e.KeyCode == System.Windows.Forms.Keys.PageUp 
					|| e.KeyCode == System.Windows.Forms.Keys.Home 
					|| e.KeyCode == System.Windows.Forms.Keys.End
				))
			{
				mDoNextFiltering = false;
			}
			else
			{
				mDoNextFiltering = true;
			}

			base.OnKeyDown (e);
		}
		#endregion Overriden methods
	}
}
