/*
 * Drives DesignForm in-process: it shows the form for a designer, adds an item with a button, and
 * closes it with OK or Cancel. It also saves and opens design files. Controls are found through
 * the DesignEditorTests helpers. Dispose closes the shared form and deletes the temporary file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JalvoRia.ExcelCreator.Design.Tests
{
    public class DesignFormTests : IDisposable
    {
        readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        readonly DesignForm form = new DesignForm("コードデザイナ");

        public void Dispose()
        {
            form.Close();
            File.Delete(path);
        }

        /// <summary>
        /// The tree is looked up on each use, so every read sees the tree the form shows at that
        /// moment.
        /// </summary>
        TreeView Tree
        {
            get { return DesignEditorTests.Find<TreeView>(form); }
        }

        [Fact]
        public void ANewCodeDesignerOpensAsANewBookAndKeepsWhatWasAddedOnOk()
        {
            // A new CodeDesigner gives a designer whose tree shows the default book and sheet
            // names.
            CodeDesigner codeDesigner = new CodeDesigner();
            form.CodeDesigner = codeDesigner.Designer;
            form.Show();
            Assert.True(form.IsShow);
            Assert.Equal("新しいブック", Tree.Nodes[0].Text);
            Assert.Equal("新しいシート", Tree.Nodes[0].Nodes[0].Text);

            // The sheet node must be selected so that "子に追加" adds the new item under the sheet.
            Tree.SelectedNode = Tree.Nodes[0].Nodes[0];
            DesignEditorTests.Button(form, "子に追加").PerformClick();
            DesignEditorTests.Find<Button>(form, "buttonOK").PerformClick();

            Assert.False(form.IsShow);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Designer designer = form.CodeDesigner;
            // OK hands back the very Designer instance that was assigned, not a copy.
            Assert.Same(codeDesigner.Designer, designer);
            Assert.Equal("新しい項目", designer.BookInfo.CellInfoes[0].CellInfoes[0].ID);
        }

        [Fact]
        public void CancelClosesWithCancel()
        {
            form.CodeDesigner = new Designer();
            form.Show();
            DesignEditorTests.Find<Button>(form, "buttonCancel").PerformClick();
            Assert.False(form.IsShow);
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
        }

        [Fact]
        public void SaveAndOpenRestoreTheTreeAndSetTheFileName()
        {
            form.CodeDesigner = GenerateCodeTests.Design(GenerateCodeTests.Cell("A1", 0, 0));
            form.Show();
            form.SaveFile(path);
            Assert.Equal(path, form.CodeDesigner.FileName);

            // A second form with an empty designer shows the tree read from the file. Nodes[0] is
            // the book, then the sheet, then the item.
            DesignForm other = new DesignForm("コードデザイナ");
            other.CodeDesigner = new Designer();
            other.Show();
            other.OpenFile(path);
            TreeView tree = DesignEditorTests.Find<TreeView>(other);
            Assert.Equal("Book1", tree.Nodes[0].Text);
            Assert.Equal("A1", tree.Nodes[0].Nodes[0].Nodes[0].Text);
            Assert.Equal(path, other.CodeDesigner.FileName);
            other.Close();
        }

        [Fact]
        public void OpeningAFileThatIsNotADesignFileLeavesTheTree()
        {
            form.CodeDesigner = GenerateCodeTests.Design(GenerateCodeTests.Cell("A1", 0, 0));
            form.Show();
            File.WriteAllText(path, "not a design");

            string caption = null;
            // A System.Windows.Forms.Timer ticks only through a running message loop. The test
            // expects OpenFile to open a second visible window whose own loop runs the tick; the
            // tick records that window's caption and closes it so OpenFile can return.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open != form && open.Visible)
                    {
                        // The timer is stopped before the close so that no second tick runs.
                        timer.Stop();
                        caption = open.Text;
                        open.Close();
                        return;
                    }
                }
            };
            timer.Start();
            form.OpenFile(path);
            timer.Stop();

            Assert.Equal("コードデザイナ", caption);
            Assert.Equal("Book1", Tree.Nodes[0].Text);
            Assert.Equal("A1", Tree.Nodes[0].Nodes[0].Nodes[0].Text);
            Assert.Equal("A1", form.CodeDesigner.BookInfo.CellInfoes[0].CellInfoes[0].ID);
            // After the failed open the book, sheet and item are unchanged and no file name has
            // been recorded.
            Assert.Null(form.CodeDesigner.FileName);
        }
    }
}
