/*
 * Static helpers that fill WinForms controls: a combo box from a list of strings, and a
 * DataGridView either as a grid of buttons that each carry a comparator or as a matrix of numbers
 * shown as text. Both grid fillers wipe the grid, apply the same bold, centered column-header
 * style, lock column order and row adding or deleting, and read the outer array as columns and the
 * inner one as rows. The row count comes from the first inner array, so every later column must
 * have at least that many entries. SetDGVComparators calls SetDGVComparatorsButtonValue once per
 * cell, after all rows exist.
 */
using Agora.Model.OperatorLevel0.Pairing;
using Agora.Model.Utils;

using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
    public class CFormUtilities
    {
        #region Static methods.

        /// <summary>
        /// Change combobox labels.
        /// </summary>
        /// <param name="cbbx">ComboBox object.</param>
        /// <param name="labels">New labels.</param>
        /// <param name="selected">Item to select.</param>
        public static void SetComboBoxLabel(ComboBox cbbx, List<string> labels, string selected)
        {
            // Old items are dropped first, so repeated calls replace the list rather than growing
            // it.
            cbbx.Items.Clear();
            foreach (string label in labels)
            {
                cbbx.Items.Add(label);
            }
            // The selection is made against the items just added, so selected should be one of
            // labels for anything to appear chosen.
            cbbx.SelectedItem = selected;
        }

        /// <summary>
        /// Set a datagrid view button cell
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="comparator"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public static void SetDGVComparatorsButtonValue(DataGridView dgv, CFeatureMatrixComparator comparator, int row, int col)
        {
            // A default-constructed comparator is the reference value; the passed comparator is
            // compared against it to pick the cell text.
            CFeatureMatrixComparator unInitialized = new CFeatureMatrixComparator();

            // The cast needs a button cell, which SetDGVComparators guarantees through its column
            // template; a grid built another way throws InvalidCastException here.
            DataGridViewButtonCell cell = (DataGridViewButtonCell)dgv.Rows[row].Cells[col];
            // The comparator is kept on the cell so it can be read back from the cell later.
            cell.Tag = comparator;

            if (comparator.Compare(unInitialized))
            {
                // The text follows the current culture's number format, so it can differ between
                // machines.
                cell.Value = double.PositiveInfinity.ToString();
            }
            else
            {
                cell.Value = "...";
            }

        }

        /// <summary>
        /// Set a datagrid view comparators
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="comparators"></param>
        public static void SetDGVComparators(DataGridView dgv, bool rowHeaders, CFeaturesComparator[] comparators)
        {
            int cols = comparators.Length;
            // The row count comes from the first entry, so an empty comparators array throws here,
            // and every entry needs at least this many comparators.
            int rows = comparators[0].Comparators.Length;

            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)), true);
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;

            dgv.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            dgv.RowHeadersVisible = rowHeaders;
            dgv.ColumnHeadersVisible = true;
            // Rows are cleared before columns; with no columns left, the grid cannot hold rows
            // anyway.
            dgv.Rows.Clear();
            dgv.Columns.Clear();

            for (int col = 0; col < cols; col++)
            {
                DataGridViewButtonColumn column = new DataGridViewButtonColumn();
                column.HeaderText = "Ch" + col;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.FlatStyle = FlatStyle.Standard;
                column.CellTemplate = new DataGridViewButtonCell();
                
                dgv.Columns.Add(column);
            }
            dgv.AllowUserToOrderColumns = false;
            dgv.ColumnHeadersHeight = 20;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            // Rows can only be added once columns exist, which is why this follows the column
            // loop.
            dgv.Rows.Add(rows);
            dgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

            // Turning off row adding removes the placeholder new row, so the grid holds exactly
            // rows rows for the loop below.
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            if(rowHeaders)
                dgv.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;

            for (int row = 0; row < rows; row++)
            {
                dgv.Rows[row].Height = 20;
                dgv.Rows[row].DefaultCellStyle.Padding = new Padding(0);

                if (rowHeaders)
                    dgv.Rows[row].HeaderCell.Value = GLOBALDATA.DIMENSIONS[row].ToString();

                for (int col = 0; col < cols; col++)
                {
                    // Cell (row, col) takes comparators[col].Comparators[row], so each outer entry
                    // fills one column.
                    SetDGVComparatorsButtonValue(dgv, comparators[col].Comparators[row], row, col);
                }
            }
        }

        /// <summary>
        /// Shows a jagged array as a grid with one column per outer entry and one row per inner
        /// value; for example, {{1.5, 2}, null} gives two columns and two rows, with column 0
        /// showing 1.5 and 2 and column 1 showing 0 in both rows.
        /// </summary>
        public static void SetDGVMatrixOfDouble(DataGridView dgv, bool rowHeaders, double[][] data)
        {
            int cols = data.Length;
            // The row count is taken from data[0], so data[0] must not be null even though later
            // columns may be.
            int rows = data[0].Length;

            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)), true);
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;

            dgv.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            dgv.RowHeadersVisible = rowHeaders;
            dgv.ColumnHeadersVisible = true;
            dgv.Rows.Clear();
            dgv.Columns.Clear();

            // Setting ColumnCount creates plain text columns, unlike the button columns built by
            // SetDGVComparators.
            dgv.ColumnCount = cols;
            dgv.AllowUserToOrderColumns = false;
            dgv.ColumnHeadersHeight = 20;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            dgv.Rows.Add(rows);
            dgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;

            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            if (rowHeaders)
                dgv.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;

            for (int col = 0; col < cols; col++)
            {
                dgv.Columns[col].HeaderText = col.ToString();
                // The column keeps a reference to its source array, null included.
                dgv.Columns[col].Tag = data[col];

                for (int row = 0; row < rows; row++)
                {
                    dgv.Rows[row].Height = 20;
                    dgv.Rows[row].DefaultCellStyle.Padding = new Padding(0);

                    if (rowHeaders)
                        dgv.Rows[row].HeaderCell.Value = GLOBALDATA.DIMENSIONS[row].ToString();

                    // A null column is filled with the number 0.0 rather than text, while other
                    // cells receive culture-formatted strings.
                    if (data[col] != null)
                    {
                        dgv.Rows[row].Cells[col].Value = data[col][row].ToString();
                    }
                    else
                    {
                        dgv.Rows[row].Cells[col].Value = 0.0;
                    }
                }
            }
        }
        #endregion
    }
}
