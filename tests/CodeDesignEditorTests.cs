/*
 * Drives CodeDesignEditor.EditValue from start to finish. A WinForms timer, ticking while
 * EditValue waits, finds each window the edit opens and acts in it as a user would. In the code
 * designer it checks a second EditValue call, confirms that the empty design opened as a new
 * sheet, and presses OK. In the settings dialog it picks C# and the file names and presses OK, and
 * any other window is recorded by its title and closed. The asserts then check the settings
 * written back to the CodeDesigner and the code left on the clipboard.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Xunit;

namespace JalvoRia.ExcelCreator.Design.Tests
{
    public class CodeDesignEditorTests
    {
        /// <summary>The grid's context for the Designer property of one CodeDesigner.</summary>
        class Context : ITypeDescriptorContext
        {
            /// <summary>
            /// Instance and PropertyDescriptor point at this component's Designer property, while
            /// Container and GetService give null.
            /// </summary>
            public CodeDesigner Component;
            public IContainer Container { get { return null; } }
            public object Instance { get { return Component; } }
            public PropertyDescriptor PropertyDescriptor { get { return TypeDescriptor.GetProperties(Component)["Designer"]; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }

        [Fact]
        public void OkInTheDesignerAndTheDialogPutsTheCodeOnTheClipboardAndWritesTheSettingsBack()
        {
            CodeDesigner codeDesigner = new CodeDesigner();
            codeDesigner.ComponentName = "xlsx1";
            CodeDesignEditor editor = new CodeDesignEditor();
            Form host = new Form();
            host.Show();
            // Lets the host window finish showing before the edit starts.
            Application.DoEvents();

            bool secondEditReturned = false;
            string message = null;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    // Hidden forms stay listed in OpenForms and are skipped.
                    if (!open.Visible) continue;
                    if (open is DesignForm)
                    {
                        // The timer stops first so that its ticks cannot re-enter while the nested
                        // EditValue runs; it restarts after OK so it can handle the next window.
                        timer.Stop();
                        // A second edit started while the designer window is open must return the
                        // value it was given.
                        secondEditReturned = editor.EditValue(new Context { Component = codeDesigner }, null, codeDesigner.Designer) == codeDesigner.Designer;
                        TreeView tree = DesignEditorTests.Find<TreeView>(open);
                        Assert.Equal("新しいシート", tree.Nodes[0].Nodes[0].Text);
                        DesignEditorTests.Find<Button>(open, "buttonOK").PerformClick();
                        timer.Start();
                        return;
                    }
                    if (open is DesignInfoDialog)
                    {
                        DesignEditorTests.Find<RadioButton>(open, "radioButtonCS").Checked = true;
                        DesignEditorTests.Find<TextBox>(open, "textBoxFileName").Text = "out.xlsx";
                        DesignEditorTests.Find<TextBox>(open, "textBoxTemplateName").Text = "t.xlsx";
                        DesignEditorTests.Find<Button>(open, "buttonOK").PerformClick();
                        return;
                    }
                    if (open != host)
                    {
                        // Keeps only the title of the first such window.
                        message = message == null ? open.Text : message;
                        open.Close();
                        return;
                    }
                }
            };
            timer.Start();
            editor.EditValue(new Context { Component = codeDesigner }, null, codeDesigner.Designer);
            timer.Stop();
            host.Close();

            Assert.True(secondEditReturned);
            Assert.NotNull(message);
            Assert.Equal(Language.CSharp, codeDesigner.Language);
            Assert.Equal("out.xlsx", codeDesigner.FileName);
            Assert.Equal("t.xlsx", codeDesigner.TemplateName);
            Assert.Equal("xlsx1.OpenBook(@\"out.xlsx\", @\"t.xlsx\");\r\nint row = 0;\r\nxlsx1.CloseBook(true);\r\n", Clipboard.GetText());
        }
    }
}
