/*
 * Reads and writes the column widths of a WinForms DataGrid as an int array, matching widths to
 * column styles by position. Both directions go through GetGridStyle. It takes the first style in
 * the grid's TableStyles or, when there is none, the grid's built-in default style, read through
 * reflection from its non-public defaultTableStyle field.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace MasterOpc_Gui
{
    public class DataGridColumnsHlp
    {
        public static int[] GetWidthes(DataGrid dataGrid)
        {
            List<int> list = new List<int>();

            DataGridTableStyle gridStyle = GetGridStyle(dataGrid);
            GridColumnStylesCollection columnStyles = gridStyle.GridColumnStyles;
            foreach (DataGridColumnStyle columnStyle in columnStyles)
            {
                list.Add(columnStyle.Width);
            }
            return list.ToArray();
        }

        public static void SetWidthes(int[] columnWidthes, DataGrid dataGrid)
        {
            if (columnWidthes == null || dataGrid == null)
                return;
            DataGridTableStyle gridStyle = GetGridStyle(dataGrid);
            GridColumnStylesCollection columnStyles = gridStyle.GridColumnStyles;

            int index = 0;
            foreach (DataGridColumnStyle columnStyle in columnStyles)
            {
                // Widths past the column count are ignored. A shorter array leaves the remaining
                // columns at their current width; for example, 3 widths on 5 columns set columns 0
                // to 2 only.
                if (columnWidthes.Length < index + 1)
                    return;
                columnStyle.Width = columnWidthes[index];
                index++;
            }

        }

        public static DataGridTableStyle GetGridStyle(DataGrid grid)
        {
            string objName = GetDataSourceName(grid);

            // Only the first table style is used, whatever table it is mapped to.
            foreach (DataGridTableStyle tableStyle in grid.TableStyles)
            {
                return tableStyle;
            }

            System.Reflection.FieldInfo fi =
                grid.GetType().GetField("defaultTableStyle", System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.GetField |
                System.Reflection.BindingFlags.SetField);
            return (DataGridTableStyle)fi.GetValue(grid);
        }

        /// <summary>
        /// DataMember wins whenever it is non-null, even when it is empty, so the DataTable name
        /// and ToString fallbacks apply only when it is null.
        /// </summary>
        public static string GetDataSourceName(DataGrid grid)
        {
            if (grid.DataMember != null)
                return grid.DataMember;

            if (grid.DataSource is DataTable)
                return ((DataTable)grid.DataSource).TableName;

            return grid.DataSource.ToString();
        }
    }
}
