// Stand-in for ALVAVIOWindowHelp.DataTableHlp (part of the ALVAVIO window helpers): a DataTable
// built from a type's public properties, bound to a DataGrid with a table style, with row limits.
// Written from the callers in src/, only the members they use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace ALVAVIOWindowHelp
{
    /// <summary>
    /// Keeps a DataTable whose columns are the public instance properties of a row type and shows
    /// it in a DataGrid. Properties marked [Browsable(false)] and indexers get no column.
    /// </summary>
    public class DataTableHlp
    {
        readonly DataTable _table;
        DataGrid _grid;
        readonly List<PropertyInfo> _properties = new List<PropertyInfo>();
        int _rowsMaximum;
        int _rowsMinimum;

        /// <summary>
        /// Builds the table named tableName with one column per public instance property of
        /// rowType (declaration order, column type = property type), binds it to grid and gives
        /// grid a DataGridTableStyle (MappingName = tableName) with a text column per column.
        /// </summary>
        /// <param name="rowType">Тип строки.</param>
        /// <param name="tableName">Имя таблицы.</param>
        /// <param name="grid">Grid (может быть null).</param>
        public DataTableHlp(Type rowType, string tableName, DataGrid grid)
        {
            if (rowType == null)
                throw new ArgumentNullException("rowType");
            _table = new DataTable(tableName);
            foreach (PropertyInfo property in rowType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                BrowsableAttribute[] browsable =
                    (BrowsableAttribute[])property.GetCustomAttributes(typeof(BrowsableAttribute), true);
                if (browsable.Length > 0 && !browsable[0].Browsable)
                    continue;
                Type columnType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                _table.Columns.Add(property.Name, columnType);
                _properties.Add(property);
            }

            if (grid != null)
            {
                DataGridTableStyle tableStyle = new DataGridTableStyle();
                tableStyle.MappingName = tableName;
                foreach (DataColumn column in _table.Columns)
                {
                    DataGridTextBoxColumn columnStyle = new DataGridTextBoxColumn();
                    columnStyle.MappingName = column.ColumnName;
                    columnStyle.HeaderText = column.ColumnName;
                    columnStyle.Width = grid.PreferredColumnWidth;
                    columnStyle.ReadOnly = grid.ReadOnly;
                    tableStyle.GridColumnStyles.Add(columnStyle);
                }
                grid.TableStyles.Clear();
                grid.TableStyles.Add(tableStyle);
                grid.DataSource = _table;
                _grid = grid;
            }
        }

        /// <summary>
        /// When an added row makes the row count exceed this, the oldest rows are removed down to
        /// RowsMinimum (or to RowsMaximum when RowsMinimum is 0 or larger). 0 = no limit.
        /// </summary>
        public int RowsMaximum
        {
            get { return _rowsMaximum; }
            set { _rowsMaximum = value; }
        }

        /// <summary>
        /// Rows left after trimming (see RowsMaximum).
        /// </summary>
        public int RowsMinimum
        {
            get { return _rowsMinimum; }
            set { _rowsMinimum = value; }
        }

        /// <summary>
        /// The table.
        /// </summary>
        public DataTable DataTable
        {
            get { return _table; }
        }

        /// <summary>
        /// Adds a row holding the property values of item (null becomes DBNull), then applies the
        /// row limits.
        /// </summary>
        /// <param name="item">Объект типа строки.</param>
        public void AddRow(object item)
        {
            DataRow row = _table.NewRow();
            for (int i = 0; i < _properties.Count; i++)
            {
                object value = item == null ? null : _properties[i].GetValue(item, null);
                row[i] = value ?? DBNull.Value;
            }
            _table.Rows.Add(row);
            TrimRows();
            RefreshGrid();
        }

        /// <summary>
        /// Removes all rows.
        /// </summary>
        public void Clear()
        {
            _table.Rows.Clear();
            RefreshGrid();
        }

        /// <summary>
        /// Mono's read-only DataGrid shows rows added after binding only once its list is refreshed.
        /// </summary>
        void RefreshGrid()
        {
            if (_grid != null && _grid.BindingContext != null)
            {
                ((CurrencyManager)_grid.BindingContext[_table]).Refresh();
            }
        }

        /// <summary>
        /// Removes the oldest rows when the count exceeds RowsMaximum.
        /// </summary>
        void TrimRows()
        {
            if (_rowsMaximum <= 0 || _table.Rows.Count <= _rowsMaximum)
                return;
            int keep = (_rowsMinimum > 0 && _rowsMinimum <= _rowsMaximum) ? _rowsMinimum : _rowsMaximum;
            while (_table.Rows.Count > keep)
                _table.Rows.RemoveAt(0);
        }
    }
}
