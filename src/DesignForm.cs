/*
 * Hosts one DesignEditor in a window with a File menu, an Edit menu and OK / Cancel buttons. The
 * CodeDesigner property hands a Designer to the editor and reads the edited design back from it.
 * The File menu loads and saves that design through Designer.LoadFile and SaveFile, while undo,
 * redo and delete go straight to the editor. The editor's EditModified event keeps the undo and
 * redo items in step with what the editor can do, and IsShow follows the window from OnLoad to
 * OnFormClosed.
 */
using System;
using System.Windows.Forms;

namespace JalvoRia.ExcelCreator.Design
{
    /// <summary>
    /// The code designer window that CodeDesignEditor shows. It holds one DesignEditor, a menu for
    /// design files and undo, and OK / Cancel buttons that close it with a DialogResult.
    /// </summary>
    public class DesignForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// True from Show until the window has closed; CodeDesignEditor pumps messages while it is
        /// set.
        /// </summary>
        private bool isShow = false;
        /// <summary>
        /// Shared by the open and save dialogs; the design-file entry comes first, so it is the one
        /// selected when either dialog opens.
        /// </summary>
        private const string designFileFilter = "コードデザイナファイル (*.xml)|*.xml|すべてのファイル (*.*)|*.*";

        private System.ComponentModel.IContainer components = null;
        private DesignEditor designEditor;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// DesignForm クラスのコンストラクタです。
        /// </summary>
        /// <param name="caption">ウィンドウのタイトル。</param>
        public DesignForm(string caption)
        {
            InitializeComponent();
            this.Text = caption;
        }

        /// <summary>
        /// ウィンドウが表示されているかどうかを取得します。
        /// </summary>
        public bool IsShow
        {
            get { return isShow; }
        }

        /// <summary>
        /// 編集するデザイナを取得、設定します。シートのないブックは新しいブックとして開きます。
        /// </summary>
        public Designer CodeDesigner
        {
            // Reads back what the editor holds now, so inserts, moves and renames made in the tree
            // are included in the returned design.
            get { return designEditor.GetCodeDesigner(); }
            set
            {
                designEditor.SetCodeDesigner(value);
                // The keyword goes to the editor as well, which uses it to pick out the cells that
                // a Shift-drop adds as variables.
                designEditor.Keyword = value.Keyword;
                if (value.BookInfo.CellInfoes.Count == 0)
                {
                    // Runs after SetCodeDesigner, so a design with no sheet is replaced by the
                    // editor's new book with one empty sheet and an empty undo history.
                    designEditor.Clear();
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Set before base.OnLoad so that Load handlers already see IsShow as true.
            isShow = true;
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Cleared only after base.OnFormClosed, so FormClosed handlers still see the window as
            // shown.
            isShow = false;
        }

        private void designEditor_EditModified(object sender, EventArgs e)
        {
            // Both items start disabled in InitializeComponent and then follow the editor's state
            // after every change it reports.
            undoMenuItem.Enabled = designEditor.CanUndo;
            redoMenuItem.Enabled = designEditor.CanRedo;
        }

        private void newMenuItem_Click(object sender, EventArgs e)
        {
            designEditor.Clear();
        }

        private void openMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = designFileFilter;
            dlg.Title = "コードデザイナファイルを開く";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                OpenFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Loads a design file into the editor. On failure the message is shown and the tree is
        /// left as it was.
        /// </summary>
        internal void OpenFile(string fileName)
        {
            Designer designer = designEditor.GetCodeDesigner();
            try
            {
                designer.LoadFile(fileName);
            }
            catch (ApplicationException ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // FileName is set only after a successful load, and SetCodeDesigner then hands the
            // loaded design to the editor; exceptions other than ApplicationException are not
            // caught here and leave the method.
            designer.FileName = fileName;
            designEditor.SetCodeDesigner(designer);
        }

        private void saveMenuItem_Click(object sender, EventArgs e)
        {
            Designer designer = designEditor.GetCodeDesigner();
            // A design that was never saved has no file name, so Save falls through to Save As;
            // cancelling that dialog saves nothing.
            if (string.IsNullOrEmpty(designer.FileName))
            {
                saveAsMenuItem_Click(sender, e);
            }
            else
            {
                SaveFile(designer.FileName);
            }
        }

        private void saveAsMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = designFileFilter;
            dlg.Title = "名前を付けて保存";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SaveFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Saves the editor's tree. Designer.SaveFile sets FileName only when the save succeeds.
        /// </summary>
        internal void SaveFile(string fileName)
        {
            try
            {
                designEditor.GetCodeDesigner().SaveFile(fileName);
            }
            catch (ApplicationException ex)
            {
                // Only ApplicationException is reported here; any other exception leaves the
                // method.
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void undoMenuItem_Click(object sender, EventArgs e)
        {
            designEditor.Undo();
        }

        private void redoMenuItem_Click(object sender, EventArgs e)
        {
            designEditor.Redo();
        }

        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            designEditor.Delete();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes only a modal form, so Close is still needed when the
            // window was opened with Show.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The editor, docked Fill, is added to Controls before the bottom panel and the top menu,
        /// so docking lays it out last and it takes only the space the other two leave. Undo and
        /// redo start disabled and carry the Ctrl+Z and Ctrl+Y shortcuts.
        /// </summary>
        private void InitializeComponent()
        {
            this.designEditor = new DesignEditor();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.menuStrip.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // designEditor
            // 
            this.designEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.designEditor.Name = "designEditor";
            this.designEditor.TabIndex = 0;
            this.designEditor.EditModified += new DesignEditor.EditModifiedEventHandler(this.designEditor_EditModified);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem});
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.TabIndex = 2;
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newMenuItem,
            this.openMenuItem,
            this.saveMenuItem,
            this.saveAsMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Text = "ファイル(&F)";
            this.newMenuItem.Name = "newMenuItem";
            this.newMenuItem.Text = "新規作成(&N)";
            this.newMenuItem.Click += new System.EventHandler(this.newMenuItem_Click);
            this.openMenuItem.Name = "openMenuItem";
            this.openMenuItem.Text = "開く(&O)...";
            this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            this.saveMenuItem.Name = "saveMenuItem";
            this.saveMenuItem.Text = "上書き保存(&S)";
            this.saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
            this.saveAsMenuItem.Name = "saveAsMenuItem";
            this.saveAsMenuItem.Text = "名前を付けて保存(&A)...";
            this.saveAsMenuItem.Click += new System.EventHandler(this.saveAsMenuItem_Click);
            // 
            // editMenuItem
            // 
            this.editMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoMenuItem,
            this.redoMenuItem,
            this.toolStripSeparator1,
            this.deleteMenuItem});
            this.editMenuItem.Name = "editMenuItem";
            this.editMenuItem.Text = "編集(&E)";
            this.undoMenuItem.Enabled = false;
            this.undoMenuItem.Name = "undoMenuItem";
            this.undoMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z;
            this.undoMenuItem.Text = "元に戻す(&U)";
            this.undoMenuItem.Click += new System.EventHandler(this.undoMenuItem_Click);
            this.redoMenuItem.Enabled = false;
            this.redoMenuItem.Name = "redoMenuItem";
            this.redoMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y;
            this.redoMenuItem.Text = "やり直し(&R)";
            this.redoMenuItem.Click += new System.EventHandler(this.redoMenuItem_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.deleteMenuItem.Name = "deleteMenuItem";
            this.deleteMenuItem.Text = "削除(&D)";
            this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
            // 
            // panel
            // 
            this.panel.Controls.Add(this.buttonOK);
            this.panel.Controls.Add(this.buttonCancel);
            this.panel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(624, 40);
            this.panel.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonOK.Location = new System.Drawing.Point(436, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(84, 24);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.Location = new System.Drawing.Point(528, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(84, 24);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // DesignForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 480);
            this.Controls.Add(this.designEditor);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "DesignForm";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
