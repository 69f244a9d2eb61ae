using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JalvoRia.ExcelCreator.Design;

namespace Example
{
    /// <summary>
    /// Plays the forms designer's part: sites a DataSet and a CodeDesigner on a form under their
    /// names and shows CodeDesigner's properties in a PropertyGrid, whose "…" of Designer opens
    /// the code designer. Beside it, a stand-in for Excel is the source of cell drags.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            Container container = new Container();
            DataSet dataSet1 = new DataSet("NewDataSet");
            DataTable orders = dataSet1.Tables.Add("Orders");
            orders.Columns.Add("OrderID", typeof(int));
            orders.Columns.Add("Customer", typeof(string));
            orders.Columns.Add("Amount", typeof(decimal));
            orders.Columns.Add("OrderDate", typeof(DateTime));
            container.Add(dataSet1, "dataSet1");

            CodeDesigner codeDesigner1 = new CodeDesigner();
            container.Add(codeDesigner1, "codeDesigner1");
            codeDesigner1.DataSource = dataSet1;
            codeDesigner1.ComponentName = "xlsx1";

            Form form = new Form();
            form.Text = "Form1 - codeDesigner1 のプロパティ";
            form.ClientSize = new System.Drawing.Size(400, 560);
            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.SelectedObject = codeDesigner1;
            form.Controls.Add(propertyGrid);

            // Excel, from which cell ranges are dragged onto the code designer's tree.
            ExcelStandIn excel = new ExcelStandIn();
            excel.StartPosition = FormStartPosition.Manual;
            excel.Location = new System.Drawing.Point(830, 20);
            excel.Show();

            Application.Run(form);
        }
    }
}
