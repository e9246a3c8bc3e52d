/*
 * Selects the TreeView node whose text contains a search string nearest its start, ignoring case.
 * It walks every branch depth first and keeps the lowest match position.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace QuareLix
{
	public class TreeHelper
	{
		public TreeHelper()
		{
		}

		private class TreeMatch
		{
			public TreeNode node;
			public int iResult;
		}

		private static TreeMatch GetBestBranchMatch(TreeNode root, string strParam, int iLevel)
		{
			TreeMatch target = new TreeMatch();
			target.node = root;
			// IndexOf gives -1 when the text does not contain the string, so -1 means no match and
			// lower values mean a match nearer the start.
			target.iResult = target.node.Text.ToLower().IndexOf(strParam.ToLower());
			TreeMatch tempResult = new TreeMatch();
			foreach (TreeNode subNode in root.Nodes)
			{
				tempResult = GetBestBranchMatch(subNode, strParam, iLevel + 1);
				// A strictly lower index is needed to replace the current match, so ties keep the
				// parent or the earlier sibling; a parent matching at 6 loses to a child matching
				// at 0.
				if ((tempResult.iResult >= 0 && tempResult.iResult < target.iResult) 
					|| (target.iResult < 0 && tempResult.iResult >= 0))
					target = tempResult;

			}

			return target;
		}

		public static void SelectBestTreeMatch(TreeView tree, string strParam)
		{
			TreeMatch target = new TreeMatch();
			// Reading tree.Nodes[0] requires at least one root node. Because of the 1000 sentinel,
			// only a match below index 1000 can be chosen.
			target.node = tree.Nodes[0];
			target.iResult = 1000;
			TreeMatch tempResult = new TreeMatch();

			foreach(TreeNode node in tree.Nodes)
			{
				tempResult = GetBestBranchMatch(node, strParam, 0);
				if ((tempResult.iResult >= 0 && tempResult.iResult < target.iResult) 
					|| (target.iResult < 0 && tempResult.iResult >= 0))
					target = tempResult;
			}
			// When no node matched, the current selection stays.
			if (target.iResult >= 0 && target.iResult < 1000)
				tree.SelectedNode = target.node;
		}
	}
}
