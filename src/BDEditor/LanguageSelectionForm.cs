/*
 * Lets the user pick one language code, either from a saved, user-ordered short list on the first
 * tab or from a searchable tree of every code in LanguageCodes.Languages on the second tab. The
 * chosen code is returned in the public Language field once the dialog closes with OK. On Load the
 * tree is built first, so it can select the node for the incoming Language, and then the short
 * list is read from the current-user registry key at FileNames.RegPath, falling back to a fixed
 * default list when nothing is stored. Confirming writes the short list and the check box state
 * back to that key. Every close, including Cancel, writes the window position, size and column
 * width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using BDEditor.Constants;
using BDEditor.Languages;
using BDEditor.Utils;
using Microsoft.Win32;

namespace BDEditor
{
	public class LanguageSelectionForm : Form
	{
		/// <summary>
		/// Holds the code to preselect on entry and the chosen code on exit. Its value must be set
		/// before Load runs, because both LoadGUITreeView and PopulateListView compare against it.
		/// </summary>
		public string Language;
		/// <summary>
		/// Holds the offset used inside each three-entry group of LanguageCodes.Languages: 2 builds
		/// the tree with CreateNode1, and 1 builds it with CreateNode2.
		/// </summary>
		private int mListType;

		/// <summary>
		/// Holds the active tree filter. It stays empty until the search box holds at least two
		/// characters.
		/// </summary>
		private string mSearchString;

		private IContainer components;

		private Button buttonOk;

		private Button buttonCancel;

		private Button btnUp;

		private Button btnDown;

		private Button button2;

		private Button button1;

		private ContextMenuStrip contextMenuStrip;

		private ToolStripMenuItem toolStripMenuItem1;

		private TabControl tabControl;

		private TabPage tabPage1;

		private TabPage tabPage2;

		private TreeView treeView;

		private ListView listView;

		private ColumnHeader columnHeader1;

		private Button btnExpand;

		private CheckBox chbtnCopyAudio;

		private ToolTip toolTip;

		private ColumnHeader columnHeader2;

		private Button btnRemove;

		private Button btnCollapse;

		private Button btnSort;

		private Button btnReset;

		private Button btnAdd;

		private Button btnClearAll;

		private Label lbSearch;

		private TextBox tbSearch;

		private ContextMenuStrip contextMenuStrip2;

		private ToolStripMenuItem toolStripMenuItem2;

		private ImageList imageList1;

		/// <summary>
		/// Win32 call that sets the visual theme of a window handle. The constructor uses it on the
		/// tree and the list.
		/// </summary>
		[DllImport("uxtheme.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
		private static extern int SetWindowTheme(IntPtr hWnd, string appName, string partList);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LanguageSelectionForm()
		{
			Language = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1904);
			mListType = 2;
			mSearchString = "";
			InitializeComponent();
			// Reading Handle creates the native control if it does not exist yet, so the theme can
			// be applied here, before the form is shown.
			SetWindowTheme(treeView.Handle, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18246), null);
			SetWindowTheme(listView.Handle, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18246), null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LanguageSelectionForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			SaveWindowSettings();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LanguageSelectionForm_Load(object sender, EventArgs e)
		{
			// Builds the tree before the list is filled. LoadSettings may then switch to the tree
			// tab when Language is not in the saved list.
			LoadGUITreeView(mListType);
			LoadSettings();
			if (treeView.SelectedNode != null)
			{
				treeView.SelectedNode.EnsureVisible();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void button2_Click(object sender, EventArgs e)
		{
			AddCurrentLanguage();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnCollapse_Click(object sender, EventArgs e)
		{
			treeView.CollapseAll();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnExpand_Click(object sender, EventArgs e)
		{
			treeView.ExpandAll();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnReset_Click(object sender, EventArgs e)
		{
			// Exits when there is nothing to reorder (fewer than two items) or when the user does
			// not answer Yes. The same prompt is shared with btnSort_Click.
			if (listView.Items.Count < 2 || MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18266), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18306), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			string[] list = GetListViewItems();
			// Sorts by the code text itself with the default string comparer, then writes the
			// codes back into the existing rows in that order.
			Array.Sort(list);
			UpdateListViewSubitems(list);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnSort_Click(object sender, EventArgs e)
		{
			if (listView.Items.Count < 2 || MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18266), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18306), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			// Sorts by display name rather than by code. Each code is mapped to its name, the
			// names are sorted, and each name is mapped back through LanguageCodes.ToBD. For this
			// to work, ToBD must turn a name back into the code that UpdateListViewSubitems then
			// shows.
			string[] list = GetListViewItems();
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = LanguageCodes.ToString(list[i]);
			}
			Array.Sort(list);
			for (int l = 0; l < list.Length; l++)
			{
				list[l] = LanguageCodes.ToBD(list[l]);
			}
			UpdateListViewSubitems(list);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnUp_Click(object sender, EventArgs e)
		{
			if (listView.Items.Count < 2 || listView.SelectedItems.Count < 1)
			{
				return;
			}
			ListViewItem listViewItem = listView.SelectedItems[0];
			// Moves the selected row up one place by removing it and reinserting the same item at
			// the new index. Nothing happens when the row is already first (num would be -1).
			// BeginUpdate holds off repainting until EndUpdate.
			int num = listViewItem.Index - 1;
			if (num >= 0)
			{
				listView.BeginUpdate();
				listView.Items.Remove(listViewItem);
				listView.Items.Insert(num, listViewItem);
				listView.EndUpdate();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnDown_Click(object sender, EventArgs e)
		{
			if (listView.Items.Count < 2 || listView.SelectedItems.Count < 1)
			{
				return;
			}
			ListViewItem listViewItem = listView.SelectedItems[0];
			int num = listViewItem.Index + 1;
			// Mirror of btnUp_Click. The upper bound keeps a row that is already last from being
			// inserted past the end.
			if (num <= listView.Items.Count - 1)
			{
				listView.BeginUpdate();
				listView.Items.Remove(listViewItem);
				listView.Items.Insert(num, listViewItem);
				listView.EndUpdate();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buttonRemove_Click(object sender, EventArgs e)
		{
			DeleteSelection();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnClearAll_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18334), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18306), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				ClearLanguages();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// The dialog closes after this handler because the designer sets buttonOk.DialogResult
			// to OK. If nothing is selected on the active tab, Language keeps the value it was
			// given.
			if (tabControl.SelectedTab == tabPage1)
			{
				if (listView.SelectedItems.Count > 0)
				{
					Language = listView.SelectedItems[0].Text;
				}
			}
			else
			{
				if (treeView.SelectedNode != null && treeView.SelectedNode.Tag != null)
				{
					Language = (string)treeView.SelectedNode.Tag;
				}
				// When the check box is ticked, a code picked from the tree is also appended to
				// the short list, so it is saved by the SaveSettings call that follows.
				if (chbtnCopyAudio.Checked)
				{
					AddCurrentLanguage();
				}
			}
			SaveSettings();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void rbSortByISO_CheckedChanged(object sender, EventArgs e)
		{
			mListType = 2;
			LoadGUITreeView(mListType);
			if (treeView.SelectedNode != null)
			{
				treeView.SelectedNode.EnsureVisible();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void rbSortByBD_CheckedChanged(object sender, EventArgs e)
		{
			mListType = 1;
			LoadGUITreeView(mListType);
			if (treeView.SelectedNode != null)
			{
				treeView.SelectedNode.EnsureVisible();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			// The list is owner-drawn, so this handler draws each header itself: the default
			// background, then the header text in a bold copy of the list font, inset 3 pixels
			// from the left and centred vertically.
			e.DrawBackground();
			using (StringFormat stringFormat = new StringFormat())
			{
				stringFormat.Alignment = StringAlignment.Near;
				stringFormat.LineAlignment = StringAlignment.Center;
				Rectangle layoutRectangle = new Rectangle(e.Bounds.X + 3, e.Bounds.Y, e.Bounds.Width - 3, e.Bounds.Height);
				using (Font font = new Font(listView.Font.FontFamily, listView.Font.Size, FontStyle.Bold))
				{
					e.Graphics.DrawString(e.Header.Text, font, SystemBrushes.WindowText, layoutRectangle, stringFormat);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			// Row cells use the built-in drawing. Only the headers are custom.
			e.DrawDefault = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TextBoxSearch_TextChanged(object sender, EventArgs e)
		{
			// Skips the rebuild while the filter is already empty and fewer than two characters
			// are typed. Example: typing "e" does nothing; "en" filters the tree and expands it;
			// deleting back to "e" clears the filter and rebuilds the full, collapsed tree once.
			if (!(mSearchString == "") || tbSearch.Text.Length >= 2)
			{
				mSearchString = tbSearch.Text;
				if (tbSearch.Text.Length < 2)
				{
					mSearchString = "";
				}
				LoadGUITreeView(mListType);
				if (mSearchString != "")
				{
					treeView.ExpandAll();
				}
				if (treeView.SelectedNode != null)
				{
					treeView.SelectedNode.EnsureVisible();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void listView_DoubleClick(object sender, EventArgs e)
		{
			// Double-clicking a row selects it, saves the list and closes with OK, doing the same
			// as pressing OK on this tab.
			if (listView.SelectedItems.Count >= 1)
			{
				Language = listView.SelectedItems[0].Text;
				SaveSettings();
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnAdd_Click(object sender, EventArgs e)
		{
			AddCurrentLanguage();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnRemove_Click(object sender, EventArgs e)
		{
			DeleteSelection();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabControl.SelectedTab == tabPage2)
			{
				treeView.Select();
			}
			else
			{
				listView.Select();
			}
			// "Clear all" applies only to the short list, so it is hidden while the tree tab is
			// active.
			btnClearAll.Visible = tabControl.SelectedTab == tabPage1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void treeView_DoubleClick(object sender, EventArgs e)
		{
			// Group header nodes have no Tag, so double-clicking a letter heading does nothing
			// here.
			if (treeView.SelectedNode != null && treeView.SelectedNode.Tag != null)
			{
				Language = (string)treeView.SelectedNode.Tag;
				if (chbtnCopyAudio.Checked)
				{
					AddCurrentLanguage();
				}
				SaveSettings();
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddCurrentLanguage()
		{
			if (treeView.SelectedNode == null)
			{
				return;
			}
			object tag = treeView.SelectedNode.Tag;
			if (tag == null)
			{
				return;
			}
			string text = (string)tag;
			// Duplicates are rejected by an exact, case-sensitive match on the code. A code
			// already in the list is not moved or reselected.
			foreach (ListViewItem item in listView.Items)
			{
				if (item.Text == text)
				{
					return;
				}
			}
			ListViewItem listViewItem = new ListViewItem();
			listViewItem.Text = text;
			listViewItem.SubItems.Add(LanguageCodes.ToString(text));
			listView.Items.Add(listViewItem);
			// The list allows only one selection, so the previously focused row is deselected
			// before the new row becomes focused and selected.
			if (listView.FocusedItem != null)
			{
				listView.FocusedItem.Selected = false;
			}
			listView.FocusedItem = listViewItem;
			listViewItem.Selected = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private TreeNode CreateNode1(string s, string search)
		{
			string text = LanguageCodes.ToString(s);
			// The search argument is already lower case. A node is kept when its code or its name
			// contains the search text, ignoring case. An empty search keeps every node.
			if (search != "" && !s.ToLower().Contains(search) && !text.ToLower().Contains(search))
			{
				return null;
			}
			return new TreeNode(s + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18370) + text)
			{
				Tag = s
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private TreeNode CreateNode2(string s, string search)
		{
			// The entry is first mapped through LanguageCodes.ToBD. That result both leads the
			// node text and becomes the Tag, so the Tag is always in the same form as the codes
			// stored in the short list.
			string text = LanguageCodes.ToBD(s);
			if (search != "" && !s.ToLower().Contains(search) && !text.ToLower().Contains(search))
			{
				return null;
			}
			return new TreeNode(text + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18370) + s)
			{
				Tag = LanguageCodes.ToBD(s)
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadSettings()
		{
			// An empty result, whether nothing was saved or reading failed, falls back to the
			// built-in default list.
			string[] list = GetList();
			if (list.Length == 0)
			{
				list = GetDefaultList();
			}
			PopulateListView(list);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PopulateListView(string[] list)
		{
			ListViewItem focusedItem = null;
			int num = list.Length;
			if (num > 0)
			{
				for (int i = 0; i < num; i++)
				{
					ListViewItem listViewItem = new ListViewItem();
					listViewItem.Text = list[i];
					listViewItem.SubItems.Add(LanguageCodes.ToString(list[i]));
					listView.Items.Add(listViewItem);
					if (list[i] == Language)
					{
						focusedItem = listViewItem;
					}
				}
			}
			// When Language is not in the list, the tree tab is shown instead, where
			// LoadGUITreeView has already selected it.
			if (focusedItem != null)
			{
				listView.FocusedItem = focusedItem;
				listView.Select();
				focusedItem.Selected = true;
			}
			else
			{
				tabControl.SelectedTab = tabPage2;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadGUITreeView(int listType)
		{
			string[] array = new string[0];
			// LanguageCodes.Languages is read as consecutive groups of three. From each group, the
			// entry at offset listType is collected, and the result is sorted before the tree is
			// built.
			for (int i = 0; i < LanguageCodes.Languages.Length / 3; i++)
			{
				StringUtils.AddStr(ref array, LanguageCodes.Languages[i * 3 + listType]);
			}
			Array.Sort(array);
			string text = tbSearch.Text.ToLower();
			if (text.Length < 2)
			{
				text = "";
			}
			treeView.BeginUpdate();
			treeView.Nodes.Clear();
			// Groups the sorted entries under one header node per leading character, written in
			// upper case. Example: "dan", "deu", "eng" give a "D" header with two children and an
			// "E" header with one. A header is added to the tree only if the filter left it at
			// least one child. The last header is added after the loop.
			char c = '-';
			TreeNode treeNode = null;
			TreeNode treeNode2 = null;
			TreeNode treeNode3 = null;
			TreeNode treeNode4 = null;
			TreeNode treeNode5 = null;
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j][0] != c)
				{
					if (treeNode != null && treeNode.Nodes.Count > 0)
					{
						treeView.Nodes.Add(treeNode);
					}
					treeNode = new TreeNode(array[j][0].ToString().ToUpper());
					c = array[j][0];
				}
				if (listType == 2)
				{
					treeNode5 = CreateNode1(array[j], text);
				}
				else
				{
					treeNode5 = CreateNode2(array[j], text);
				}
				if (treeNode5 == null)
				{
					continue;
				}
				string bD = (string)treeNode5.Tag;
				// An exact match on Language always wins, even over a prefix match found earlier
				// in the loop.
				if (bD == Language)
				{
					treeNode2 = treeNode5;
				}
				// While the user is typing, the first node whose code starts with the filter
				// becomes the selection if Language has not been matched yet. The first node whose
				// name starts with the filter is kept as a second choice. With one character typed
				// the filter is "", so StartsWith matches the first node.
				if (tbSearch.Focused)
				{
					if (tbSearch.Text.Length > 0 && treeNode2 == null && bD.ToLower().StartsWith(text))
					{
						treeNode2 = treeNode5;
					}
					if (LanguageCodes.ToString(bD).ToLower().StartsWith(text) && treeNode3 == null)
					{
						treeNode3 = treeNode5;
					}
				}
				if (treeNode4 == null)
				{
					treeNode4 = treeNode5;
				}
				treeNode.Nodes.Add(treeNode5);
			}
			if (treeNode.Nodes.Count > 0)
			{
				treeView.Nodes.Add(treeNode);
			}
			treeView.EndUpdate();
			// Selection falls back in order: the Language match or typed-code match, then the
			// first name match, then the first node shown.
			if (treeNode2 == null)
			{
				treeNode2 = treeNode3;
			}
			if (treeNode2 == null)
			{
				treeNode2 = treeNode4;
			}
			treeView.SelectedNode = treeNode2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string[] GetDefaultList()
		{
			// Eighteen built-in codes. The entry at 1904 is the same value the constructor assigns
			// to Language.
			return new string[18]
			{
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18380),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18390),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18400),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18410),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1904),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18420),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18430),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18440),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18450),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18460),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18470),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18480),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18490),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18500),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18510),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18520),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18530),
				btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18540)
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string[] GetList()
		{
			string[] array = new string[0];
			int num = 0;
			RegistryKey registryKey = null;
			try
			{
				registryKey = Registry.CurrentUser.OpenSubKey(FileNames.RegPath);
				// Reads the stored count, then the entries named by a fixed prefix plus index 0 to
				// count-1. Empty and repeated entries are skipped while the original order is
				// kept.
				num = (int)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18550));
				for (int i = 0; i < num; i++)
				{
					string name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18594) + i;
					string text = (string)registryKey.GetValue(name);
					if (text != null && text != "")
					{
						bool flag = false;
						for (int j = 0; j < array.Length; j++)
						{
							if (array[j] == text)
							{
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							Array.Resize(ref array, array.Length + 1);
							array[array.Length - 1] = text;
						}
					}
				}
				// The window and column settings are read after the list. If any value is missing
				// or of the wrong type, the cast throws, the catch ends reading, and the list
				// gathered so far is still returned. Window values that were not reached keep
				// their designer defaults.
				chbtnCopyAudio.CheckState = (CheckState)(int)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18630));
				Top = (int)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18660));
				Left = (int)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18690));
				Width = (int)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18722));
				Height = (int)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18756));
				columnHeader2.Width = (int)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18792));
				registryKey.Close();
			}
			catch (Exception)
			{
			}
			registryKey = null;
			num = array.Length;
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeleteSelection()
		{
			if (listView.SelectedItems.Count >= 1)
			{
				// After removing a row, the row now at the same index is selected. If the removed
				// row was last, the new last row is selected. Example: removing index 2 of 3
				// clamps the index to 1. Removing the only row gives -1, so nothing is selected.
				int index = listView.SelectedItems[0].Index;
				listView.SelectedItems[0].Remove();
				if (index > listView.Items.Count - 1)
				{
					index = listView.Items.Count - 1;
				}
				if (index > -1)
				{
					listView.FocusedItem = listView.Items[index];
					listView.Items[index].Selected = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearLanguages()
		{
			listView.BeginUpdate();
			listView.Items.Clear();
			// Replaces the whole list with the defaults. PopulateListView then selects Language or
			// switches to the tree tab.
			string[] defaultList = GetDefaultList();
			PopulateListView(defaultList);
			listView.EndUpdate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateListViewSubitems(string[] pNewText)
		{
			listView.BeginUpdate();
			// Overwrites the rows in place by position, rewriting both the code and the name
			// column. It stops early if the array is longer than the list.
			for (int i = 0; i < pNewText.Length; i++)
			{
				if (listView.Items.Count < i + 1)
				{
					break;
				}
				listView.Items[i].Text = pNewText[i];
				listView.Items[i].SubItems[1].Text = LanguageCodes.ToString(pNewText[i]);
			}
			listView.EndUpdate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string[] GetListViewItems()
		{
			string[] array = new string[listView.Items.Count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = listView.Items[i].Text;
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveSettings()
		{
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(FileNames.RegPath);
			registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18630), (int)chbtnCopyAudio.CheckState);
			// Only the first Count entries are written. Entries with higher indexes left from an
			// earlier, longer list stay in the key, but GetList ignores them because it reads only
			// up to the stored count.
			registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18550), listView.Items.Count);
			for (int i = 0; i < listView.Items.Count; i++)
			{
				string value = listView.Items[i].Text;
				registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18594) + i, value);
			}
			registryKey.Close();
			registryKey = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveWindowSettings()
		{
			// Called from FormClosing, so the geometry is saved on every close, including Cancel.
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(FileNames.RegPath);
			registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18660), Top);
			registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18690), Left);
			registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18722), Width);
			registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18756), Height);
			registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18792), columnHeader2.Width);
			registryKey.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DialogResult ShowDialog(string defaultLanguage)
		{
			// Language must be set before ShowDialog so that Load can preselect it in both the
			// tree and the list.
			Language = defaultLanguage;
			return ShowDialog();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tabPage2_Enter(object sender, EventArgs e)
		{
			if (treeView.SelectedNode != null)
			{
				treeView.SelectedNode.EnsureVisible();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. button2 and button1 switch the tree source (offsets 2 and 1). btnAdd
		/// and the tree's context menu item both add the selected tree code to the short list. The
		/// list's context menu removes the selected row and is bound to Delete. imageList1, at 1×18
		/// pixels, makes list rows 18 pixels tall to match treeView.ItemHeight. buttonOk and
		/// buttonCancel are the Accept and Cancel buttons.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
			toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			buttonOk = new System.Windows.Forms.Button();
			buttonCancel = new System.Windows.Forms.Button();
			button1 = new System.Windows.Forms.Button();
			button2 = new System.Windows.Forms.Button();
			btnCollapse = new System.Windows.Forms.Button();
			btnExpand = new System.Windows.Forms.Button();
			tabControl = new System.Windows.Forms.TabControl();
			tabPage1 = new System.Windows.Forms.TabPage();
			listView = new System.Windows.Forms.ListView();
			columnHeader1 = new System.Windows.Forms.ColumnHeader();
			columnHeader2 = new System.Windows.Forms.ColumnHeader();
			contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(components);
			toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			imageList1 = new System.Windows.Forms.ImageList(components);
			btnReset = new System.Windows.Forms.Button();
			btnSort = new System.Windows.Forms.Button();
			btnUp = new System.Windows.Forms.Button();
			btnDown = new System.Windows.Forms.Button();
			btnRemove = new System.Windows.Forms.Button();
			tabPage2 = new System.Windows.Forms.TabPage();
			lbSearch = new System.Windows.Forms.Label();
			tbSearch = new System.Windows.Forms.TextBox();
			chbtnCopyAudio = new System.Windows.Forms.CheckBox();
			btnAdd = new System.Windows.Forms.Button();
			treeView = new System.Windows.Forms.TreeView();
			btnClearAll = new System.Windows.Forms.Button();
			toolTip = new System.Windows.Forms.ToolTip(components);
			contextMenuStrip.SuspendLayout();
			tabControl.SuspendLayout();
			tabPage1.SuspendLayout();
			contextMenuStrip2.SuspendLayout();
			tabPage2.SuspendLayout();
			SuspendLayout();
			contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[1]
			{
				toolStripMenuItem1
			});
			contextMenuStrip.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18834);
			contextMenuStrip.Size = new System.Drawing.Size(152, 26);
			toolStripMenuItem1.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18872);
			toolStripMenuItem1.Size = new System.Drawing.Size(151, 22);
			toolStripMenuItem1.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18908);
			toolStripMenuItem1.Click += new System.EventHandler(btnAdd_Click);
			buttonOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			buttonOk.Location = new System.Drawing.Point(290, 566);
			buttonOk.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18944);
			buttonOk.Size = new System.Drawing.Size(75, 23);
			buttonOk.TabIndex = 4;
			buttonOk.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18958);
			buttonOk.UseVisualStyleBackColor = true;
			buttonOk.Click += new System.EventHandler(buttonOk_Click);
			buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(371, 566);
			buttonCancel.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18966);
			buttonCancel.Size = new System.Drawing.Size(75, 23);
			buttonCancel.TabIndex = 5;
			buttonCancel.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(17594);
			buttonCancel.UseVisualStyleBackColor = true;
			button1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			button1.Location = new System.Drawing.Point(336, 39);
			button1.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18988);
			button1.Size = new System.Drawing.Size(102, 23);
			button1.TabIndex = 3;
			button1.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19018);
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(rbSortByBD_CheckedChanged);
			button2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			button2.Location = new System.Drawing.Point(336, 10);
			button2.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19056);
			button2.Size = new System.Drawing.Size(102, 23);
			button2.TabIndex = 2;
			button2.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19086);
			button2.UseVisualStyleBackColor = true;
			button2.Click += new System.EventHandler(rbSortByISO_CheckedChanged);
			btnCollapse.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnCollapse.Location = new System.Drawing.Point(336, 105);
			btnCollapse.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19116);
			btnCollapse.Size = new System.Drawing.Size(102, 23);
			btnCollapse.TabIndex = 5;
			btnCollapse.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19148);
			btnCollapse.UseVisualStyleBackColor = true;
			btnCollapse.Click += new System.EventHandler(btnCollapse_Click);
			btnExpand.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnExpand.Location = new System.Drawing.Point(336, 76);
			btnExpand.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19178);
			btnExpand.Size = new System.Drawing.Size(102, 23);
			btnExpand.TabIndex = 4;
			btnExpand.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19206);
			btnExpand.UseVisualStyleBackColor = true;
			btnExpand.Click += new System.EventHandler(btnExpand_Click);
			tabControl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			tabControl.Controls.Add(tabPage1);
			tabControl.Controls.Add(tabPage2);
			tabControl.Location = new System.Drawing.Point(0, 0);
			tabControl.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19232);
			tabControl.SelectedIndex = 0;
			tabControl.Size = new System.Drawing.Size(457, 554);
			tabControl.TabIndex = 0;
			tabControl.SelectedIndexChanged += new System.EventHandler(tabControl_SelectedIndexChanged);
			tabPage1.BackColor = System.Drawing.SystemColors.Control;
			tabPage1.Controls.Add(listView);
			tabPage1.Controls.Add(btnReset);
			tabPage1.Controls.Add(btnSort);
			tabPage1.Controls.Add(btnUp);
			tabPage1.Controls.Add(btnDown);
			tabPage1.Controls.Add(btnRemove);
			tabPage1.Location = new System.Drawing.Point(4, 22);
			tabPage1.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19260);
			tabPage1.Padding = new System.Windows.Forms.Padding(3);
			tabPage1.Size = new System.Drawing.Size(449, 528);
			tabPage1.TabIndex = 0;
			tabPage1.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19286);
			listView.AllowColumnReorder = true;
			listView.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[2]
			{
				columnHeader1,
				columnHeader2
			});
			listView.ContextMenuStrip = contextMenuStrip2;
			listView.Font = new System.Drawing.Font(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19308), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			listView.ForeColor = System.Drawing.SystemColors.WindowText;
			listView.FullRowSelect = true;
			listView.GridLines = true;
			listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			listView.HideSelection = false;
			listView.Location = new System.Drawing.Point(0, 2);
			listView.MultiSelect = false;
			listView.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19334);
			listView.OwnerDraw = true;
			listView.ShowGroups = false;
			listView.ShowItemToolTips = true;
			listView.Size = new System.Drawing.Size(326, 525);
			listView.SmallImageList = imageList1;
			listView.TabIndex = 1;
			listView.UseCompatibleStateImageBehavior = false;
			listView.View = System.Windows.Forms.View.Details;
			listView.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(listView_DrawColumnHeader);
			listView.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(listView_DrawSubItem);
			listView.DoubleClick += new System.EventHandler(listView_DoubleClick);
			columnHeader1.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19360);
			columnHeader1.Width = 43;
			columnHeader2.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19372);
			columnHeader2.Width = 260;
			contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[1]
			{
				toolStripMenuItem2
			});
			contextMenuStrip2.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(18834);
			contextMenuStrip2.Size = new System.Drawing.Size(207, 26);
			toolStripMenuItem2.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19392);
			toolStripMenuItem2.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			toolStripMenuItem2.Size = new System.Drawing.Size(206, 22);
			toolStripMenuItem2.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19438);
			toolStripMenuItem2.Click += new System.EventHandler(btnRemove_Click);
			imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			imageList1.ImageSize = new System.Drawing.Size(1, 18);
			imageList1.TransparentColor = System.Drawing.Color.Transparent;
			btnReset.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnReset.Location = new System.Drawing.Point(336, 10);
			btnReset.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19484);
			btnReset.Size = new System.Drawing.Size(102, 23);
			btnReset.TabIndex = 2;
			btnReset.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19532);
			btnReset.UseVisualStyleBackColor = true;
			btnReset.Click += new System.EventHandler(btnReset_Click);
			btnSort.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnSort.Location = new System.Drawing.Point(336, 39);
			btnSort.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19560);
			btnSort.Size = new System.Drawing.Size(102, 23);
			btnSort.TabIndex = 3;
			btnSort.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19608);
			btnSort.UseVisualStyleBackColor = true;
			btnSort.Click += new System.EventHandler(btnSort_Click);
			btnUp.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnUp.Location = new System.Drawing.Point(336, 76);
			btnUp.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19644);
			btnUp.Size = new System.Drawing.Size(102, 23);
			btnUp.TabIndex = 4;
			btnUp.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19684);
			btnUp.UseVisualStyleBackColor = true;
			btnUp.Click += new System.EventHandler(btnUp_Click);
			btnDown.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnDown.Location = new System.Drawing.Point(336, 105);
			btnDown.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19704);
			btnDown.Size = new System.Drawing.Size(102, 23);
			btnDown.TabIndex = 5;
			btnDown.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19748);
			btnDown.UseVisualStyleBackColor = true;
			btnDown.Click += new System.EventHandler(btnDown_Click);
			btnRemove.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnRemove.Location = new System.Drawing.Point(336, 142);
			btnRemove.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19772);
			btnRemove.Size = new System.Drawing.Size(102, 23);
			btnRemove.TabIndex = 7;
			btnRemove.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19812);
			btnRemove.UseVisualStyleBackColor = true;
			btnRemove.Click += new System.EventHandler(buttonRemove_Click);
			tabPage2.BackColor = System.Drawing.SystemColors.Control;
			tabPage2.Controls.Add(lbSearch);
			tabPage2.Controls.Add(tbSearch);
			tabPage2.Controls.Add(chbtnCopyAudio);
			tabPage2.Controls.Add(btnAdd);
			tabPage2.Controls.Add(button2);
			tabPage2.Controls.Add(button1);
			tabPage2.Controls.Add(btnExpand);
			tabPage2.Controls.Add(btnCollapse);
			tabPage2.Controls.Add(treeView);
			tabPage2.Location = new System.Drawing.Point(4, 22);
			tabPage2.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19828);
			tabPage2.Padding = new System.Windows.Forms.Padding(3);
			tabPage2.Size = new System.Drawing.Size(449, 528);
			tabPage2.TabIndex = 1;
			tabPage2.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19860);
			tabPage2.Enter += new System.EventHandler(tabPage2_Enter);
			lbSearch.AutoSize = true;
			lbSearch.Location = new System.Drawing.Point(6, 10);
			lbSearch.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(12944);
			lbSearch.Size = new System.Drawing.Size(29, 13);
			lbSearch.TabIndex = 9;
			lbSearch.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19890);
			tbSearch.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			tbSearch.Font = new System.Drawing.Font(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19308), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			tbSearch.Location = new System.Drawing.Point(39, 8);
			tbSearch.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19906);
			tbSearch.Size = new System.Drawing.Size(287, 21);
			tbSearch.TabIndex = 0;
			tbSearch.TextChanged += new System.EventHandler(TextBoxSearch_TextChanged);
			chbtnCopyAudio.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			chbtnCopyAudio.AutoSize = true;
			chbtnCopyAudio.Checked = true;
			chbtnCopyAudio.CheckState = System.Windows.Forms.CheckState.Checked;
			chbtnCopyAudio.Location = new System.Drawing.Point(336, 175);
			chbtnCopyAudio.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19926);
			chbtnCopyAudio.Size = new System.Drawing.Size(94, 17);
			chbtnCopyAudio.TabIndex = 7;
			chbtnCopyAudio.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19962);
			toolTip.SetToolTip(chbtnCopyAudio, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19994));
			chbtnCopyAudio.UseVisualStyleBackColor = true;
			btnAdd.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			btnAdd.Location = new System.Drawing.Point(336, 142);
			btnAdd.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(20102);
			btnAdd.Size = new System.Drawing.Size(102, 23);
			btnAdd.TabIndex = 6;
			btnAdd.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(20140);
			btnAdd.UseVisualStyleBackColor = true;
			btnAdd.Click += new System.EventHandler(button2_Click);
			treeView.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			treeView.ContextMenuStrip = contextMenuStrip;
			treeView.Font = new System.Drawing.Font(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(19308), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			treeView.HideSelection = false;
			treeView.ItemHeight = 18;
			treeView.Location = new System.Drawing.Point(0, 32);
			treeView.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(20178);
			treeView.Size = new System.Drawing.Size(326, 495);
			treeView.TabIndex = 1;
			treeView.DoubleClick += new System.EventHandler(treeView_DoubleClick);
			btnClearAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			btnClearAll.Location = new System.Drawing.Point(12, 566);
			btnClearAll.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(20198);
			btnClearAll.Size = new System.Drawing.Size(102, 23);
			btnClearAll.TabIndex = 6;
			btnClearAll.Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(20236);
			btnClearAll.UseVisualStyleBackColor = true;
			btnClearAll.Click += new System.EventHandler(btnClearAll_Click);
			base.AcceptButton = buttonOk;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = buttonCancel;
			base.ClientSize = new System.Drawing.Size(458, 599);
			base.Controls.Add(btnClearAll);
			base.Controls.Add(tabControl);
			base.Controls.Add(buttonCancel);
			base.Controls.Add(buttonOk);
			base.DoubleBuffered = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.MinimumSize = new System.Drawing.Size(350, 500);
			base.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(20270);
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(20316);
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(LanguageSelectionForm_FormClosing);
			base.Load += new System.EventHandler(LanguageSelectionForm_Load);
			contextMenuStrip.ResumeLayout(false);
			tabControl.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			contextMenuStrip2.ResumeLayout(false);
			tabPage2.ResumeLayout(false);
			tabPage2.PerformLayout();
			ResumeLayout(false);
		}
	}
}
