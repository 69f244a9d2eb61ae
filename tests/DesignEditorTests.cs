/*
 * Tests DesignEditor through its tree, tool strip and property grid. Each test gets a fresh form
 * with the editor shown and a design of one book whose sheet holds A1 and B1. Helpers find
 * controls by type or name and build tree nodes that carry a CellInfo. They also call the
 * protected drag, label-edit and property-changed methods by reflection, so events fire as they do
 * for a user. The tests cover insert, move and remove with undo and redo, nesting in ranges, cell
 * drops, grid edits, renames and the editor's checks on entered values.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace JalvoRia.ExcelCreator.Design.Tests
{
    /// <summary>
    /// xUnit creates one instance per test, so the constructor and Dispose frame every test with
    /// its own form and editor.
    /// </summary>
    public class DesignEditorTests : IDisposable
    {
        readonly Form form = new Form();
        readonly DesignEditor editor = new DesignEditor();
        readonly TreeView tree;
        readonly PropertyGrid grid;

        public DesignEditorTests()
        {
            editor.Dock = DockStyle.Fill;
            form.Controls.Add(editor);
            // Shown first so that the tree and grid have window handles before events are driven
            // into them.
            form.Show();
            tree = Find<TreeView>(editor);
            grid = Find<PropertyGrid>(editor);
            editor.SetCodeDesigner(GenerateCodeTests.Design(GenerateCodeTests.Cell("A1", 0, 0), GenerateCodeTests.Cell("B1", 1, 0)));
        }

        public void Dispose()
        {
            form.Close();
        }

        internal static T Find<T>(Control parent) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                // Matches the exact type only, not subclasses, and searches depth first in
                // Controls order, so the first match wins.
                T found = control.GetType() == typeof(T) ? (T)control : Find<T>(control);
                if (found != null) return found;
            }
            return null;
        }

        TreeNode Sheet
        {
            get { return tree.Nodes[0].Nodes[0]; }
        }

        static string[] Texts(TreeNodeCollection nodes)
        {
            string[] texts = new string[nodes.Count];
            for (int i = 0; i < nodes.Count; i++) texts[i] = nodes[i].Text;
            return texts;
        }

        static TreeNode Node(string id, int column, int row, int endRow)
        {
            // One column wide, from row to endRow; an endRow past row makes a range that later
            // tests nest items in.
            CellInfo cellInfo = GenerateCodeTests.Cell(id, column, row, column, endRow);
            TreeNode node = new TreeNode(id);
            node.ImageIndex = node.SelectedImageIndex = InfoKind.CellInfo;
            node.Tag = cellInfo;
            return node;
        }

        [Fact]
        public void InsertRemoveAndMoveAreUndoneAndRedone()
        {
            Assert.Equal(new[] { "Book1" }, Texts(tree.Nodes));
            Assert.Equal(new[] { "A1", "B1" }, Texts(Sheet.Nodes));

            editor.InsertNode(Sheet, 1, Node("C1", 2, 0, 0));
            Assert.Equal(new[] { "A1", "C1", "B1" }, Texts(Sheet.Nodes));
            // Moves B1, then at index 2, to index 0, giving B1, A1, C1.
            editor.MoveNode(Sheet, 0, Sheet.Nodes[2]);
            Assert.Equal(new[] { "B1", "A1", "C1" }, Texts(Sheet.Nodes));
            editor.RemoveNode(Sheet, 1, Sheet.Nodes[1]);
            Assert.Equal(new[] { "B1", "C1" }, Texts(Sheet.Nodes));

            editor.Undo();
            Assert.Equal(new[] { "B1", "A1", "C1" }, Texts(Sheet.Nodes));
            editor.Undo();
            Assert.Equal(new[] { "A1", "C1", "B1" }, Texts(Sheet.Nodes));
            editor.Undo();
            Assert.Equal(new[] { "A1", "B1" }, Texts(Sheet.Nodes));
            Assert.False(editor.CanUndo);

            editor.Redo();
            editor.Redo();
            Assert.Equal(new[] { "B1", "A1", "C1" }, Texts(Sheet.Nodes));
            Assert.True(editor.CanRedo);
            // A new edit made after the redos empties the redo history.
            editor.InsertNode(Sheet, 0, Node("D1", 3, 0, 0));
            Assert.False(editor.CanRedo);
        }

        [Fact]
        public void AMoveLaterInTheSameParentLandsBeforeTheTarget()
        {
            editor.InsertNode(Sheet, 2, Node("C1", 2, 0, 0));
            // Index 2 is counted before A1 leaves its place, so A1 lands just before C1, at index
            // 1.
            editor.MoveNode(Sheet, 2, Sheet.Nodes[0]);
            Assert.Equal(new[] { "B1", "A1", "C1" }, Texts(Sheet.Nodes));
            // Moving B1 to just before A1, its next sibling, keeps the order, and the single Undo
            // below shows that this move left no undo step of its own.
            editor.MoveNode(Sheet, 1, Sheet.Nodes[0]);
            Assert.Equal(new[] { "B1", "A1", "C1" }, Texts(Sheet.Nodes));
            editor.Undo();
            Assert.Equal(new[] { "A1", "B1", "C1" }, Texts(Sheet.Nodes));
        }

        [Fact]
        public void GetCodeDesignerFollowsTheTree()
        {
            TreeNode range = Node("明細", 0, 1, 3);
            editor.InsertNode(Sheet, 2, range);
            // Moving A1 into the range nests its CellInfo under the range's, as GetCodeDesigner
            // reports below.
            editor.MoveNode(range, 0, Sheet.Nodes[0]);

            Designer designer = editor.GetCodeDesigner();
            CellInfo sheet = designer.BookInfo.CellInfoes[0];
            Assert.Equal(new[] { "B1", "明細" }, sheet.CellInfoes.ConvertAll(c => c.ID).ToArray());
            Assert.Equal("A1", sheet.CellInfoes[1].CellInfoes[0].ID);
        }

        [Fact]
        public void ClearMakesANewBookWithOneSheet()
        {
            editor.InsertNode(Sheet, 0, Node("C1", 2, 0, 0));
            editor.Clear();
            Assert.Equal(new[] { "新しいブック" }, Texts(tree.Nodes));
            Assert.Equal(new[] { "新しいシート" }, Texts(tree.Nodes[0].Nodes));
            Assert.False(editor.CanUndo);
            Assert.Empty(editor.GetCodeDesigner().BookInfo.CellInfoes[0].CellInfoes);
        }

        /// <summary>The control that the form's designer code named so.</summary>
        internal static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find searches all descendants; with no match, the [0] index throws instead
            // of returning null.
            return (T)parent.Controls.Find(name, true)[0];
        }

        ToolStripItem Button(string text)
        {
            return Button(editor, text);
        }

        /// <summary>The editor's tool strip button with this text.</summary>
        internal static ToolStripItem Button(Control parent, string text)
        {
            // Uses the first ToolStrip found by exact type, and returns null when no item has this
            // text.
            foreach (ToolStripItem item in Find<ToolStrip>(parent).Items)
            {
                if (item.Text == text) return item;
            }
            return null;
        }

        [Fact]
        public void AddChildTakesASheetOnlyInAnEmptyBookAndChildrenOnlyInARange()
        {
            tree.SelectedNode = tree.Nodes[0];
            // The book already has its sheet, so adding a child to it still leaves a single sheet.
            Button("子に追加").PerformClick();
            Assert.Single(tree.Nodes[0].Nodes);

            tree.SelectedNode = Sheet.Nodes[0];
            // A plain cell takes no children.
            Button("子に追加").PerformClick();
            Assert.Empty(Sheet.Nodes[0].Nodes);

            tree.SelectedNode = Sheet;
            Button("子に追加").PerformClick();
            Assert.Equal(new[] { "A1", "B1", "新しい項目" }, Texts(Sheet.Nodes));
            Assert.Equal(InfoKind.CellInfo, ((CellInfo)Sheet.Nodes[2].Tag).InfoKind);

            tree.SelectedNode = Sheet.Nodes[1];
            Button("上に移動").PerformClick();
            Assert.Equal(new[] { "B1", "A1", "新しい項目" }, Texts(Sheet.Nodes));
            Button("下に移動").PerformClick();
            Assert.Equal(new[] { "A1", "B1", "新しい項目" }, Texts(Sheet.Nodes));
            // The selection follows the moved node, so delete removes B1.
            Button("項目を削除").PerformClick();
            Assert.Equal(new[] { "A1", "新しい項目" }, Texts(Sheet.Nodes));
        }

        [Fact]
        public void AnItemMovesIntoAPrecedingRangeAndOutAgain()
        {
            editor.InsertNode(Sheet, 1, Node("range", 0, 2, 5));
            tree.SelectedNode = Sheet.Nodes[2];
            // With the range directly above it at index 1, B1 moves up into the range as its child
            // instead of swapping past it.
            Button("上に移動").PerformClick();
            Assert.Equal(new[] { "B1" }, Texts(Sheet.Nodes[1].Nodes));
            tree.SelectedNode = Sheet.Nodes[1].Nodes[0];
            // Moving up the first child of a range takes it out to just before the range.
            Button("上に移動").PerformClick();
            Assert.Equal(new[] { "A1", "B1", "range" }, Texts(Sheet.Nodes));
        }

        /// <summary>Drops spreadsheet data on a node as the tree's drag events do, then waits for the drop to be taken.</summary>
        void DropOn(TreeNode node, DragEventArgs data)
        {
            // Aims a few pixels inside the node's lower-left corner, in screen coordinates, as
            // DragEventArgs carries them.
            System.Drawing.Point point = tree.PointToScreen(new System.Drawing.Point(node.Bounds.X + 4, node.Bounds.Bottom - 2));
            DragEventArgs e = new DragEventArgs(data.Data, data.KeyState, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.None);
            int count = tree.GetNodeCount(true);
            foreach (string handler in new[] { "OnDragEnter", "OnDragOver", "OnDragDrop" })
            {
                // These protected Control methods raise the tree's DragEnter, DragOver and
                // DragDrop events in the order a real drag does.
                typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { e });
            }
            // The drop may be taken after this call returns, so messages are pumped until the
            // tree's total node count changes or two seconds pass; a drop that adds no node waits
            // out the full two seconds.
            for (DateTime end = DateTime.Now.AddSeconds(2); DateTime.Now < end && tree.GetNodeCount(true) == count; )
            {
                Application.DoEvents();
            }
        }

        [Fact]
        public void DroppedCellsBecomeItemsAndNameTheBookAndSheet()
        {
            editor.SetCodeDesigner(GenerateCodeTests.Design());
            // The R1C1 reference R2C2:R5C2 is B2:B5. The book is named from the file without its
            // extension and the sheet from the link, and the multi-cell area becomes one range
            // item that holds each cell.
            DropOn(Sheet, ExcelDropTests.Drop("Sales.xlsx", "Orders", "R2C2:R5C2", xlsx: true));
            Assert.Equal("Sales", tree.Nodes[0].Text);
            Assert.Equal("Orders", Sheet.Text);
            Assert.Equal(new[] { "B2:B5" }, Texts(Sheet.Nodes));
            Assert.Equal(new[] { "B2", "B3", "B4", "B5" }, Texts(Sheet.Nodes[0].Nodes));
            Assert.True(((CellInfo)Sheet.Nodes[0].Tag).CellPosition.RangeCell);

            Sheet.Nodes[0].Expand();
            // Dropped on B2 inside the range, the single cell R7C3, which is C7, joins the range's
            // children after B5.
            DropOn(Sheet.Nodes[0].Nodes[0], ExcelDropTests.Drop("Sales.xlsx", "Orders", "R7C3", xlsx: true));
            Assert.Equal(new[] { "B2", "B3", "B4", "B5", "C7" }, Texts(Sheet.Nodes[0].Nodes));
        }

        [Fact]
        public void AShiftDropAddsTheKeywordCellsAsVariables()
        {
            editor.SetCodeDesigner(GenerateCodeTests.Design());
            editor.Keyword = "$";
            // In each SYLK record Y is the row and X the column, so $total at Y2 X3 is cell C2;
            // "plain" lacks the keyword and is left out.
            string sylk = "ID;P\r\nC;Y1;X1;K\"$name\"\r\nC;Y2;X2;K\"plain\"\r\nC;Y2;X3;K\"$total\"\r\nE\r\n";
            // Key state 4 is the Shift bit.
            DropOn(Sheet, ExcelDropTests.Drop("Book1.xls", "Sheet1", "R1C1:R2C3", sylk: sylk, keyState: 4));
            Assert.Equal(new[] { "$name", "$total" }, Texts(Sheet.Nodes));
            CellInfo total = (CellInfo)Sheet.Nodes[1].Tag;
            Assert.Equal(CellType.変数名, total.CellType);
            Assert.Equal("C2", total.CellPosition.ToString());

            sylk = "ID;P\r\nC;Y1;X1;K\"$a\"\r\nC;Y1;X2;K\"$b\"\r\nE\r\n";
            // Dropped on $name, the new variables are appended to the sheet instead of being
            // nested under the target.
            DropOn(Sheet.Nodes[0], ExcelDropTests.Drop("Book1.xls", "Sheet1", "R1C1:R1C2", sylk: sylk, keyState: 4));
            Assert.Equal(new[] { "$name", "$total", "$a", "$b" }, Texts(Sheet.Nodes));
        }

        /// <summary>Changes a property as the grid does after an edit, and raises its event.</summary>
        void Change(string label, object value)
        {
            // Climbs from the selected grid item to the root so the search covers every category.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            GridItem item = FindItem(root, label);
            object old = item.Value;
            // When the parent item has no value, the selected object is the target. The protected
            // OnPropertyValueChanged then raises PropertyValueChanged with the old value, so the
            // editor receives the change as it would from the grid.
            item.PropertyDescriptor.SetValue(item.Parent.Value ?? grid.SelectedObject, value);
            typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new PropertyValueChangedEventArgs(item, old) });
        }

        static GridItem FindItem(GridItem parent, string label)
        {
            foreach (GridItem item in parent.GridItems)
            {
                if (item.Label == label) return item;
                // Descends into expandable items too, so nested properties are found; the first
                // label match, depth first, wins.
                if (item.Expandable || item.GridItems.Count > 0)
                {
                    GridItem found = FindItem(item, label);
                    if (found != null) return found;
                }
            }
            return null;
        }

        [Fact]
        public void GridEditsAreRecordedAndNegativeIndicesPutBack()
        {
            tree.SelectedNode = Sheet.Nodes[1];
            // Editing ID in the grid renames the tree node as well.
            Change("ID", "合計");
            Assert.Equal("合計", Sheet.Nodes[1].Text);
            Change("開始行番号", -1);
            Assert.Equal(0, ((CellInfo)Sheet.Nodes[1].Tag).CellPosition.StartRowIndex);

            // Two undos reverse both grid edits and restore B1 in the node text and in the
            // CellInfo; one redo reapplies the rename.
            editor.Undo();
            editor.Undo();
            Assert.Equal("B1", Sheet.Nodes[1].Text);
            Assert.Equal("B1", ((CellInfo)Sheet.Nodes[1].Tag).ID);
            editor.Redo();
            Assert.Equal("合計", ((CellInfo)Sheet.Nodes[1].Tag).ID);
        }

        /// <summary>Ends a label edit on the node as the tree does.</summary>
        void Rename(TreeNode node, string label)
        {
            tree.SelectedNode = node;
            // Calling OnAfterLabelEdit directly raises AfterLabelEdit without a native edit, so
            // the node's text changes only through the editor's handler.
            typeof(TreeView).GetMethod("OnAfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tree, new object[] { new NodeLabelEditEventArgs(node, label) });
        }

        [Fact]
        public void ARenameIsUndoneAndRedone()
        {
            Rename(Sheet.Nodes[1], "total");
            editor.Undo();
            Assert.Equal("B1", Sheet.Nodes[1].Text);
            editor.Redo();
            Assert.Equal("total", Sheet.Nodes[1].Text);
            Assert.Equal("total", ((CellInfo)Sheet.Nodes[1].Tag).ID);
        }

        [Fact]
        public void AChangeAfterAnUndoIsUndoneToTheRestoredState()
        {
            tree.SelectedNode = Sheet.Nodes[1];
            Change("開始行番号", 3);
            editor.Undo();
            Rename(Sheet.Nodes[1], "total");
            // Undoing the rename returns to the state after the first undo, with the start row at
            // 0, not to the 3 that was undone.
            editor.Undo();
            CellInfo cellInfo = (CellInfo)Sheet.Nodes[1].Tag;
            Assert.Equal("B1", cellInfo.ID);
            Assert.Equal(0, cellInfo.CellPosition.StartRowIndex);
        }

        [Fact]
        public void ARepeatSpacingBelowOneIsPutBack()
        {
            editor.InsertNode(Sheet, 2, Node("range", 0, 2, 5));
            tree.SelectedNode = Sheet.Nodes[2];
            ((CellInfo)Sheet.Nodes[2].Tag).RepeatInfo.RepeatLength = 3;
            // The spacing was set on the CellInfo directly, outside the editor, so the grid is
            // refreshed to show 3 before the edit.
            grid.Refresh();
            Change("繰返し間隔", 0);
            Assert.Equal(3, ((CellInfo)Sheet.Nodes[2].Tag).RepeatInfo.RepeatLength);
        }
    }
}
