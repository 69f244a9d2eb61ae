/*
 * Wraps a three-choice dialog. The caller disables choices through the write-only Enabled
 * properties before showing it, the Load handler checks the first choice still enabled, and
 * RepeatKind reads back which one is checked.
 */
using System;
using System.Windows.Forms;

namespace JalvoRia.ExcelCreator.Design
{
    public partial class RepeatTypeDialog : Form
    {
        public RepeatTypeDialog()
        {
            InitializeComponent();
            TopMost = true;
        }

        public bool VerticalRadioButtonEnabled
        {
            set
            {
                verticalRadioButton.Enabled = value;
            }
        }
        public bool HorizontalRadioButtonEnabled
        {
            set
            {
                horizontalRadioButton.Enabled = value;
            }
        }
        public bool EachRadioButtonEnabled
        {
            set
            {
                eachRadioButton.Enabled = value;
            }
        }

        /// <summary>
        /// Gives 0 for vertical, 1 for horizontal and 2 otherwise; these are not RepeatType's
        /// values, where vertical is 1.
        /// </summary>
        public int RepeatKind
        {
            get
            {
                if (verticalRadioButton.Checked)
                {
                    return 0;
                }
                else if (horizontalRadioButton.Checked)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
        }

        private void RepeatTypeDialog_Load(object sender, EventArgs e)
        {
            // Load runs after the caller's Enabled settings, so the default falls to the first
            // enabled choice, or to each-cell when neither of the first two is enabled, even if
            // each-cell is disabled too.
            if (verticalRadioButton.Enabled)
            {
                verticalRadioButton.Checked = true;
            }
            else if (horizontalRadioButton.Enabled)
            {
                horizontalRadioButton.Checked = true;
            }
            else
            {
                eachRadioButton.Checked = true;
            }
        }
    }
}
