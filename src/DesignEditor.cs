/*
 * Edits a report template as a tree with a book at the root, sheets under it and cell items below
 * those. Each node's Tag holds the CellInfo that the PropertyGrid edits in place. SetCodeDesigner
 * turns a Designer's CellInfo hierarchy into nodes, and GetCodeDesigner writes the tree order back
 * into those same objects. Structural edits go through InsertNode or RemoveNode and property edits
 * through ModifyProperty, each pushing an UndoRec that Undo and Redo replay; a move is a remove
 * plus an insert flagged as one step. Drags either move nodes within the tree or bring in
 * spreadsheet data through ExcelDrop: DragOver picks the target and mode into fields, and DragDrop
 * and a one-shot timer read those fields to build new items.
 */
namespace JalvoRia.ExcelCreator.Design {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Tree and toolbar on the left, property grid on the right; raises EditModified after edits,
    /// undo, redo, Clear and SetCodeDesigner.
    /// </summary>
    public class DesignEditor : UserControl {
		/// <summary>
		/// The kind of change an UndoRec replays.
		/// </summary>
		private enum Operation {
			Insert  = 0,
			Remove  = 1,
			Modify  = 2
		}

		/// <summary>
		/// One undo step. For Insert and Remove, ParentNode and Index locate Node; for Modify,
		/// oldCellInfo and newCellInfo are copies of the tag before and after. Move marks the two
		/// records written by MoveNode so Undo and Redo handle them together.
		/// </summary>
		private class UndoRec {
			public Operation	Operation;
			public TreeNode		ParentNode;
			public int			Index;
			public	TreeNode	Node;
			public CellInfo		oldCellInfo;
			public CellInfo		newCellInfo;
			public	bool		Move;
		}

        public delegate void EditModifiedEventHandler(object sender, EventArgs e);
        public event EditModifiedEventHandler EditModified;
        public delegate void TemplateEditorDragEnterEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised from DragEnter only when the data is an external selection (the "Link" or
        /// "DataInterchangeFormat" formats), never for a dragged tree node.
        /// </summary>
        public event TemplateEditorDragEnterEventHandler TemplateEditorDragEnter;
        public delegate void TemplateEditorDropOverEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised when such external data is dropped, and also from every DragLeave whatever the
        /// data was.
        /// </summary>
        public event TemplateEditorDropOverEventHandler TemplateEditorDropOver;
		protected virtual void OnTemplateEditorDragEnter() {
			if ( TemplateEditorDragEnter != null ) {
				TemplateEditorDragEnter(this, new EventArgs());
			}
		}
		protected virtual void OnTemplateEditorDropOver() {
			if ( TemplateEditorDropOver != null ) {
				TemplateEditorDropOver(this, new EventArgs());
			}
		}

		/// <summary>
		/// Tree-view message that draws an insertion mark: wParam 0 puts the mark before the item
		/// whose handle is lParam, and an lParam of 0 removes it.
		/// </summary>
		const		uint			TVM_SETINSERTMARK	= 0x111A;
		/// <summary>
		/// Sent with SB_LINEUP or SB_LINEDOWN to scroll the tree by one line while a drag is near
		/// an edge.
		/// </summary>
		const		uint			WM_VSCROLL			= 0x0115;
		const		int				SB_LINEUP			= 0;
		const		int				SB_LINEDOWN			= 1;
		/// <summary>
		/// Distance in pixels from the tree's top or bottom edge inside which DragOver scrolls.
		/// </summary>
		const		int				scrollMargin		= 6;

		/// <summary>
		/// dropTreeNode, insertMode and effect are set on each DragOver and read by DragDrop and
		/// timer_Tick. insertMode true means "place before dropTreeNode in its parent"; false means
		/// "place inside dropTreeNode".
		/// </summary>
		private		TreeNode		dropTreeNode		= null;
		private		bool			insertMode			= false;
		private		DragDropEffects	effect				= DragDropEffects.None;
		private		TransparentLabel
									dropLabel;
		/// <summary>
		/// The DragEventArgs of an external drop, kept so timer_Tick can read the data after
		/// DragDrop has returned.
		/// </summary>
		private		DragEventArgs	dragEventArgs		= null;
		/// <summary>
		/// Clone of the selected node's CellInfo, taken on selection and replaced by
		/// ModifyProperty, Undo and Redo; it becomes the "before" copy of the next Modify record.
		/// </summary>
		private		CellInfo		oldCellInfo			= null;
		private		bool			deleteKeyword		= false;
		/// <summary>
		/// Set from the drop data during DragOver; timer_Tick renames the book and the target sheet
		/// from them, and GetCodeDesigner copies the file name into the Designer.
		/// </summary>
		private		string			excelFileName		= "";
		private		string			excelSheetName		= "";
		/// <summary>
		/// Passed to ExcelDrop.GetVariableData and shown in the drag label for variable drops;
		/// Keyword reads and replaces it.
		/// </summary>
		private		string			keyword				= "**";

		/// <summary>
		/// Replaced by SetCodeDesigner. Its DataSource is copied into new cell items and the book,
		/// and its FileType sets the full-row and full-column limits in GetDropDataCellInfo.
		/// </summary>
		private		Designer		codeDesigner		= new Designer();

		/// <summary>
		/// Both lists are used as stacks whose last element is the top; any new edit empties
		/// redoList.
		/// </summary>
		private		List<UndoRec>	undoList			= new List<UndoRec>();
		private		List<UndoRec>	redoList			= new List<UndoRec>();

		private		IContainer				components;
		private		SplitContainer			splitContainer;
		private		TreeView				treeView;
		private		ToolStrip				toolStrip;
		private		PropertyGrid			propertyGrid;
		private		ToolStripButton			addChildButton;
		private		ToolStripSeparator		toolStripSeparator1;
		private		ToolStripButton			moveUpButton;
		private		ToolStripButton			moveDownButton;
		private		ToolStripSeparator		toolStripSeparator2;
		private		ToolStripButton			removeButton;
		private		ContextMenuStrip		contextMenuStrip;
		private		ToolStripMenuItem		addChildMenuItem;
		private		ToolStripSeparator		toolStripSeparator3;
		private		ToolStripMenuItem		moveUpMenuItem;
		private		ToolStripMenuItem		moveDownMenuItem;
		private		ToolStripSeparator		toolStripSeparator4;
		private		ToolStripMenuItem		removeMenuItem;
		private		Timer					timer;
		private		OpenFileDialog			openFileDialog;
		private		ImageList				imageList;


		[DllImport("user32.dll", CharSet=CharSet.Unicode)]
		private static extern int SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// The drag label is a child of this control itself rather than of the tree, and it stays
		/// hidden until a drag shows it.
		/// </summary>
		public DesignEditor() {
			InitializeComponent();

			dropLabel = new TransparentLabel();
			dropLabel.BackColor = Color.Transparent;
			dropLabel.Text = "JalvoRia";
			dropLabel.Size = new Size(192, 23);
			Controls.Add(dropLabel);

			// Mono's PropertyGrid, when it groups by category, drops a property whose name is also
			// its category's name (表示形式, フォント, 塗りつぶし, セル繰返し); sorted by name it shows them.
			if ( Type.GetType("Mono.Runtime") != null )
				propertyGrid.PropertySort = PropertySort.Alphabetical;
		}

		/// <summary>
		/// Starts a new template: a book with one sheet, undo history emptied. The current
		/// codeDesigner is kept, and its DataSource goes to the book.
		/// </summary>
		public	void	Clear() {
			excelFileName = "";
			excelSheetName = "";

			CellInfo	cellInfo = new CellInfo();
			cellInfo.ID = "新しいシート";
			cellInfo.InfoKind = InfoKind.SheetInfo;
			TreeNode	node = new TreeNode();
			node.Text = cellInfo.ID;
			node.ImageIndex = node.SelectedImageIndex = cellInfo.InfoKind;
			node.Tag = cellInfo;

			cellInfo = new CellInfo();
			cellInfo.ID = "新しいブック";
			cellInfo.InfoKind = InfoKind.BookInfo;
			cellInfo.CellValue.DataSource = codeDesigner.DataSource;
			TreeNode	bookNode = new TreeNode();
			bookNode.Text = cellInfo.ID;
			bookNode.ImageIndex = bookNode.SelectedImageIndex = cellInfo.InfoKind;
			bookNode.Nodes.Add(node);
			bookNode.Tag = cellInfo;

			treeView.BeginUpdate();
			treeView.Nodes.Clear();
			treeView.Nodes.Add(bookNode);
			treeView.ExpandAll();
			treeView.EndUpdate();
			treeView.Focus();
			treeView.SelectedNode = treeView.Nodes[0];

			// Clearing the history before raising EditModified lets handlers already see CanUndo
			// and CanRedo as false.
			ClearUndo();
			OnEditModified();
		}

		public	bool	CanUndo {
			get {
				return undoList.Count > 0;
			}
		}

		public	bool	CanRedo {
			get {
				return redoList.Count > 0;
			}
		}

		public	string	Keyword {
			get { return keyword; }
			set { keyword = value; }
		}

		/// <summary>
		/// True only when the book node, which has no parent, is selected.
		/// </summary>
		public	bool	IsRootSelected {
			get {
				TreeNode	selectedNode = treeView.SelectedNode;
				return selectedNode != null && selectedNode.Parent == null;
			}
		}

		/// <summary>
		/// GetNode starts at level 0, so the InfoKind of every CellInfo in the designer is
		/// rewritten from its depth as the nodes are built.
		/// </summary>
		public	void	SetCodeDesigner(Designer designer) {
			excelFileName = designer.ExcelFileName;
			treeView.BeginUpdate();
			treeView.Nodes.Clear();
			treeView.Nodes.Add(GetNode(designer.BookInfo, 0));
			treeView.ExpandAll();
			treeView.EndUpdate();
			treeView.SelectedNode = treeView.Nodes[0];

			codeDesigner = designer;

			ClearUndo();
			OnEditModified();
		}

		/// <summary>
		/// GetCellInfo rebuilds each tag's CellInfoes from the current tree order. The BookInfo
		/// handed back is therefore the root tag object itself, with its children in the order the
		/// tree shows.
		/// </summary>
		public	Designer	GetCodeDesigner() {
			if ( codeDesigner == null ) {
				Designer	designer = new Designer();
				designer.ExcelFileName = excelFileName;
				designer.BookInfo = GetCellInfo(treeView.Nodes[0]);
				return designer;
			}
			else {
				codeDesigner.ExcelFileName = excelFileName;
				codeDesigner.BookInfo = GetCellInfo(treeView.Nodes[0]);
				return codeDesigner;
			}
		}

		/// <summary>
		/// Moves node to position index under parentNode. The index counts positions before the
		/// move, so a move to a later slot in the same parent is lowered by one. Example: children
		/// A0 B1 C2 D3, move B to index 3 (before D): index becomes 2; after removal A C D, insert
		/// at 2 gives A C B D. Moving B to index 2 becomes 1, its own index, so nothing happens and
		/// no undo records are written.
		/// </summary>
		public	void	MoveNode(TreeNode parentNode, int index, TreeNode node) {
			// Moveによって項目がずれないように調整する。
			if ( node.Parent == parentNode && index > node.Index ) {
				--index;
				if ( index == node.Index ) return;
			}

			// 削除と追加に分解して、挿入削除用のルーチンを使って
			// Undo/Redoの操作を一括して行えるようにする。
			RemoveNode(node.Parent, node.Index, node);
			InsertNode(parentNode, index, node);

			// 削除と追加をまとめてUndo/Redoが行えるように表記。
			undoList[undoList.Count - 2].Move = true;
			undoList[undoList.Count - 1].Move = true;
		}

		/// <summary>
		/// Inserts node at index among parentNode's children (0 to Nodes.Count) and records an
		/// Insert step; Undo removes the node at that same index.
		/// </summary>
		public	void	InsertNode(TreeNode parentNode, int index, TreeNode node) {
			UndoRec	undoRec = new UndoRec();

			// UndoRec レコードを登録
			undoRec.Operation	= Operation.Insert;
			undoRec.ParentNode	= parentNode;
			undoRec.Index		= index;
			undoRec.Node		= node;
			undoRec.oldCellInfo	= null;
			undoRec.newCellInfo	= null;
			undoRec.Move		= false;
			undoList.Add(undoRec);
			// Redoリストをクリア
			if ( redoList.Count > 0 ) redoList.Clear();

			// Nodeツリーに追加
			parentNode.Nodes.Insert(index, node);

			OnEditModified();
		}

		/// <summary>
		/// The caller passes the node's own index under parentNode; Undo puts node back at that
		/// index.
		/// </summary>
		public	void	RemoveNode(TreeNode parentNode, int index, TreeNode node) {
			UndoRec	undoRec = new UndoRec();

			// UndoRec レコードを登録
			undoRec.Operation	= Operation.Remove;
			undoRec.ParentNode	= parentNode;
			undoRec.Index		= index;
			undoRec.Node		= node;
			undoRec.oldCellInfo	= null;
			undoRec.newCellInfo	= null;
			undoRec.Move		= false;
			undoList.Add(undoRec);
			// Redoリストをクリア
			if ( redoList.Count > 0 ) redoList.Clear();

			// Nodeツリーから削除
			parentNode.Nodes.RemoveAt(index);

			OnEditModified();
		}

		public	void	ModifyProperty() {
			TreeNode	selectedNode = treeView.SelectedNode;
			UndoRec		undoRec = new UndoRec();

			// UndoRec レコードを登録
			undoRec.Operation	= Operation.Modify;
			undoRec.ParentNode	= selectedNode.Parent;
			undoRec.Index		= selectedNode.Index;
			undoRec.Node		= selectedNode;
			undoRec.oldCellInfo	= oldCellInfo;
			undoRec.newCellInfo	= (CellInfo)((CellInfo)propertyGrid.SelectedObject).Clone();
			undoRec.Move		= false;
			undoList.Add(undoRec);
			// Redoリストをクリア
			if ( redoList.Count > 0 ) redoList.Clear();

			oldCellInfo = undoRec.newCellInfo;
			OnEditModified();
		}

		/// <summary>
		/// Reverts the top record, or the top two if it belongs to a move, and pushes them onto
		/// redoList in the order they were undone.
		/// </summary>
		public	void	Undo() {
			if ( undoList.Count == 0 ) return;

			// For a move, the stack holds Remove then Insert, so the insert is undone first and
			// the remove second, which returns the node to its old index under its old parent.
			for ( int count = undoList[undoList.Count - 1].Move ? 2 : 1; count > 0; --count ) {
				UndoRec	undoRec = undoList[undoList.Count - 1];
				switch ( undoRec.Operation ) {
				case Operation.Insert:
					undoRec.ParentNode.Nodes.RemoveAt(undoRec.Index);
					break;
				case Operation.Remove:
					undoRec.ParentNode.Nodes.Insert(undoRec.Index, undoRec.Node);
					break;
				case Operation.Modify:
					// The node is found again by its current on-screen position; only a node
					// visible at that point is updated, and the record moves to redoList either
					// way.
					TreeNode	node = treeView.GetNodeAt(undoRec.Node.Bounds.Location);
					if ( node != null ) {
						// The node gets a copy, and the restored state is the "before" state of
						// the next change, so editing the item leaves the undo lists as they are.
						node.Tag = undoRec.oldCellInfo.Clone();
						node.Text = undoRec.oldCellInfo.ID;
						treeView.SelectedNode = node;
						propertyGrid.SelectedObject = node.Tag;
						oldCellInfo = undoRec.oldCellInfo;
					}
					break;
				}
				undoList.Remove(undoRec);
				redoList.Add(undoRec);
			}

			OnEditModified();
		}

		/// <summary>
		/// After a move is undone, the Remove record is on top of redoList, so redoing a move runs
		/// the remove and then the insert, in their first order.
		/// </summary>
		public	void	Redo() {
			if ( redoList.Count == 0 ) return;
			for ( int count = redoList[redoList.Count - 1].Move ? 2 : 1; count > 0; --count ) {
				UndoRec	undoRec = redoList[redoList.Count - 1];
				switch ( undoRec.Operation ) {
				case Operation.Insert:
					undoRec.ParentNode.Nodes.Insert(undoRec.Index, undoRec.Node);
					break;
				case Operation.Remove:
					undoRec.ParentNode.Nodes.RemoveAt(undoRec.Index);
					break;
				case Operation.Modify:
					TreeNode	node = treeView.GetNodeAt(undoRec.Node.Bounds.Location);
					if ( node != null ) {
						node.Tag = undoRec.newCellInfo.Clone();
						node.Text = undoRec.newCellInfo.ID;
						treeView.SelectedNode = node;
						propertyGrid.SelectedObject = node.Tag;
						oldCellInfo = undoRec.newCellInfo;
					}
					break;
				}
				redoList.Remove(undoRec);
				undoList.Add(undoRec);
			}

			OnEditModified();
		}

		public	void	ClearUndo() {
			undoList.Clear();
			redoList.Clear();
		}

		/// <summary>
		/// Removes the selected node with its subtree, only while the tree has focus and never the
		/// book root.
		/// </summary>
		public	void	Delete() {
			if ( treeView.Focused && treeView.SelectedNode != null ) {
				TreeNode	selectedNode = treeView.SelectedNode;
				if ( selectedNode.Parent != null )
					RemoveNode(selectedNode.Parent, selectedNode.Index, selectedNode);
			}
		}

		/// <summary>
		/// Adds a child to the selected node: one sheet under a book that has no sheet and no
		/// sibling, a cell under any sheet, and a cell under a cell only when that cell is a range.
		/// </summary>
		private void addChildButton_Click(object sender, EventArgs e)
		{
			TreeNode	selectedNode = treeView.SelectedNode;
			if ( selectedNode == null )
				return;
			else if ( selectedNode.ImageIndex == InfoKind.BookInfo && (selectedNode.NextNode != null || selectedNode.FirstNode != null) )
				return;
				// Cell の場合は、
				// Tag.CellPosition.RangeCell が TrueのときだけNodeを追加できる。
			else if ( selectedNode.ImageIndex == InfoKind.CellInfo && !((CellInfo)selectedNode.Tag).CellPosition.RangeCell )
				return;

			CellInfo	cellInfo = new CellInfo();
			// A book gets a sheet child and anything else gets a cell child; the new item's icon
			// follows its InfoKind.
			cellInfo.ID = selectedNode.ImageIndex == InfoKind.BookInfo ? "新しいシート" : "新しい項目";
			cellInfo.InfoKind = selectedNode.ImageIndex == InfoKind.BookInfo ? InfoKind.SheetInfo : InfoKind.CellInfo;
			if ( cellInfo.InfoKind == InfoKind.CellInfo )	cellInfo.CellValue.DataSource = codeDesigner.DataSource;
			TreeNode	childNode = new TreeNode();
			childNode.Text = cellInfo.ID;
			childNode.ImageIndex = childNode.SelectedImageIndex = cellInfo.InfoKind;
			childNode.Tag = cellInfo;

			// The child is appended as the last child through InsertNode, so it is one undo step,
			// and the parent stays selected.
			InsertNode(selectedNode, selectedNode.Nodes.Count, childNode);

			selectedNode.Expand();
			treeView.SelectedNode = selectedNode;
		}

		/// <summary>
		/// Moves the selected node up one place, passing through cell levels. A sheet swaps with
		/// the sheet before it. A cell enters the previous sibling as its last child when that
		/// sibling is a range, or else goes before it. A first child inside a cell moves out to
		/// just before its parent.
		/// </summary>
		private void moveUpButton_Click(object sender, EventArgs e)
		{
			TreeNode	selectedNode = treeView.SelectedNode;
			if ( selectedNode == null || selectedNode.Parent == null ) return;

			// The selected node is a sheet, a direct child of the book.
			if ( selectedNode.Parent.Parent == null ) {
				if ( selectedNode.PrevNode != null ) {
					TreeNode	prevNode = selectedNode.PrevNode;
					MoveNode(prevNode.Parent, prevNode.Index, treeView.SelectedNode);
				}
			}
			else {
				if ( selectedNode.PrevNode != null ) {
					// Example: cells X0 R1 S2 under a sheet, S selected, R a range: S becomes R's
					// last child. If R were not a range, S would go to index 1, before R.
					bool		prevIsRange = ((CellInfo)selectedNode.PrevNode.Tag).CellPosition.RangeCell;
					TreeNode	parentNode = prevIsRange ? selectedNode.PrevNode : selectedNode.PrevNode.Parent;
					MoveNode(parentNode, prevIsRange ? parentNode.Nodes.Count : selectedNode.PrevNode.Index, treeView.SelectedNode);
				}
				else if ( selectedNode.Parent.Parent.Parent != null ) {
					TreeNode	parentNode = selectedNode.Parent;
					MoveNode(parentNode.Parent, parentNode.Index, treeView.SelectedNode);
				}
			}
			// Selects the moved node again after its remove and insert.
			treeView.SelectedNode = selectedNode;
		}

		/// <summary>
		/// Mirror of moveUpButton_Click. A next sibling that is a range takes the node as its first
		/// child; otherwise the node goes after that sibling; a last child inside a cell moves to
		/// just after its parent.
		/// </summary>
		private void moveDownButton_Click(object sender, EventArgs e)
		{
			TreeNode	selectedNode = treeView.SelectedNode;
			if ( selectedNode == null || selectedNode.Parent == null ) return;

			if ( selectedNode.Parent.Parent == null ) {
				if ( selectedNode.NextNode != null ) {
					TreeNode	nextNode = selectedNode.NextNode;
					// Index + 1 of the next sibling is lowered by one in MoveNode because it is in
					// the same parent. Example: node 1, next 2: index 3 becomes 2, which swaps the
					// two.
					MoveNode(nextNode.Parent, nextNode.Index + 1, treeView.SelectedNode);
				}
			}
			else {
				if ( selectedNode.NextNode != null ) {
					bool		nextIsRange = ((CellInfo)selectedNode.NextNode.Tag).CellPosition.RangeCell;
					TreeNode	parentNode = nextIsRange ? selectedNode.NextNode : selectedNode.NextNode.Parent;
					MoveNode(parentNode, nextIsRange ? 0 : selectedNode.NextNode.Index + 1, treeView.SelectedNode);
				}
				else if ( selectedNode.Parent.Parent.Parent != null ) {
					TreeNode	parentNode = selectedNode.Parent;
					MoveNode(parentNode.Parent, parentNode.Index + 1, treeView.SelectedNode);
				}
			}
			treeView.SelectedNode = selectedNode;
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			if ( treeView.SelectedNode != null ) {
				TreeNode	selectedNode = treeView.SelectedNode;
				if ( selectedNode.Parent != null ) {
					RemoveNode(selectedNode.Parent, selectedNode.Index, selectedNode);
				}
			}
		}

		/// <summary>
		/// Points the grid at the selected tag itself, so grid edits change the tree's data
		/// directly. It also takes the "before" snapshot for ModifyProperty and sets which commands
		/// are enabled.
		/// </summary>
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e) {
			TreeNode	node = treeView.SelectedNode;
			propertyGrid.SelectedObject = node == null ? null : node.Tag;
			oldCellInfo = node == null ? null : (CellInfo)((CellInfo)node.Tag).Clone();
			// The book takes a child only while it has no sheet; addChildButton_Click keeps that rule.
			addChildButton.Enabled = node != null && (node.Parent != null || node.FirstNode == null);
			// Up and down are enabled when a sibling lies in that direction, or when the node sits
			// inside a cell (three ancestors), because it can then leave its parent.
			moveUpButton.Enabled = node != null && node.Parent != null && (
				node.PrevNode != null ||
				node.Parent != null && node.Parent.Parent != null && node.Parent.Parent.Parent != null);
			moveDownButton.Enabled = node != null && node.Parent != null && (
				node.NextNode != null ||
				node.Parent != null && node.Parent.Parent != null && node.Parent.Parent.Parent != null);
			removeButton.Enabled = node != null && node.Parent != null;
			// The context menu items follow the toolbar buttons so both give the same commands.
			addChildMenuItem.Enabled = addChildButton.Enabled;
			moveUpMenuItem.Enabled = moveUpButton.Enabled;
			moveDownMenuItem.Enabled = moveDownButton.Enabled;
			removeMenuItem.Enabled = removeButton.Enabled;
		}

		/// <summary>
		/// A right-click selects the node under the pointer, so the context menu acts on it.
		/// </summary>
		private void treeView_MouseDown(object sender, MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Right ) {
				TreeNode	node = treeView.GetNodeAt(e.Location);
				if ( node != null )		treeView.SelectedNode = node;
			}
		}

		/// <summary>
		/// Matches grid rows by their display label. Negative cell indexes and repeat intervals
		/// below 1 are put back to their previous values, then one Modify record is written with
		/// the corrected object and the grid is redrawn to show them.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if ( e.ChangedItem.Label == "ID" )
				treeView.SelectedNode.Text = (string)e.ChangedItem.Value;
			if ( e.ChangedItem.Label == "セル位置" ) {
				CellInfo	cellInfo = (CellInfo)propertyGrid.SelectedObject;
				// The whole cell position was replaced at once: if any of its four indexes is
				// negative, the old position object is restored.
				if ( cellInfo.CellPosition.StartColumnIndex < 0 || cellInfo.CellPosition.StartRowIndex < 0 ||
					 cellInfo.CellPosition.EndColumnIndex < 0 || cellInfo.CellPosition.EndRowIndex < 0 ) {
					cellInfo.CellPosition = (CellPosition)e.OldValue;
				}
			}
			// The single-index rows are checked one at a time; each negative value is put back
			// from e.OldValue.
			if ( e.ChangedItem.Label == "開始行番号" && (int)e.ChangedItem.Value < 0 ) ((CellInfo)propertyGrid.SelectedObject).CellPosition.StartRowIndex = (int)e.OldValue;
			if ( e.ChangedItem.Label == "開始列番号" && (int)e.ChangedItem.Value < 0 ) ((CellInfo)propertyGrid.SelectedObject).CellPosition.StartColumnIndex = (int)e.OldValue;
			if ( e.ChangedItem.Label == "終了行番号" && (int)e.ChangedItem.Value < 0 ) ((CellInfo)propertyGrid.SelectedObject).CellPosition.EndRowIndex = (int)e.OldValue;
			if ( e.ChangedItem.Label == "終了列番号" && (int)e.ChangedItem.Value < 0 ) ((CellInfo)propertyGrid.SelectedObject).CellPosition.EndColumnIndex = (int)e.OldValue;

			if ( e.ChangedItem.Label == "繰返し" ) {
				CellInfo	cellInfo = (CellInfo)propertyGrid.SelectedObject;
				if ( cellInfo.RepeatInfo.RepeatLength < 1 )
					cellInfo.RepeatInfo = (RepeatInfo)e.OldValue;
			}
			if ( e.ChangedItem.Label == "繰返し間隔" && (int)e.ChangedItem.Value < 1 ) ((CellInfo)propertyGrid.SelectedObject).RepeatInfo.RepeatLength = (int)e.OldValue;

			// Runs after the corrections so the undo record never holds a rejected value.
			ModifyProperty();
			propertyGrid.Refresh();
		}

		/// <summary>
		/// Copies the edited label into the selected tag's ID and records the change; the tree
		/// updates the node text itself.
		/// </summary>
		private void treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e) {
			CellInfo	cellInfo = (CellInfo)treeView.SelectedNode.Tag;
			// Label is null when the edit was cancelled; a Modify record is still pushed, with
			// equal before and after.
			if ( e.Label != null )	cellInfo.ID = e.Label;
			ModifyProperty();
			propertyGrid.Refresh();
		}

		private void treeView_DoubleClick(object sender, EventArgs e)
		{
			TreeNode	selectedNode = treeView.SelectedNode;
			if ( selectedNode != null )
				selectedNode.BeginEdit();
		}

		/// <summary>
		/// F2 starts editing the label; Delete removes the node through Delete, which also needs
		/// tree focus.
		/// </summary>
		private void treeView_KeyUp(object sender, KeyEventArgs e)
		{
			TreeNode	selectedNode = treeView.SelectedNode;
			switch ( e.KeyCode ) {
			case Keys.F2:
				if ( selectedNode != null )
					selectedNode.BeginEdit();
				break;
			case Keys.Delete:
				if ( treeView.Focused )	Delete();
				break;
			}
		}

		/// <summary>
		/// Starts an in-tree drag carrying the TreeNode, allowing only a move.
		/// </summary>
		private void treeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			DoDragDrop(e.Item, DragDropEffects.Move);
		}

		/// <summary>
		/// Sorts the incoming data into a tree-node move or an external drop, sets the label text
		/// and hides the label. Any other data leaves the effect at None and returns before
		/// touching the label.
		/// </summary>
		private void treeView_DragEnter(object sender, DragEventArgs e) {
			treeView.Focus();

			dropTreeNode = null;
			e.Effect = DragDropEffects.None;
			// A dragged TreeNode is looked up by its type's full name as the data format.
			if ( e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false) ) {
				e.Effect = DragDropEffects.Move;
				TreeNode	tn = ((TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode"));
				dropLabel.Text = tn.Text;
			}
			else if ( e.Data.GetDataPresent("Link") || e.Data.GetDataPresent("DataInterchangeFormat") ) {
				OnTemplateEditorDragEnter();
				// ExcelDrop.GetDropData reads the external data; its cell text becomes the label.
				_DropData	dropData = ExcelDrop.GetDropData(e);
				e.Effect = DragDropEffects.Copy;
				// With Shift held, the drop creates variable items named by keyword.
				if ( IsVariableDrop(e) ) {
					dropLabel.ForeColor = Color.Green;
					dropLabel.Text = String.Format("変数指定({0})", keyword);
				}
				else {
					dropLabel.ForeColor = Color.Blue;
					dropLabel.Text = dropData.cell;
				}
			}
			else return;

			// The label stays hidden until DragOver places it near the pointer; BringToFront keeps
			// it drawn above the split container.
			dropLabel.ForeColor = Color.Blue;
			dropLabel.Visible = false;
			dropLabel.BringToFront();
		}

		/// <summary>
		/// Runs while a drag moves over the tree. It scrolls near the edges, chooses the target
		/// node and whether to insert before it or drop into it, and shows the label, the selection
		/// or the insertion mark to match.
		/// </summary>
		private void treeView_DragOver(object sender, DragEventArgs e)
		{
			if ( !e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false) &&
				!e.Data.GetDataPresent("Link") && !e.Data.GetDataPresent("DataInterchangeFormat") ) return;

			Point		point = treeView.PointToClient(new Point(e.X, e.Y));
			if ( point.Y < scrollMargin )
				SendMessage(treeView.Handle, WM_VSCROLL, (IntPtr)SB_LINEUP, (IntPtr)0);
			else if ( point.Y > treeView.Bounds.Height - scrollMargin )
				SendMessage(treeView.Handle, WM_VSCROLL, (IntPtr)SB_LINEDOWN, (IntPtr)0);

			// Over empty space the last sheet, the last child of the book, is used as the target.
			TreeNode	dropNode = treeView.GetNodeAt(point);
			if ( dropNode == null ) {
				if ( treeView.Nodes.Count > 0 && treeView.Nodes[0].Nodes.Count > 0 )
					dropNode = treeView.Nodes[0].Nodes[treeView.Nodes[0].Nodes.Count - 1];
				if ( dropNode == null )	return;
			}

			dropTreeNode = dropNode;
			insertMode = false;
			effect = DragDropEffects.None;
			// The book root is never a target, so effect stays None over it.
			if ( dropNode.Parent != null ) {
				if ( e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false) ) {
					TreeNode	tn = ((TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode"));
					// The dragged node is a sheet. It may only go before another sheet, and only
					// when the pointer is in that sheet's top third. Example: bounds Y 40, height
					// 18: the pointer must be above Y 46.
					if ( tn.Parent != null && tn.Parent.Parent == null ) {
						if ( dropNode.Parent.Parent == null ) {
							if ( point.Y	< dropNode.Bounds.Y + dropNode.Bounds.Height / 3 ) {
								effect = DragDropEffects.Move;
								insertMode = true;
							}
						}
					}
					else if ( tn.Parent != null ) {
						if ( !IsChildNode(dropNode, tn) )
							effect = DragDropEffects.Move;
						if ( effect == DragDropEffects.Move && dropNode.Parent.Parent != null ) {
							if ( point.Y	< dropNode.Bounds.Y + dropNode.Bounds.Height / 3 )
								insertMode = true;
						}
					}
				}
				else {
					// External data is always a copy. Over a sheet it goes inside; over a cell's
					// top third it is inserted before.
					effect = DragDropEffects.Copy;

					//	Sheetアイコンを選択している時はセルを挿入しない
					if ( dropNode.Parent.Parent != null &&
						 point.Y < dropNode.Bounds.Y + dropNode.Bounds.Height / 3 )
						insertMode = true;

					// The file and sheet names are taken from each DragOver so timer_Tick can name
					// the book and the sheet.
					if ( excelFileName != ExcelDrop.GetDropData(e).filename )
						excelFileName = ExcelDrop.GetDropData(e).filename;
					if ( excelSheetName != ExcelDrop.GetDropData(e).sheetname )
						excelSheetName = ExcelDrop.GetDropData(e).sheetname;

					if ( IsVariableDrop(e) ) {
						dropLabel.ForeColor = Color.Green;
						dropLabel.Text = String.Format("変数指定({0})", keyword);
					}
					else {
						dropLabel.ForeColor = Color.Blue;
						dropLabel.Text = ExcelDrop.GetDropData(e).cell;
					}
				}
			}

			// The label trails the pointer by 20 pixels down and to the right.
			dropLabel.Location = new Point(point.X + 20, point.Y + 20);
			dropLabel.Visible = true;

			e.Effect = effect;
			// In insert mode, or when the target has scrolled wholly above the view, nothing is
			// selected and the insertion mark shows the place instead.
			if ( !insertMode && dropTreeNode.Bounds.Top + dropTreeNode.Bounds.Height >= 0 )
				treeView.SelectedNode = dropTreeNode;
			else	treeView.SelectedNode = null;

			SendMessage(treeView.Handle, TVM_SETINSERTMARK, (IntPtr)0, insertMode ? dropTreeNode.Handle : (IntPtr)0);
		}

		/// <summary>
		/// Acts on the target and mode left by the last DragOver. A tree node is moved at once;
		/// external data is handed to timer_Tick through dragEventArgs and the timer. Any other
		/// case only clears the drag feedback.
		/// </summary>
		private void treeView_DragDrop(object sender, DragEventArgs e) {
			if ( dropTreeNode == null ) return;

			if ( effect != DragDropEffects.None ) {
				if ( e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false) ) { // TreeNode変更
					TreeNode	tn = ((TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode"));
					// Dropping a node onto itself skips the move and falls through to the cleanup
					// at the end.
					if ( tn != dropTreeNode ) {
						if ( insertMode ) {
							// Insert mode places the node just before the target, at the target's
							// index in its parent.
							MoveNode(dropTreeNode.Parent, dropTreeNode.Index, tn);
							tn.Expand();
							treeView.SelectedNode = tn;
						}
						else {
							// dropTreeNode が RangeCellのときはその下に挿入し、dropTreeNodeを展開
							if ( ((CellInfo)dropTreeNode.Tag).CellPosition.RangeCell ) {
								MoveNode(dropTreeNode, dropTreeNode.Nodes.Count, tn);
								dropTreeNode.Expand();
								treeView.SelectedNode = dropTreeNode;
							}
							// dropTreeNode が非RangeCellのときもその下にDNDしたNodeを挿入し、
							// DNDしたNodeを展開
							else {
								MoveNode(dropTreeNode, dropTreeNode.Nodes.Count, tn);
								tn.Expand();
								treeView.SelectedNode = tn;
							}
						}

						dropLabel.Visible = false;
						SendMessage(treeView.Handle, TVM_SETINSERTMARK, (IntPtr)0, (IntPtr)0);

						return;
					}
				}
				if ( e.Data.GetDataPresent("Link") || e.Data.GetDataPresent("DataInterchangeFormat") ) {
					if ( dropTreeNode != null ) {
						OnTemplateEditorDropOver();

						// The drop is finished later in timer_Tick; the handler returns at once
						// with the data saved.
						dragEventArgs = e;
						timer.Start();
						return;
					}
				}
			}

			treeView.SelectedNode = dropTreeNode;
			dropLabel.Visible = false;
			SendMessage(treeView.Handle, TVM_SETINSERTMARK, (IntPtr)0, (IntPtr)0);
		}

		/// <summary>
		/// Puts the selection back on the last target, hides the label and clears the insertion
		/// mark. The DropOver event is raised even when no target was ever chosen.
		/// </summary>
		private void treeView_DragLeave(object sender, EventArgs e)
		{
			if ( dropTreeNode != null ) {
				treeView.SelectedNode = dropTreeNode;
				dropLabel.Visible = false;
				SendMessage(treeView.Handle, TVM_SETINSERTMARK, (IntPtr)0, (IntPtr)0);
			}

			OnTemplateEditorDropOver();
		}

		/// <summary>
		/// timerから呼び出される処理
		/// 変数指定の登録と、cellデータの登録の2種類に別れているので
		/// それを処理する
		/// </summary>
		private void timer_Tick(object sender, EventArgs e) {
			// Stopped first so each drop is handled once.
			timer.Stop();

			// Shiftキーが押されているときは変数指定で登録処理を行う
			if ( IsVariableDrop(dragEventArgs) ) {
				// One entry per variable found in the dropped data with the keyword; each entry's
				// name and 1-based position become a new cell item.
				_VariableData[]		variableData
									= ExcelDrop.GetVariableData(dragEventArgs, keyword, deleteKeyword);
				if ( variableData != null && variableData.Length > 0 ) {
					TreeNode	rootNode = treeView.Nodes[0];
					CellInfo	rootData = (CellInfo)rootNode.Tag;
					// The book is named after the dropped file without its extension, and a target
					// sheet after the dropped sheet.
					rootData.ID = Path.GetFileNameWithoutExtension(excelFileName);
					rootNode.Text = Path.GetFileNameWithoutExtension(excelFileName);
					if ( !insertMode ) {
						CellInfo	dropInfo = (CellInfo)dropTreeNode.Tag;
						if ( dropInfo.InfoKind == InfoKind.SheetInfo ) {
							dropInfo.ID = excelSheetName;
							dropInfo.SheetName = excelSheetName;
							dropTreeNode.Text = excelSheetName;
						}
					}
					propertyGrid.Refresh();

					foreach ( _VariableData data in variableData ) {
						CellInfo	cellInfo = new CellInfo();
						cellInfo.ID = data.name;
						// Example: x 3, y 5 give column index 2 and row index 4, a single-cell
						// item.
						cellInfo.CellPosition.StartColumnIndex = cellInfo.CellPosition.EndColumnIndex = data.x - 1;
						cellInfo.CellPosition.StartRowIndex = cellInfo.CellPosition.EndRowIndex = data.y - 1;
						cellInfo.CellValue.DataType = DataType.自動;
						cellInfo.CellType = CellType.変数名;
						cellInfo.InfoKind = InfoKind.CellInfo;
						cellInfo.CellValue.DataSource = codeDesigner.DataSource;
						TreeNode	node = GetNode(cellInfo, 2);
						// Each insert goes at the target's current index. The target shifts down
						// after each one, so the items keep their order before it, and each item
						// is its own undo step.
						if ( insertMode ) {
							InsertNode(dropTreeNode.Parent, dropTreeNode.Index, node);
							node.Expand();
						}
						else {
							TreeNode	targetNode = dropTreeNode;
							// A plain, non-range cell cannot take the items, so they go to its
							// parent instead; sheets and range cells take them as children.
							if ( !((CellInfo)targetNode.Tag).CellPosition.RangeCell &&
								 ((CellInfo)targetNode.Tag).InfoKind == InfoKind.CellInfo ) {
								targetNode = dropTreeNode.Parent;
							}
							InsertNode(targetNode, targetNode.Nodes.Count, node);
							targetNode.Expand();
							treeView.SelectedNode = targetNode;
						}
					}
				}

				dropLabel.Visible = false;
				SendMessage(treeView.Handle, TVM_SETINSERTMARK, (IntPtr)0, (IntPtr)0);

				return;
			}

			// Drop coordinates are 1-based; -1 means missing, and a start column of 0 means whole
			// rows. Data without a start cell, and whole rows reaching ExcelDrop.xls_maxrow, are
			// ignored.
			_DropData	dropData = ExcelDrop.GetDropData(dragEventArgs);
			if ( dropData != null && dropData.sx != -1 &&
				 dropData.sy != -1 &&
				 (dropData.sx != 0 || dropData.ey < ExcelDrop.xls_maxrow) ) {

				// May show a dialog for block selections; null means it was cancelled, and the
				// drop ends in the cleanup below.
				CellInfo	cellInfo = GetDropDataCellInfo(dropData);
				if ( cellInfo != null ) {
					TreeNode	rootNode = treeView.Nodes[0];
					CellInfo	rootData = (CellInfo)rootNode.Tag;
					rootData.ID = Path.GetFileNameWithoutExtension(excelFileName);
					rootNode.Text = Path.GetFileNameWithoutExtension(excelFileName);

					TreeNode	node = GetNode(cellInfo, 2);
					if ( insertMode ) {
						InsertNode(dropTreeNode.Parent, dropTreeNode.Index, node);
						node.Expand();
						treeView.SelectedNode = node;
					}
					else {
						CellInfo	dropInfo = (CellInfo)dropTreeNode.Tag;
						if ( dropInfo.InfoKind == InfoKind.SheetInfo ) {
							dropInfo.ID = excelSheetName;
							dropInfo.SheetName = excelSheetName;
							dropTreeNode.Text = excelSheetName;
						}
						TreeNode	targetNode = dropTreeNode;
						if ( !((CellInfo)targetNode.Tag).CellPosition.RangeCell &&
							 ((CellInfo)targetNode.Tag).InfoKind == InfoKind.CellInfo ) {
							targetNode = dropTreeNode.Parent;
						}
						InsertNode(targetNode, targetNode.Nodes.Count, node);
						targetNode.Expand();
						treeView.SelectedNode = targetNode;
					}
					propertyGrid.Refresh();

					dropLabel.Visible = false;
					SendMessage(treeView.Handle, TVM_SETINSERTMARK, (IntPtr)0, (IntPtr)0);
					return;
				}
			}

			// Reached when the data gave no item; only the drag feedback is cleared.
			treeView.SelectedNode = dropTreeNode;
			dropLabel.Visible = false;
			SendMessage(treeView.Handle, TVM_SETINSERTMARK, (IntPtr)0, (IntPtr)0);
		}

		/// <summary>
		/// Builds a node and its subtree from cellInfo and rewrites each InfoKind from depth: 0 for
		/// the book, 1 for sheets, 2 for every deeper level. The icon index equals InfoKind.
		/// Example: called with level 2, children get 3, which is clamped back to 2.
		/// </summary>
		private	 TreeNode	GetNode(CellInfo cellInfo, int level) {
			cellInfo.InfoKind = level < 2 ? level : 2;
			TreeNode	node = new TreeNode();
			node.Text = cellInfo.ID;
			node.ImageIndex = node.SelectedImageIndex = cellInfo.InfoKind;
			node.Tag = cellInfo;

			foreach ( CellInfo childInfo in cellInfo.CellInfoes )
				node.Nodes.Add(GetNode(childInfo, cellInfo.InfoKind + 1));

			return node;
		}

		/// <summary>
		/// Writes the tree back into the tags in place: each tag's CellInfoes is emptied and
		/// refilled from its child nodes in order, recursively. A node with no tag yields null.
		/// </summary>
		private	CellInfo	GetCellInfo(TreeNode node) {
			CellInfo	cellInfo = (CellInfo)node.Tag;
			if ( cellInfo == null ) return null;

			cellInfo.CellInfoes.Clear();
			foreach ( TreeNode childNode in node.Nodes )
				cellInfo.CellInfoes.Add(GetCellInfo(childNode));

			return cellInfo;
		}

		/// <summary>
		/// Turns a dropped range (1-based sx, sy to ex, ey) into a new CellInfo. A single cell, a
		/// whole single row or column, a straight line, or a block are each handled in their own
		/// way; a block asks for a repeat kind and returns null when the dialog is cancelled.
		/// </summary>
		private	CellInfo	GetDropDataCellInfo(_DropData dropData) {
			// An end of -1 on both axes means a single cell. Example: C4 gives sx 3, sy 4 and
			// start and end indexes (2, 3).
			if ( dropData.ex == -1 && dropData.ey == -1 ) {
				CellInfo	cellInfo = new CellInfo();
				cellInfo.ID = dropData.cell;
				cellInfo.CellPosition.StartColumnIndex = dropData.sx - 1;
				cellInfo.CellPosition.StartRowIndex = dropData.sy - 1;
				cellInfo.CellPosition.EndColumnIndex = dropData.sx - 1;
				cellInfo.CellPosition.EndRowIndex = dropData.sy - 1;
				cellInfo.CellValue.DataType = (DataType)dropData.datatype;
				cellInfo.RepeatInfo.RepeatType = RepeatType.なし;
				cellInfo.InfoKind = InfoKind.CellInfo;
				cellInfo.SheetName = dropData.sheetname;
				cellInfo.CellValue.DataSource = codeDesigner.DataSource;

				return cellInfo;
			}
			else if ( (dropData.sy == 0 && dropData.sx == dropData.ex) ||
					(dropData.sx == 0 && dropData.sy == dropData.ey) ) {
				// 列のみ指定/行のみ指定のとき100%勘違いによる指定なので
				// 意味のある列のみ/行指定に置き換える。
				// 今まで作成した帳票を動かなくさないために、こういう処理を入れてある。
				int		maxCol = codeDesigner.FileType == FileType.xls ? 255 : 16383;
				int		maxRow = codeDesigner.FileType == FileType.xls ? 65535 : 1048575;
				// maxCol and maxRow are the last zero-based column and row of the file type.
				// Example: whole column C in a .xls gives sx = ex = 3 and sy 0, so the range is
				// column 2, rows 0 to 65535.
				CellInfo	cellInfo = new CellInfo();
				cellInfo.ID = dropData.cell;
				cellInfo.CellPosition.StartColumnIndex = dropData.sx == 0 ? 0 : dropData.sx - 1;
				cellInfo.CellPosition.StartRowIndex = dropData.sy == 0 ? 0 : dropData.sy - 1;
				cellInfo.CellPosition.EndColumnIndex = dropData.sx == 0 ? maxCol : dropData.ex - 1;
				cellInfo.CellPosition.EndRowIndex = dropData.sy == 0 ? maxRow : dropData.ey - 1;
				cellInfo.CellValue.DataType = (DataType)dropData.datatype;
				cellInfo.RepeatInfo.RepeatType = RepeatType.なし;
				cellInfo.InfoKind = InfoKind.CellInfo;
				cellInfo.SheetName = dropData.sheetname;
				cellInfo.CellValue.DataSource = codeDesigner.DataSource;

				return cellInfo;
			}
			else if ( (dropData.sx == dropData.ex && dropData.sy != dropData.ey) ||
					  (dropData.sx != dropData.ex && dropData.sy == dropData.ey) ) {
				// 単純に一直線にDnDしてきたとき
				CellInfo	rootInfo = new CellInfo();
				rootInfo.ID = dropData.cell;
				rootInfo.CellPosition.StartColumnIndex = dropData.sx - 1;
				rootInfo.CellPosition.StartRowIndex = dropData.sy - 1;
				rootInfo.CellPosition.EndColumnIndex = dropData.ex - 1;
				rootInfo.CellPosition.EndRowIndex = dropData.ey - 1;
				rootInfo.CellPosition.RangeCell = true;
				rootInfo.CellValue.DataType = (DataType)dropData.datatype;
				rootInfo.RepeatInfo.RepeatType = RepeatType.なし;
				rootInfo.InfoKind = InfoKind.CellInfo;
				rootInfo.SheetName = dropData.sheetname;
				rootInfo.CellValue.DataSource = codeDesigner.DataSource;

				// One child per cell that is not hidden inside a merge. Example: B2:B4 (sx = ex =
				// 2, sy 2, ey 4) gives a range over column 1, rows 1 to 3, with three children
				// named by their position.
				for ( int i = dropData.sy; i <= dropData.ey; ++i ) {
					for ( int j = dropData.sx; j <= dropData.ex; ++j ) {
						if ( CheckMergeCell(dropData, j, i) ) {
							CellInfo	childInfo = new CellInfo();
							childInfo.CellPosition.StartColumnIndex = j - 1;
							childInfo.CellPosition.StartRowIndex = i - 1;
							childInfo.CellPosition.EndColumnIndex = j - 1;
							childInfo.CellPosition.EndRowIndex = i - 1;
							childInfo.ID = childInfo.CellPosition.ToString();
							childInfo.CellValue.DataType = (DataType)dropData.datatype;
							childInfo.RepeatInfo.RepeatType = RepeatType.なし;
							childInfo.InfoKind = InfoKind.CellInfo;
							childInfo.SheetName = dropData.sheetname;
							childInfo.CellValue.DataSource = codeDesigner.DataSource;
							rootInfo.CellInfoes.Add(childInfo);
						}
					}
				}

				return rootInfo;
			}
			else {
				// A block spanning several rows and columns, or a whole-row or whole-column range
				// that the branches above do not cover, asks which repeat to build.
				RepeatTypeDialog
						repeatTypeDialog = new RepeatTypeDialog();
				// Vertical repeat needs known columns and more than one row, horizontal needs
				// known rows and more than one column, and "each cell" needs both start indexes to
				// be known.
				repeatTypeDialog.VerticalRadioButtonEnabled = dropData.sx != 0 && dropData.sy != dropData.ey;
				repeatTypeDialog.HorizontalRadioButtonEnabled = dropData.sy != 0 && dropData.sx != dropData.ex;
				repeatTypeDialog.EachRadioButtonEnabled = dropData.sx != 0 && dropData.sy != 0;
				if ( repeatTypeDialog.ShowDialog() != DialogResult.OK ) {
					repeatTypeDialog.Dispose();
					return null;
				}

				CellInfo	cellInfo = new CellInfo();
				switch ( repeatTypeDialog.RepeatKind ) {
				// Vertical repeat over the block, one repetition per row. Several columns give a
				// child per column on the first row, and the parent's data type stays unset.
				case 0:
					cellInfo.ID = dropData.cell;
					cellInfo.CellPosition.StartColumnIndex = dropData.sx - 1;
					cellInfo.CellPosition.StartRowIndex = dropData.sy == 0 ? 0 : dropData.sy - 1;
					cellInfo.CellPosition.EndColumnIndex = dropData.ex - 1;
					cellInfo.CellPosition.EndRowIndex = dropData.ey == 0 ? 0 : dropData.ey - 1;
					cellInfo.CellPosition.RangeCell = true;
					cellInfo.RepeatInfo.RepeatType = RepeatType.縦方向;
					// Example: B2:D5 gives sy 2, ey 5, so RepeatTimes 4, and children at columns 1
					// to 3 on row 1. Whole columns (sy 0) give 0.
					cellInfo.RepeatInfo.RepeatTimes = dropData.sy == 0 ? 0 : dropData.ey - dropData.sy + 1;
					cellInfo.InfoKind = InfoKind.CellInfo;
					cellInfo.SheetName = dropData.sheetname;
					cellInfo.CellValue.DataSource = codeDesigner.DataSource;
					if ( dropData.sx == dropData.ex )
						cellInfo.CellValue.DataType = (DataType)dropData.datatype;
					else {
						cellInfo.CellValue.DataType = DataType.未設定;
						for ( int i = dropData.sx; i <= dropData.ex; ++i ) {
							CellInfo	childInfo = new CellInfo();
							childInfo.CellPosition.StartColumnIndex = i - 1;
							childInfo.CellPosition.StartRowIndex = dropData.sy == 0 ? 0 : dropData.sy - 1;
							childInfo.CellPosition.EndColumnIndex = i - 1;
							childInfo.CellPosition.EndRowIndex = dropData.sy == 0 ? 0 : dropData.sy - 1;
							childInfo.ID = childInfo.CellPosition.ToString();
							childInfo.CellValue.DataType = (DataType)dropData.datatype;
							childInfo.RepeatInfo.RepeatType = RepeatType.なし;
							childInfo.InfoKind = InfoKind.CellInfo;
							childInfo.SheetName = dropData.sheetname;
							childInfo.CellValue.DataSource = codeDesigner.DataSource;
							cellInfo.CellInfoes.Add(childInfo);
						}
					}
					break;
				// Horizontal repeat, one repetition per column. Several rows give a child per row
				// in the first column.
				case 1:
					cellInfo.ID = dropData.cell;
					cellInfo.CellPosition.StartColumnIndex = dropData.sx == 0 ? 0 : dropData.sx - 1;
					cellInfo.CellPosition.StartRowIndex = dropData.sy - 1;
					cellInfo.CellPosition.EndColumnIndex = dropData.ex == 0 ? 0 : dropData.ex - 1;
					cellInfo.CellPosition.EndRowIndex = dropData.ey - 1;
					cellInfo.CellPosition.RangeCell = true;
					cellInfo.RepeatInfo.RepeatType = RepeatType.横方向;
					cellInfo.RepeatInfo.RepeatTimes = dropData.sx == 0 ? 0 : dropData.ex - dropData.sx + 1;
					cellInfo.InfoKind = InfoKind.CellInfo;
					cellInfo.SheetName = dropData.sheetname;
					cellInfo.CellValue.DataSource = codeDesigner.DataSource;
					if ( dropData.sy == dropData.ey )
						cellInfo.CellValue.DataType = (DataType)dropData.datatype;
					else {
						cellInfo.CellValue.DataType = DataType.未設定;
						for ( int i = dropData.sy; i <= dropData.ey; ++i ) {
							CellInfo	childInfo = new CellInfo();
							childInfo.CellPosition.StartColumnIndex = dropData.sx == 0 ? 0 : dropData.sx - 1;
							childInfo.CellPosition.StartRowIndex = i - 1;
							childInfo.CellPosition.EndColumnIndex = dropData.sx == 0 ? 0 : dropData.sx - 1;
							childInfo.CellPosition.EndRowIndex = i - 1;
							childInfo.ID = childInfo.CellPosition.ToString();
							childInfo.CellValue.DataType = (DataType)dropData.datatype;
							childInfo.RepeatInfo.RepeatType = RepeatType.なし;
							childInfo.InfoKind = InfoKind.CellInfo;
							childInfo.SheetName = dropData.sheetname;
							childInfo.CellValue.DataSource = codeDesigner.DataSource;
							cellInfo.CellInfoes.Add(childInfo);
						}
					}
					break;
				// A range over the block with no repeat and one child per cell that is not hidden
				// inside a merge, as in the straight-line case.
				case 2:
					cellInfo.ID = dropData.cell;
					cellInfo.CellPosition.StartColumnIndex = dropData.sx - 1;
					cellInfo.CellPosition.StartRowIndex = dropData.sy - 1;
					cellInfo.CellPosition.EndColumnIndex = dropData.ex - 1;
					cellInfo.CellPosition.EndRowIndex = dropData.ey - 1;
					cellInfo.CellValue.DataType = DataType.未設定;
					cellInfo.CellPosition.RangeCell = true;
					cellInfo.RepeatInfo.RepeatType = RepeatType.なし;
					cellInfo.InfoKind = InfoKind.CellInfo;
					cellInfo.SheetName = dropData.sheetname;
					cellInfo.CellValue.DataSource = codeDesigner.DataSource;
					for ( int i = dropData.sy; i <= dropData.ey; ++i ) {
						for ( int j = dropData.sx; j <= dropData.ex; ++j ) {
							if ( CheckMergeCell(dropData, j, i) ) {
								CellInfo	childInfo = new CellInfo();
								childInfo.CellPosition.StartColumnIndex = j - 1;
								childInfo.CellPosition.StartRowIndex = i - 1;
								childInfo.CellPosition.EndColumnIndex = j - 1;
								childInfo.CellPosition.EndRowIndex = i - 1;
								childInfo.ID = childInfo.CellPosition.ToString();
								childInfo.CellValue.DataType = (DataType)dropData.datatype;
								childInfo.RepeatInfo.RepeatType = RepeatType.なし;
								childInfo.InfoKind = InfoKind.CellInfo;
								childInfo.SheetName = dropData.sheetname;
								childInfo.CellValue.DataSource = codeDesigner.DataSource;
								cellInfo.CellInfoes.Add(childInfo);
							}
						}
					}
					break;
				// Only the block's top-left cell becomes a single item.
				case 3:
					cellInfo.ID = dropData.cell;
					cellInfo.CellPosition.StartColumnIndex = dropData.sx - 1;
					cellInfo.CellPosition.StartRowIndex = dropData.sy - 1;
					cellInfo.CellPosition.EndColumnIndex = dropData.sx - 1;
					cellInfo.CellPosition.EndRowIndex = dropData.sy - 1;
					cellInfo.CellValue.DataType = (DataType)dropData.datatype;
					cellInfo.RepeatInfo.RepeatType = RepeatType.なし;
					cellInfo.InfoKind = InfoKind.CellInfo;
					cellInfo.SheetName = dropData.sheetname;
					cellInfo.CellValue.DataSource = codeDesigner.DataSource;
					break;
				}
				// The dialog is disposed on both the cancel and the OK path.
				repeatTypeDialog.Dispose();
				return cellInfo;
			}
		}

		/// <summary>
		/// Shift held over the tree asks for variable items. Mono's X11 drag and drop always gives
		/// a KeyState of 0, so the keyboard's own state is asked as well.
		/// </summary>
		private	static	bool	IsVariableDrop(DragEventArgs e) {
			// KeyState bit 4 is Shift. ModifierKeys is read at call time, so from timer_Tick it
			// shows the keyboard shortly after the drop.
			return (e.KeyState & 4) == 4 || (ModifierKeys & Keys.Shift) == Keys.Shift;
		}

		/// <summary>
		/// True when node2 is an ancestor of node1 at any depth, walking up through the parents; a
		/// node is not its own child.
		/// </summary>
		private	static	bool	IsChildNode(TreeNode node1, TreeNode node2) {
			if ( node1.Parent == node2 ) return true;
			if ( node1.Parent != null && IsChildNode(node1.Parent, node2) ) return true;
			return false;
		}

		private	void	OnEditModified() {
			if ( EditModified != null )
				EditModified(this, new EventArgs());
		}

		/// <summary>
		/// Returns false only for a cell (1-based col, row) inside a merged area other than that
		/// area's top-left cell, so each merge gives one child. Example: merge at (2, 3) spanning 2
		/// by 2: (3, 4) is false and (2, 3) is true.
		/// </summary>
		private bool CheckMergeCell(_DropData dropData, int col, int row) {
			foreach ( MergeCell mergeCell in dropData.mergeCell ) {
				if ( mergeCell.posX == col && mergeCell.posY == row ) return true;
				if ( (col >= mergeCell.posX && col < mergeCell.posX + mergeCell.countX) &&
					 (row >= mergeCell.posY && row < mergeCell.posY + mergeCell.countY) &&
					 (mergeCell.posX != col || mergeCell.posY != row) )
					return false;
			}
			return true;
		}

		/// <summary>
		/// components owns the context menu, image list and timer, so they are disposed with this
		/// control.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls and wires every handler; the context menu items share the toolbar
		/// buttons' handlers. The timer fires 10 ms after it is started, and the placeholder Book
		/// node is replaced by Clear or SetCodeDesigner.
		/// </summary>
		private void InitializeComponent() {
			this.components = new Container();
			TreeNode bookTreeNode = new TreeNode("Book", 0, 0);
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DesignEditor));
			this.splitContainer = new SplitContainer();
			this.treeView = new TreeView();
			this.contextMenuStrip = new ContextMenuStrip(this.components);
			this.addChildMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.moveUpMenuItem = new ToolStripMenuItem();
			this.moveDownMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator4 = new ToolStripSeparator();
			this.removeMenuItem = new ToolStripMenuItem();
			this.imageList = new ImageList(this.components);
			this.toolStrip = new ToolStrip();
			this.addChildButton = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.moveUpButton = new ToolStripButton();
			this.moveDownButton = new ToolStripButton();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.removeButton = new ToolStripButton();
			this.propertyGrid = new PropertyGrid();
			this.timer = new Timer(this.components);
			this.openFileDialog = new OpenFileDialog();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			//
			// splitContainer
			//
			this.splitContainer.Dock = DockStyle.Fill;
			this.splitContainer.Location = new Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.treeView);
			this.splitContainer.Panel1.Controls.Add(this.toolStrip);
			this.splitContainer.Panel2.Controls.Add(this.propertyGrid);
			this.splitContainer.Size = new Size(480, 360);
			this.splitContainer.SplitterDistance = 177;
			this.splitContainer.TabIndex = 0;
			//
			// treeView
			//
			this.treeView.AllowDrop = true;
			this.treeView.ContextMenuStrip = this.contextMenuStrip;
			this.treeView.Dock = DockStyle.Fill;
			this.treeView.HideSelection = false;
			this.treeView.ImageIndex = 0;
			this.treeView.ImageList = this.imageList;
			this.treeView.LabelEdit = true;
			this.treeView.Location = new Point(0, 25);
			this.treeView.Name = "treeView";
			bookTreeNode.ImageIndex = 0;
			bookTreeNode.Name = "bookNode";
			bookTreeNode.SelectedImageIndex = 0;
			bookTreeNode.Text = "Book";
			this.treeView.Nodes.AddRange(new TreeNode[] { bookTreeNode });
			this.treeView.SelectedImageIndex = 0;
			this.treeView.Size = new Size(177, 335);
			this.treeView.TabIndex = 1;
			this.treeView.DragLeave += new EventHandler(this.treeView_DragLeave);
			this.treeView.AfterLabelEdit += new NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
			this.treeView.DoubleClick += new EventHandler(this.treeView_DoubleClick);
			this.treeView.DragDrop += new DragEventHandler(this.treeView_DragDrop);
			this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.MouseDown += new MouseEventHandler(this.treeView_MouseDown);
			this.treeView.DragEnter += new DragEventHandler(this.treeView_DragEnter);
			this.treeView.KeyUp += new KeyEventHandler(this.treeView_KeyUp);
			this.treeView.ItemDrag += new ItemDragEventHandler(this.treeView_ItemDrag);
			this.treeView.DragOver += new DragEventHandler(this.treeView_DragOver);
			//
			// contextMenuStrip
			//
			this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
				this.addChildMenuItem,
				this.toolStripSeparator3,
				this.moveUpMenuItem,
				this.moveDownMenuItem,
				this.toolStripSeparator4,
				this.removeMenuItem });
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new Size(137, 104);
			//
			// addChildMenuItem
			//
			this.addChildMenuItem.Image = (Image)resources.GetObject("addChildMenuItem.Image");
			this.addChildMenuItem.ImageTransparentColor = Color.Fuchsia;
			this.addChildMenuItem.Name = "addChildMenuItem";
			this.addChildMenuItem.Size = new Size(136, 22);
			this.addChildMenuItem.Text = "子に追加";
			this.addChildMenuItem.Click += new EventHandler(this.addChildButton_Click);
			//
			// toolStripSeparator3
			//
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new Size(133, 6);
			//
			// moveUpMenuItem
			//
			this.moveUpMenuItem.Image = (Image)resources.GetObject("moveUpMenuItem.Image");
			this.moveUpMenuItem.ImageTransparentColor = Color.Fuchsia;
			this.moveUpMenuItem.Name = "moveUpMenuItem";
			this.moveUpMenuItem.Size = new Size(136, 22);
			this.moveUpMenuItem.Text = "上に移動";
			this.moveUpMenuItem.Click += new EventHandler(this.moveUpButton_Click);
			//
			// moveDownMenuItem
			//
			this.moveDownMenuItem.Image = (Image)resources.GetObject("moveDownMenuItem.Image");
			this.moveDownMenuItem.ImageTransparentColor = Color.Fuchsia;
			this.moveDownMenuItem.Name = "moveDownMenuItem";
			this.moveDownMenuItem.Size = new Size(136, 22);
			this.moveDownMenuItem.Text = "下に移動";
			this.moveDownMenuItem.Click += new EventHandler(this.moveDownButton_Click);
			//
			// toolStripSeparator4
			//
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new Size(133, 6);
			//
			// removeMenuItem
			//
			this.removeMenuItem.Image = (Image)resources.GetObject("removeMenuItem.Image");
			this.removeMenuItem.ImageTransparentColor = Color.Fuchsia;
			this.removeMenuItem.Name = "removeMenuItem";
			this.removeMenuItem.Size = new Size(136, 22);
			this.removeMenuItem.Text = "項目を削除";
			this.removeMenuItem.Click += new EventHandler(this.removeButton_Click);
			//
			// imageList
			//
			this.imageList.ImageStream = (ImageListStreamer)resources.GetObject("imageList.ImageStream");
			this.imageList.TransparentColor = Color.Transparent;
			this.imageList.Images.SetKeyName(0, "book.png");
			this.imageList.Images.SetKeyName(1, "sheet.png");
			this.imageList.Images.SetKeyName(2, "tag.png");
			this.imageList.Images.SetKeyName(3, "data.png");
			//
			// toolStrip
			//
			this.toolStrip.Items.AddRange(new ToolStripItem[] {
				this.addChildButton,
				this.toolStripSeparator1,
				this.moveUpButton,
				this.moveDownButton,
				this.toolStripSeparator2,
				this.removeButton });
			this.toolStrip.Location = new Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new Size(177, 25);
			this.toolStrip.TabIndex = 0;
			this.toolStrip.Text = "toolStrip1";
			//
			// addChildButton
			//
			this.addChildButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.addChildButton.Image = (Image)resources.GetObject("addChildButton.Image");
			this.addChildButton.ImageTransparentColor = Color.Magenta;
			this.addChildButton.Name = "addChildButton";
			this.addChildButton.Size = new Size(23, 22);
			this.addChildButton.Text = "子に追加";
			this.addChildButton.Click += new EventHandler(this.addChildButton_Click);
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(6, 25);
			//
			// moveUpButton
			//
			this.moveUpButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.moveUpButton.Image = (Image)resources.GetObject("moveUpButton.Image");
			this.moveUpButton.ImageTransparentColor = Color.Magenta;
			this.moveUpButton.Name = "moveUpButton";
			this.moveUpButton.Size = new Size(23, 22);
			this.moveUpButton.Text = "上に移動";
			this.moveUpButton.Click += new EventHandler(this.moveUpButton_Click);
			//
			// moveDownButton
			//
			this.moveDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.moveDownButton.Image = (Image)resources.GetObject("moveDownButton.Image");
			this.moveDownButton.ImageTransparentColor = Color.Magenta;
			this.moveDownButton.Name = "moveDownButton";
			this.moveDownButton.Size = new Size(23, 22);
			this.moveDownButton.Text = "下に移動";
			this.moveDownButton.Click += new EventHandler(this.moveDownButton_Click);
			//
			// toolStripSeparator2
			//
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(6, 25);
			//
			// removeButton
			//
			this.removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.removeButton.Image = (Image)resources.GetObject("removeButton.Image");
			this.removeButton.ImageTransparentColor = Color.Magenta;
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new Size(23, 22);
			this.removeButton.Text = "項目を削除";
			this.removeButton.Click += new EventHandler(this.removeButton_Click);
			//
			// propertyGrid
			//
			this.propertyGrid.Dock = DockStyle.Fill;
			this.propertyGrid.Location = new Point(0, 0);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new Size(299, 360);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			//
			// timer
			//
			this.timer.Interval = 10;
			this.timer.Tick += new EventHandler(this.timer_Tick);
			//
			// DesignEditor
			//
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Name = "DesignEditor";
			this.Size = new Size(480, 360);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.contextMenuStrip.ResumeLayout(false);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
		}
	}

	/// <summary>
	/// ドラッグ中に表示するラベルです。背景が透明で、下のツリーが見えます。
	/// </summary>
	class TransparentLabel : Label {
		/// <summary>
		/// Turns on the control style that lets BackColor be Color.Transparent, then sets it, so
		/// the tree shows through the label during a drag.
		/// </summary>
		public TransparentLabel() {
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}
	}
}
