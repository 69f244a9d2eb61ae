/*
 * A property-grid editor that opens a design form without blocking, pumps messages until the form
 * closes, and on OK takes the edited Designer back. It marks the Designer modified and copies its
 * settings into a settings dialog. If that dialog is confirmed too, it writes the settings back,
 * generates code and places it on the clipboard. Win32WindowWrapper gives the form the currently
 * active window as its owner.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;


namespace JalvoRia.ExcelCreator.Design
{
	#region Win32WindowWrapper

	/// <summary>
	/// Handle calls GetActiveWindow on every read, so the owner is whichever window is active when
	/// the form asks, not when the wrapper was built.
	/// </summary>
	class Win32WindowWrapper : System.Windows.Forms.IWin32Window
	{
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="GetActiveWindow")]
		static extern IntPtr GetActiveWindow();

		public IntPtr Handle
		{
			get
			{
				return GetActiveWindow();
			}
		}

		public Win32WindowWrapper()
		{
		}
	}


	#endregion

	class CodeDesignEditor : System.Drawing.Design.UITypeEditor
	{
		/// <summary>
		/// Kept across EditValue calls; it is replaced with a fresh form only when the previous one
		/// is no longer shown, so a call made while it is open can reuse it.
		/// </summary>
		DesignForm designForm = new DesignForm("ExcelCreator 2012");


		// ctor
		public CodeDesignEditor()
		{
		} 
		 
		/// <summary>
		/// Modal gives the property grid an ellipsis button that invokes EditValue.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			return UITypeEditorEditStyle.Modal;
		}



		// CodeDesignEditor

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value) 
		{
			// A second edit while the form is still open just brings it forward and returns the
			// value unchanged.
			if(designForm.IsShow)
			{
				designForm.Activate();
				return value;
			}
			else
			{
				designForm = new DesignForm("ExcelCreator 2012");
			}


			// コードデザイナに渡すデータを代入
			designForm.CodeDesigner = (Designer)value;


			// CodeDesigner の表示
			designForm.Show(new Win32WindowWrapper());


			// Show is modeless, so this loop keeps messages flowing and holds EditValue here until
			// the form closes; DialogResult is read only afterwards.
			while(designForm.IsShow)
			{
				System.Windows.Forms.Application.DoEvents();
			}

			//CodeDesignerのデータ取得
			if(designForm.DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				//data
				value = designForm.CodeDesigner;
				(value as Designer).Modify = true;

				
				

					// The dialog is seeded from the edited Designer; its FileName corresponds to
					// the Designer's OpenFileName.
					DesignInfoDialog dlg = new DesignInfoDialog();
					dlg.Language = (value as Designer).Language;
					dlg.DataSetName = (value as Designer).DataSetName;
					dlg.ComponentName = (value as Designer).ComponentName;
					dlg.FileType = (value as Designer).FileType;
					dlg.CounterName = (value as Designer).CounterName;
					dlg.OpenType = (value as Designer).OpenType;
					dlg.Version = (value as Designer).Version;
					dlg.SheetCount = (value as Designer).SheetCount;
					dlg.FileName = (value as Designer).OpenFileName;
					dlg.TemplateName = (value as Designer).TemplateName;
					dlg.EmbedVariableName = (value as Designer).EmbedVariableName;
					dlg.CloseBook = (value as Designer).CloseBook;

					// Cancelling this dialog skips write-back and code generation, but Modify
					// stays true and the change notification below still runs.
					if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						(value as Designer).Language = dlg.Language;
						(value as Designer).DataSetName = dlg.DataSetName;
						(value as Designer).ComponentName = dlg.ComponentName;
						(value as Designer).FileType = dlg.FileType;
						(value as Designer).CounterName = dlg.CounterName;
						(value as Designer).OpenType = dlg.OpenType;
						(value as Designer).Version = dlg.Version;
						(value as Designer).SheetCount = dlg.SheetCount;
						(value as Designer).OpenFileName = dlg.FileName;
						(value as Designer).TemplateName = dlg.TemplateName;
						(value as Designer).EmbedVariableName = dlg.EmbedVariableName;
						(value as Designer).CloseBook = dlg.CloseBook;


						//get code
						string code = (value as Designer).GetCode(dlg.ComponentName, dlg.DataSetName, dlg.CounterName, (dlg.Language == Language.VB));
						// Code is generated with the VB flag set when Language is VB, then passed
						// through SetDesignInfo before being copied.
						code = dlg.SetDesignInfo(code);


						//set clip code
						System.Windows.Forms.Clipboard.SetText(code);

						System.Windows.Forms.MessageBox.Show("クリップボードに転送しました。", "ExcelCreator 2012", 
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					}
					dlg.Dispose();

				// Notifies the host that the component changed; this happens whenever the design
				// form returned OK.
				context.OnComponentChanged();
			}

			return value;
		}
	}
}
