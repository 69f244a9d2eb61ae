/*
 * Collects code-generation settings in a modal Windows Forms dialog and turns them into a snippet
 * that wraps the caller's source text with book open and close calls for a spreadsheet component,
 * in C# or VB. The caller sets the properties, shows the dialog and reads the properties back. The
 * Load handler copies the fields into the controls, and the OK handler checks the inputs for the
 * chosen open type and copies them back into the same fields. SetDesignInfo reads only those
 * fields, so it works the same whether or not the dialog was shown. The open-type combo decides
 * which inputs are enabled, and both combos write their selection into the fields as it changes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace JalvoRia.ExcelCreator.Design
{
    public class DesignInfoDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Backing fields shared by the properties, the Load handler and the OK handler. Load
        /// copies them into the controls and a successful OK copies the controls back. When the
        /// caller sets nothing, the dialog therefore shows these initial values: counter "row",
        /// Overlay, ver2010, 3 sheets and apply changes on close.
        /// </summary>
        private Language language;
        private string dataSetName;
        private string componentName;
        private FileType fileType;
        private string counterName = "row";
        private OpenType openType = OpenType.Overlay;
        private Version version = Version.ver2010;
        private int sheetCount = 3;
        private string fileName;
        private string templateName;
        private string embedVariable;
        private bool closeBook = true;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxCounterName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxDataSetName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton radioButtonXls;
        private System.Windows.Forms.RadioButton radioButtonXlsx;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxComponentName;
        private System.Windows.Forms.Label labelComponentName;
        private System.Windows.Forms.RadioButton radioButtonCS;
        private System.Windows.Forms.RadioButton radioButtonVB;
        private System.Windows.Forms.Label labelLanguage;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox checkBoxCloseInfo;
        private System.Windows.Forms.ComboBox comboBoxOpenInfo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxTemplateName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxFileName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxEmbedInfo;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox comboBoxVersion;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button buttonRefTemplate;
        private System.Windows.Forms.Button buttonRefFile;
        private System.Windows.Forms.TextBox textBoxSheetCount;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// DesignInfoDialog クラスのコンストラクタです。
        /// </summary>
        public DesignInfoDialog()
        {
            // Only builds the controls; property values reach them in the Load handler, so the
            // properties may be set at any time before the dialog is shown.
            InitializeComponent();
        }

        /// <summary>
        /// 開発言語を取得、設定します。
        /// </summary>
        public Language Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// データセット名を取得、設定します。
        /// </summary>
        public string DataSetName
        {
            get { return dataSetName; }
            set { dataSetName = value; }
        }

        /// <summary>
        /// コンポーネント名を取得、設定します。
        /// </summary>
        public string ComponentName
        {
            get { return componentName; }
            set { componentName = value; }
        }

        /// <summary>
        /// データファイルタイプを取得、設定します。
        /// </summary>
        public FileType FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }

        /// <summary>
        /// カウンタ変数名を取得、設定します。
        /// </summary>
        public string CounterName
        {
            get { return counterName; }
            set { counterName = value; }
        }

        /// <summary>
        /// ファイルのオープン指定を取得、設定します。
        /// </summary>
        public OpenType OpenType
        {
            get { return openType; }
            set { openType = value; }
        }

        /// <summary>
        /// バージョン番号(ファイル新規作成の場合に有効)を取得、設定します。
        /// </summary>
        public Version Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// シート初期数(ファイル新規作成の場合に有効)を取得、設定します。
        /// </summary>
        public int SheetCount
        {
            // Read only by the Create branch of SetDesignInfo, which writes it into the CreateBook
            // call as a decimal number.
            get { return sheetCount; }
            set { sheetCount = value; }
        }

        /// <summary>
        /// ファイル名を取得、設定します。
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// テンプレートファイル名を取得、設定します。
        /// </summary>
        public string TemplateName
        {
            get { return templateName; }
            set { templateName = value; }
        }

        /// <summary>
        /// 埋め込みファイルの変数名を取得、設定します。
        /// </summary>
        public string EmbedVariableName
        {
            // When this is empty, SetDesignInfo names the generated stream variable myStream
            // instead.
            get { return embedVariable; }
            set { embedVariable = value; }
        }

        /// <summary>
        /// ファイルのクローズ時に変更を適用するかどうかを取得、設定します。
        /// </summary>
        public bool CloseBook
        {
            get { return closeBook; }
            set { closeBook = value; }
        }

        /// <summary>
        /// プロパティで与えられた設定値によって、ソースコードで指定された文字列に、Excel Creator のためのコード断片を挿入します。
        /// </summary>
        /// <param name="sourceCode">ソースコードで指定された文字列。</param>
        /// <returns>コード断片を挿入した文字列。</returns>
        public string SetDesignInfo(string sourceCode)
        {
            // Builds the result in this order: one opening statement chosen by openType, the
            // caller's sourceCode unchanged, a CloseBook call, and for Embed a call that closes
            // the resource stream. Each generated statement ends in CRLF, with a semicolon for C#
            // only. Because sourceCode is appended as is, the CloseBook call lands on its last
            // line unless it ends with a line break.
            string init = "";
            string baseName = "JalvoRia.ExcelCreator.";
            // C# gets a verbatim string opener, so a backslash in a path such as C:\data\a.xlsx
            // needs no escaping. VB treats backslash as an ordinary character, so a plain quote is
            // enough. Every path literal below is closed with a single quote character.
            string openQuote = (this.language == Language.CSharp ? "@\"" : "\"");
            string version;

            switch (this.openType)
            {
                case OpenType.Create:
                    version = baseName;
                    // Versions from ver2007 up name a member of xlsxVersion, and earlier ones name
                    // a member of xlsVersion. Example: ver2010 yields
                    // "JalvoRia.ExcelCreator.xlsxVersion.ver2010", because an enum's ToString is
                    // its member name.
                    if (this.version >= Version.ver2007)
                    {
                        version += string.Format("xlsxVersion.{0}", this.version);
                    }
                    else
                    {
                        version += string.Format("xlsVersion.ver{0}", this.version);
                    }
                    // Example with component "xlsx1", file C:\a.xlsx, 3 sheets and C#:
                    // xlsx1.CreateBook(@"C:\a.xlsx", 3,
                    // JalvoRia.ExcelCreator.xlsxVersion.ver2010);
                    init += this.componentName + ".CreateBook(" + openQuote + this.fileName + "\", " + sheetCount.ToString() + ", " + version + ")";
                    if (this.language == Language.CSharp)
                    {
                        init += ";";
                    }
                    init += "\r\n";
                    break;

                case OpenType.Overlay:
                    // Passes the file name first and the template second, for example
                    // xlsx1.OpenBook(@"C:\out.xlsx", @"C:\tpl.xlsx"); in C#.
                    init += this.componentName + ".OpenBook(" + openQuote + this.fileName + "\", " + openQuote + this.templateName + "\")";
                    if (this.language == Language.CSharp)
                    {
                        init += ";";
                    }
                    init += "\r\n";
                    break;

                case OpenType.Embed:
                    // The same fallback name is computed again after the caller's code, where the
                    // stream is closed, and the two must agree. Example in C# with variable s and
                    // template tpl.xlsx: System.IO.Stream s =
                    // myAssembly.GetManifestResourceStream(this.GetType().Namespace + "." +
                    // @"tpl.xlsx");
                    string sname = (embedVariable.Length > 0 ? embedVariable : "myStream");
                    if (this.language == Language.CSharp)
                    {
                        init += "System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();\r\n";
                        // The generated lookup joins the namespace of the type the snippet is
                        // pasted into, a dot and TemplateName. TemplateName is therefore used as
                        // the tail of a resource name, not opened as a file on disk.
                        init += string.Format("System.IO.Stream {0} = myAssembly.GetManifestResourceStream(this.GetType().Namespace + \".\" + @\"{1}\");\r\n", sname, this.templateName);
                    }
                    else
                    {
                        init += "Dim myAssembly As System.Reflection.Assembly = System.Reflection.Assembly.GetExecutingAssembly()\r\n";
                        init += string.Format("Dim {0} As System.IO.Stream = myAssembly.GetManifestResourceStream(Me.GetType().Namespace & \".\" & \"{1}\")\r\n", sname, this.templateName);
                    }
                    // Builds the same quoted file literal that the other cases build inline.
                    string fname = string.Format("{0}{1}\"", openQuote, this.fileName);
                    init += this.componentName + ".OpenBookEmbed(" + fname + ", " + sname + ")";
                    if (this.language == Language.CSharp)
                    {
                        init += ";";
                    }
                    init += "\r\n";
                    break;

                case OpenType.OverWrite:
                    // Reuses OpenBook with an empty string as the second argument in place of a
                    // template name.
                    init += this.componentName + ".OpenBook(" + openQuote + this.fileName + "\", " + "\"\")";
                    if (this.language == Language.CSharp)
                    {
                        init += ";";
                    }
                    init += "\r\n";
                    break;

                case OpenType.Read:
                    init += this.componentName + ".ReadBook(" + openQuote + this.fileName + "\")";
                    if (this.language == Language.CSharp)
                    {
                        init += ";";
                    }
                    init += "\r\n";
                    break;

                // Any other OpenType value adds no opening statement, but the CloseBook call below
                // is still emitted.
                default:
                    break;
            }

            init += sourceCode;

            // VB and C# spell the boolean literals differently. For example, closeBook true gives
            // xlsx1.CloseBook(True) in VB and xlsx1.CloseBook(true); in C#.
            string closeArgument = (this.language == Language.VB ? (closeBook ? "True" : "False") : (closeBook ? "true" : "false"));
            init += this.componentName + ".CloseBook(" + closeArgument + ")";
            if (this.language == Language.CSharp)
            {
                init += ";";
            }
            init += "\r\n";

            // The stream close is emitted after CloseBook, so in the generated code the stream
            // stays open for every component call, the close included.
            if (this.openType == OpenType.Embed)
            {
                string sname = (embedVariable.Length > 0 ? embedVariable : "myStream");
                init += sname + ".Close()";
                if (this.language == Language.CSharp)
                {
                    init += ";";
                }
                init += "\r\n";
            }

            return init;
        }

        private void DesignInfoDialog_Load(object sender, System.EventArgs e)
        {
            // Pushes the fields into the controls each time the form loads. Any language other
            // than VB selects C#, and any file type other than xlsx selects the xls button, even
            // though the designer hides that button.
            if (this.language == Language.VB)
            {
                radioButtonVB.Checked = true;
            }
            else
            {
                radioButtonCS.Checked = true;
            }

            if (this.fileType == FileType.xlsx)
            {
                radioButtonXlsx.Checked = true;
            }
            else
            {
                radioButtonXls.Checked = true;
            }
            textBoxComponentName.Text = componentName;
            textBoxDataSetName.Text = this.dataSetName;
            textBoxCounterName.Text = counterName;
            // Casting between OpenType and the combo index in both directions requires the item at
            // each index to mean the OpenType with that numeric value.
            comboBoxOpenInfo.SelectedIndex = (int)openType;
            // The index is the distance from ver2007, so ver2007 selects the first item and the
            // value one above it the second. A version outside the two items gives an index the
            // combo rejects with ArgumentOutOfRangeException, except exactly -1, which clears the
            // selection. Setting it also fires comboBoxVersion_SelectedIndexChanged, which writes
            // the same value back into version.
            comboBoxVersion.SelectedIndex = version - Version.ver2007;
            textBoxSheetCount.Text = sheetCount.ToString();
            textBoxFileName.Text = fileName;
            // These run after the SelectedIndex assignment above. When that assignment changes the
            // selection, its change handler has already set the enabled states, and these lines
            // set the same ones again: Embed needs both names typed in, and only Overlay browses
            // for its template.
            if (this.openType == OpenType.Embed)
            {
                textBoxFileName.Enabled = true;
            }

            textBoxTemplateName.Text = templateName;
            if (this.openType != OpenType.Overlay)
            {
                textBoxTemplateName.Enabled = this.openType == OpenType.Embed;
                buttonRefTemplate.Enabled = false;
            }

            textBoxEmbedInfo.Text = embedVariable;

            checkBoxCloseInfo.Checked = closeBook;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // buttonOK carries DialogResult.OK, so the form's result is already OK when this
            // handler runs. Each failed check sets it back to None, which keeps the dialog open,
            // and returns before any later field is written. A component name is required for
            // every open type.
            if (textBoxComponentName.Text.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("コンポーネント名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                this.DialogResult = DialogResult.None;
                return;
            }

            // openType is stored here before the checks, and the combo handlers store openType and
            // version as the selection changes. Those two fields can therefore change even when
            // the dialog is then cancelled, while every other field is written only after all
            // checks pass.
            this.openType = (OpenType)comboBoxOpenInfo.SelectedIndex;
            switch (this.openType)
            {
                case OpenType.Create:
                    if (this.textBoxFileName.Text.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("ファイル名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    int count;
                    // TryParse rejects only text that isn't an Int32, such as an empty box,
                    // letters or a number beyond Int32.MaxValue. count is not kept, because the
                    // text is parsed again when the fields are copied back.
                    if (!int.TryParse(this.textBoxSheetCount.Text, out count))
                    {
                        System.Windows.Forms.MessageBox.Show("シート数を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    break;

                case OpenType.Overlay:
                    if (this.textBoxFileName.Text.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("ファイル名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    if (this.textBoxTemplateName.Text.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("テンプレート ファイル名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    break;

                case OpenType.Embed:
                    if (this.textBoxFileName.Text.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("ファイル名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    if (this.textBoxTemplateName.Text.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("テンプレート ファイル名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    // Because Embed requires all three names here, an empty EmbedVariableName can
                    // reach SetDesignInfo only through the property, not through this dialog.
                    if (this.textBoxEmbedInfo.Text.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Embed の引数名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    break;

                // OverWrite, Read and any other index need only the file name.
                default:
                    if (this.textBoxFileName.Text.Length == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("ファイル名を入力してください。", "ExcelCreator 2012", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                    break;
            }

            // Anything but the VB button counts as C#, and anything but the xlsx button as xls.
            // The version is rebuilt from the combo index in the same way the combo handler does
            // it.
            this.language = (radioButtonVB.Checked ? Language.VB : Language.CSharp);
            this.fileType = (radioButtonXlsx.Checked ? FileType.xlsx : FileType.xls);
            this.componentName = textBoxComponentName.Text;
            this.dataSetName = textBoxDataSetName.Text;
            this.counterName = textBoxCounterName.Text;
            this.openType = (OpenType)this.comboBoxOpenInfo.SelectedIndex;
            this.version = Version.ver2007 + comboBoxVersion.SelectedIndex;
            // Only Create checks the number above; for the other open types a non-numeric entry
            // sets sheetCount to 0.
            int.TryParse(textBoxSheetCount.Text, out sheetCount);
            this.fileName = textBoxFileName.Text;
            this.templateName = textBoxTemplateName.Text;
            this.embedVariable = textBoxEmbedInfo.Text;
            this.closeBook = checkBoxCloseInfo.Checked;
            // All values are copied back before closing, so the caller can read them from the
            // properties once the dialog returns.
            Close();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // buttonCancel carries DialogResult.Cancel and is the form's CancelButton, so pressing
            // Esc ends up here too; no field is copied back.
            Close();
        }

        private void buttonRefFile_Click(object sender, System.EventArgs e)
        {
            // A path that holds a backslash other than as its last character is taken as a file to
            // preselect, for example C:\data\a.xlsx. Otherwise, as with C:\data\ or a bare a.xlsx,
            // the text becomes the starting directory and no file name is preset.
            string bookPath = textBoxFileName.Text;
            OpenFileDialog dlg = new OpenFileDialog();

            if (bookPath.LastIndexOf("\\") != -1 && bookPath.LastIndexOf("\\") < bookPath.Length - 1)
            {
                dlg.FileName = bookPath;
            }
            else
            {
                dlg.FileName = "";
                dlg.InitialDirectory = bookPath;
            }
            dlg.Filter = "Excel ファイル (*.xlsx;*.xls)|*.xlsx;*.xls";
            dlg.Title = "Excel ファイルを選択";
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so browsing doesn't change how relative paths resolve elsewhere.
            dlg.RestoreDirectory = true;
            // Create makes a new file, so its name need not exist yet.
            dlg.CheckFileExists = this.openType != OpenType.Create;
            dlg.CheckPathExists = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                textBoxFileName.Text = dlg.FileName;
            }
        }

        private void buttonRefTemplate_Click(object sender, System.EventArgs e)
        {
            // Uses the same path split as the file browse. The template must already exist, and
            // only Overlay enables this button, both in Load and in the open-type handler.
            string bookPath = textBoxTemplateName.Text;
            OpenFileDialog dlg = new OpenFileDialog();

            if (bookPath.LastIndexOf("\\") != -1 && bookPath.LastIndexOf("\\") < bookPath.Length - 1)
            {
                dlg.FileName = bookPath;
            }
            else
            {
                dlg.FileName = "";
                dlg.InitialDirectory = bookPath;
            }
            dlg.Filter = "Excel ファイル (*.xlsx;*.xls)|*.xlsx;*.xls";
            dlg.Title = "テンプレート ファイルを選択";
            dlg.RestoreDirectory = true;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                textBoxTemplateName.Text = dlg.FileName;
            }
        }

        private void radioButtonXlsx_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckVersion();
        }

        private void radioButtonXls_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckVersion();
        }

        private void CheckVersion()
        {
            return;
        }

        private void comboBoxOpenInfo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Keeps openType in step with the selection and enables only the inputs the chosen
            // type uses. Create gets version and sheet count, Overlay gets the template with its
            // browse button, Embed gets a typed template and the embed variable, and the other
            // types get the file alone. Disabled boxes keep their text and are still copied back
            // on OK.
            this.openType = (OpenType)this.comboBoxOpenInfo.SelectedIndex;
            switch (this.openType)
            {
                case OpenType.Create:
                    comboBoxVersion.Enabled = true;
                    textBoxSheetCount.Enabled = true;
                    textBoxFileName.Enabled = true;
                    buttonRefFile.Enabled = true;
                    textBoxTemplateName.Enabled = false;
                    buttonRefTemplate.Enabled = false;
                    textBoxEmbedInfo.Enabled = false;
                    break;

                case OpenType.Overlay:
                    comboBoxVersion.Enabled = false;
                    textBoxSheetCount.Enabled = false;
                    textBoxFileName.Enabled = true;
                    buttonRefFile.Enabled = true;
                    textBoxTemplateName.Enabled = true;
                    buttonRefTemplate.Enabled = true;
                    textBoxEmbedInfo.Enabled = false;
                    break;

                case OpenType.Embed:
                    comboBoxVersion.Enabled = false;
                    textBoxSheetCount.Enabled = false;
                    textBoxFileName.Enabled = true;
                    buttonRefFile.Enabled = true;
                    textBoxTemplateName.Enabled = true;
                    buttonRefTemplate.Enabled = false;
                    textBoxEmbedInfo.Enabled = true;
                    break;

                default:
                    comboBoxVersion.Enabled = false;
                    textBoxSheetCount.Enabled = false;
                    textBoxFileName.Enabled = true;
                    buttonRefFile.Enabled = true;
                    textBoxTemplateName.Enabled = false;
                    buttonRefTemplate.Enabled = false;
                    textBoxEmbedInfo.Enabled = false;
                    break;
            }
        }

        private void comboBoxVersion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Index 0 gives ver2007 and index 1 the Version value one above it, matching the two
            // items ver2007 and ver2010.
            this.version = Version.ver2007 + comboBoxVersion.SelectedIndex;
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here; the base
            // Dispose releases the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout that the handlers rely on. buttonOK and buttonCancel carry the OK
        /// and Cancel results, and buttonCancel is the CancelButton. Both combos are drop-down
        /// lists in a fixed item order, the xls radio button is hidden, and VB and xlsx start
        /// checked. Minimum and maximum size are equal, so the window cannot be resized.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignInfoDialog));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioButtonXlsx = new System.Windows.Forms.RadioButton();
            this.radioButtonXls = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioButtonVB = new System.Windows.Forms.RadioButton();
            this.radioButtonCS = new System.Windows.Forms.RadioButton();
            this.textBoxCounterName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxDataSetName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxComponentName = new System.Windows.Forms.TextBox();
            this.labelComponentName = new System.Windows.Forms.Label();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonRefTemplate = new System.Windows.Forms.Button();
            this.buttonRefFile = new System.Windows.Forms.Button();
            this.textBoxSheetCount = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.comboBoxVersion = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxEmbedInfo = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxTemplateName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBoxOpenInfo = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxCloseInfo = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(414, 439);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(88, 29);
            this.buttonOK.TabIndex = 32;
            this.buttonOK.Text = "OK(&O)";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(508, 439);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(88, 29);
            this.buttonCancel.TabIndex = 33;
            this.buttonCancel.Text = "キャンセル(&C)";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(624, 30);
            this.label2.TabIndex = 0;
            this.label2.Text = "    コードを自動生成してクリップボードに転送します。";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel2);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.textBoxCounterName);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.textBoxDataSetName);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBoxComponentName);
            this.groupBox1.Controls.Add(this.labelComponentName);
            this.groupBox1.Controls.Add(this.labelLanguage);
            this.groupBox1.Location = new System.Drawing.Point(26, 48);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(570, 165);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "全般(&A)";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radioButtonXlsx);
            this.panel2.Controls.Add(this.radioButtonXls);
            this.panel2.Location = new System.Drawing.Point(137, 47);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(418, 22);
            this.panel2.TabIndex = 7;
            // 
            // radioButtonXlsx
            // 
            this.radioButtonXlsx.AutoSize = true;
            this.radioButtonXlsx.Checked = true;
            this.radioButtonXlsx.Location = new System.Drawing.Point(3, 3);
            this.radioButtonXlsx.Name = "radioButtonXlsx";
            this.radioButtonXlsx.Size = new System.Drawing.Size(156, 16);
            this.radioButtonXlsx.TabIndex = 8;
            this.radioButtonXlsx.TabStop = true;
            this.radioButtonXlsx.Text = "xlsx 形式(Excel 2007 ～ )";
            this.radioButtonXlsx.UseVisualStyleBackColor = true;
            this.radioButtonXlsx.CheckedChanged += new System.EventHandler(this.radioButtonXlsx_CheckedChanged);
            // 
            // radioButtonXls
            // 
            this.radioButtonXls.AutoSize = true;
            this.radioButtonXls.Location = new System.Drawing.Point(165, 3);
            this.radioButtonXls.Name = "radioButtonXls";
            this.radioButtonXls.Size = new System.Drawing.Size(174, 16);
            this.radioButtonXls.TabIndex = 9;
            this.radioButtonXls.Text = "xls 形式(Excel 2000 ～ 2003)";
            this.radioButtonXls.UseVisualStyleBackColor = true;
            this.radioButtonXls.Visible = false;
            this.radioButtonXls.CheckedChanged += new System.EventHandler(this.radioButtonXls_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButtonVB);
            this.panel1.Controls.Add(this.radioButtonCS);
            this.panel1.Location = new System.Drawing.Point(137, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(418, 22);
            this.panel1.TabIndex = 3;
            // 
            // radioButtonVB
            // 
            this.radioButtonVB.AutoSize = true;
            this.radioButtonVB.Checked = true;
            this.radioButtonVB.Location = new System.Drawing.Point(3, 3);
            this.radioButtonVB.Name = "radioButtonVB";
            this.radioButtonVB.Size = new System.Drawing.Size(55, 16);
            this.radioButtonVB.TabIndex = 4;
            this.radioButtonVB.TabStop = true;
            this.radioButtonVB.Text = "VB(&B)";
            this.radioButtonVB.UseVisualStyleBackColor = true;
            // 
            // radioButtonCS
            // 
            this.radioButtonCS.AutoSize = true;
            this.radioButtonCS.Location = new System.Drawing.Point(87, 2);
            this.radioButtonCS.Name = "radioButtonCS";
            this.radioButtonCS.Size = new System.Drawing.Size(52, 16);
            this.radioButtonCS.TabIndex = 5;
            this.radioButtonCS.Text = "C#(&S)";
            this.radioButtonCS.UseVisualStyleBackColor = true;
            // 
            // textBoxCounterName
            // 
            this.textBoxCounterName.Location = new System.Drawing.Point(137, 134);
            this.textBoxCounterName.Name = "textBoxCounterName";
            this.textBoxCounterName.Size = new System.Drawing.Size(146, 19);
            this.textBoxCounterName.TabIndex = 15;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 137);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(92, 12);
            this.label4.TabIndex = 14;
            this.label4.Text = "カウンタ変数名(&V)";
            // 
            // textBoxDataSetName
            // 
            this.textBoxDataSetName.Location = new System.Drawing.Point(137, 106);
            this.textBoxDataSetName.Name = "textBoxDataSetName";
            this.textBoxDataSetName.Size = new System.Drawing.Size(146, 19);
            this.textBoxDataSetName.TabIndex = 13;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 109);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 12);
            this.label3.TabIndex = 12;
            this.label3.Text = "データセット名(&D)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "ファイル形式(&H)";
            // 
            // textBoxComponentName
            // 
            this.textBoxComponentName.Location = new System.Drawing.Point(137, 76);
            this.textBoxComponentName.Name = "textBoxComponentName";
            this.textBoxComponentName.Size = new System.Drawing.Size(146, 19);
            this.textBoxComponentName.TabIndex = 11;
            this.textBoxComponentName.Text = "コンポーネント名";
            // 
            // labelComponentName
            // 
            this.labelComponentName.AutoSize = true;
            this.labelComponentName.Location = new System.Drawing.Point(19, 79);
            this.labelComponentName.Name = "labelComponentName";
            this.labelComponentName.Size = new System.Drawing.Size(97, 12);
            this.labelComponentName.TabIndex = 10;
            this.labelComponentName.Text = "コンポーネント名(&N)";
            // 
            // labelLanguage
            // 
            this.labelLanguage.AutoSize = true;
            this.labelLanguage.Location = new System.Drawing.Point(19, 26);
            this.labelLanguage.Name = "labelLanguage";
            this.labelLanguage.Size = new System.Drawing.Size(67, 12);
            this.labelLanguage.TabIndex = 2;
            this.labelLanguage.Text = "開発言語(&L)";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonRefTemplate);
            this.groupBox2.Controls.Add(this.buttonRefFile);
            this.groupBox2.Controls.Add(this.textBoxSheetCount);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.comboBoxVersion);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.textBoxEmbedInfo);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.textBoxTemplateName);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.textBoxFileName);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.comboBoxOpenInfo);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.checkBoxCloseInfo);
            this.groupBox2.Location = new System.Drawing.Point(26, 230);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(570, 199);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "ファイルの作成、オープン、クローズに関する指定(&X)";
            // 
            // buttonRefTemplate
            // 
            this.buttonRefTemplate.Location = new System.Drawing.Point(509, 111);
            this.buttonRefTemplate.Name = "buttonRefTemplate";
            this.buttonRefTemplate.Size = new System.Drawing.Size(46, 23);
            this.buttonRefTemplate.TabIndex = 28;
            this.buttonRefTemplate.Text = "参照...";
            this.buttonRefTemplate.UseVisualStyleBackColor = true;
            this.buttonRefTemplate.Click += new System.EventHandler(this.buttonRefTemplate_Click);
            // 
            // buttonRefFile
            // 
            this.buttonRefFile.Location = new System.Drawing.Point(509, 82);
            this.buttonRefFile.Name = "buttonRefFile";
            this.buttonRefFile.Size = new System.Drawing.Size(46, 23);
            this.buttonRefFile.TabIndex = 25;
            this.buttonRefFile.Text = "参照...";
            this.buttonRefFile.UseVisualStyleBackColor = true;
            this.buttonRefFile.Click += new System.EventHandler(this.buttonRefFile_Click);
            // 
            // textBoxSheetCount
            // 
            this.textBoxSheetCount.Location = new System.Drawing.Point(376, 56);
            this.textBoxSheetCount.Name = "textBoxSheetCount";
            this.textBoxSheetCount.Size = new System.Drawing.Size(127, 19);
            this.textBoxSheetCount.TabIndex = 22;
            this.textBoxSheetCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(310, 59);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(60, 12);
            this.label10.TabIndex = 21;
            this.label10.Text = "シート数(&P)";
            // 
            // comboBoxVersion
            // 
            this.comboBoxVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVersion.FormattingEnabled = true;
            this.comboBoxVersion.Items.AddRange(new object[] {
            "ver2007",
            "ver2010"});
            this.comboBoxVersion.Location = new System.Drawing.Point(137, 56);
            this.comboBoxVersion.Name = "comboBoxVersion";
            this.comboBoxVersion.Size = new System.Drawing.Size(146, 20);
            this.comboBoxVersion.TabIndex = 20;
            this.comboBoxVersion.SelectedIndexChanged += new System.EventHandler(this.comboBoxVersion_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(19, 59);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(66, 12);
            this.label9.TabIndex = 19;
            this.label9.Text = "バージョン(&V)";
            // 
            // textBoxEmbedInfo
            // 
            this.textBoxEmbedInfo.Location = new System.Drawing.Point(137, 141);
            this.textBoxEmbedInfo.Name = "textBoxEmbedInfo";
            this.textBoxEmbedInfo.Size = new System.Drawing.Size(146, 19);
            this.textBoxEmbedInfo.TabIndex = 30;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(20, 144);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(103, 12);
            this.label8.TabIndex = 29;
            this.label8.Text = "埋込リソース変数(&E)";
            // 
            // textBoxTemplateName
            // 
            this.textBoxTemplateName.Location = new System.Drawing.Point(137, 113);
            this.textBoxTemplateName.Name = "textBoxTemplateName";
            this.textBoxTemplateName.Size = new System.Drawing.Size(366, 19);
            this.textBoxTemplateName.TabIndex = 27;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(19, 116);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(86, 12);
            this.label7.TabIndex = 26;
            this.label7.Text = "テンプレート名(&T)";
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Location = new System.Drawing.Point(137, 84);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(366, 19);
            this.textBoxFileName.TabIndex = 24;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(20, 87);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(66, 12);
            this.label6.TabIndex = 23;
            this.label6.Text = "ファイル名(&F)";
            // 
            // comboBoxOpenInfo
            // 
            this.comboBoxOpenInfo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOpenInfo.FormattingEnabled = true;
            this.comboBoxOpenInfo.Items.AddRange(new object[] {
            "新規作成",
            "オーバレイ",
            "オーバレイ(埋め込み)",
            "上書き",
            "読み取り"});
            this.comboBoxOpenInfo.Location = new System.Drawing.Point(137, 27);
            this.comboBoxOpenInfo.Name = "comboBoxOpenInfo";
            this.comboBoxOpenInfo.Size = new System.Drawing.Size(146, 20);
            this.comboBoxOpenInfo.TabIndex = 18;
            this.comboBoxOpenInfo.SelectedIndexChanged += new System.EventHandler(this.comboBoxOpenInfo_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(20, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 12);
            this.label5.TabIndex = 17;
            this.label5.Text = "ファイル処理(&Z)";
            // 
            // checkBoxCloseInfo
            // 
            this.checkBoxCloseInfo.AutoSize = true;
            this.checkBoxCloseInfo.Location = new System.Drawing.Point(21, 173);
            this.checkBoxCloseInfo.Name = "checkBoxCloseInfo";
            this.checkBoxCloseInfo.Size = new System.Drawing.Size(97, 16);
            this.checkBoxCloseInfo.TabIndex = 31;
            this.checkBoxCloseInfo.Text = "変更を適用(&R)";
            this.checkBoxCloseInfo.UseVisualStyleBackColor = true;
            // 
            // DesignInfoDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(624, 476);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(640, 514);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 514);
            this.Name = "DesignInfoDialog";
            this.Text = "コードの自動生成";
            this.Load += new System.EventHandler(this.DesignInfoDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
