/*
 * Shows a filtered, sorted customer list from a SQLite database in a grid with a fixed number of
 * rows, driven by a separate scroll bar whose Value is the position of the top record in the whole
 * result set. SearchLookup fetches pages of 20 rows with LIMIT and OFFSET, numbers each row with
 * its absolute position, and also returns the total match count; _ds holds the one cached page. A
 * move of one record, from the wheel, the arrow keys or the scroll bar, goes through ShiftDown,
 * which copies cell values up or down by one row and fills the vacated row from the cache,
 * reloading on a miss. Any other jump goes through DisplayResults, which redraws every row.
 * _lastValue links the two paths: it records the last drawn position, and null forces a full
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;

using System.Drawing;
using System.Drawing.Text;

namespace WindowsFormsApplication8
{
    public partial class loftyGoalForm1 : Form
    {
        public loftyGoalForm1()
        {
            InitializeComponent();
            // Without this, the placeholder new row would be counted in Rows.Count, which sizes
            // the scroll range and the row shifting.
            grd.AllowUserToAddRows = false;
            grd.Columns.Add("rn", "RN");
            grd.KeyDown += grd_KeyDown;
            grd.MouseWheel += grd_MouseWheel;
            // Filter is empty here, so the first page is the unfiltered list from offset 0;
            // SetGridDisplay reads its columns from _ds, so the load must come first.
            _ds = Material_LookupList(Filter, vScrollBar1.Value);
            SetGridDisplay(_ds);
            AdjustRowCount();
            // SetGridDisplay left _lastValue null, so this call does a full DisplayResults draw
            // and sets the scroll range.
            vScrollBar1_ValueChanged(null, null);
        }

        void grd_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel notch moves one record in the direction of the delta, no further down than
            // PageDown pins the view.
            if (e.Delta < 0)
            {
                // Maximum - LargeChange + 1 is the highest top position at which the last page
                // still fills the grid; with 91 matches (Maximum 90) and 18 rows that is 73.
                if (vScrollBar1.Value <= vScrollBar1.Maximum - vScrollBar1.LargeChange)
                    vScrollBar1.Value++;
            }
            else if (e.Delta > 0)
            {
                if (vScrollBar1.Value > 0)
                    vScrollBar1.Value--;
            }
        }

        /// <summary>
        /// The grid scrolls nothing itself (ScrollBars is None), so paging and row-by-row moves are
        /// done by moving vScrollBar1 or by ShiftDown, and e.Handled stops the grid's own selection
        /// move.
        /// </summary>
        void grd_KeyDown(object sender, KeyEventArgs e)
        {
            if (grd.CurrentCell == null)
                return;
            if (e.KeyCode == Keys.PageUp)
            {
                // With Value 10 and LargeChange 18, x is -8 and the view goes to record 0; setting
                // Value raises ValueChanged, which redraws.
                int x = vScrollBar1.Value - vScrollBar1.LargeChange;
                if (x >= 0)
                    vScrollBar1.Value = x;
                else
                    vScrollBar1.Value = 0;
                // Column 0 is the hidden row-number column, so index 1 is the first visible cell.
                grd.CurrentCell = grd.Rows[0].Cells[1];
                e.Handled = true;
                vScrollBar1.Refresh();
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                int x = vScrollBar1.Value + vScrollBar1.LargeChange;
                // Jumps a full page only if the page after it still fits; with Maximum 90,
                // LargeChange 18 and Value 60, x is 78 and 96 > 90, so the view is pinned at 73.
                if (x + vScrollBar1.LargeChange <= vScrollBar1.Maximum)
                {
                    vScrollBar1.Value = x;
                    e.Handled = true;
                    vScrollBar1.Refresh();
                }
                else
                {
                    vScrollBar1.Value = vScrollBar1.Maximum - vScrollBar1.LargeChange + 1;
                    e.Handled = true;
                    vScrollBar1.Refresh();
                }
                grd.CurrentCell = grd.Rows[grd.Rows.Count - 1].Cells[1];
            }
            else if (e.KeyCode == Keys.Up)
            {
                // Only at the top row and with records above does the content scroll; otherwise
                // the grid moves the selection up normally.
                if (vScrollBar1.Value > 0 && grd.CurrentCell.RowIndex == 0)
                {
                    ShiftDown(-1, true);
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                // Same rule at the bottom row, using the same last-top limit as the mouse wheel.
                if (vScrollBar1.Value <= vScrollBar1.Maximum - vScrollBar1.LargeChange && grd.CurrentCell.RowIndex + 1 == grd.Rows.Count)
                {
                    ShiftDown(+1, true);
                    e.Handled = true;
                }
            }
        }

        void ShiftDown(int direction, bool fromKeyboard)
        {
            // Rows in the page cache carry their absolute position in the result set. The record
            // that enters is the new top row going up, or the new bottom row going down; the scroll
            // bar has already moved unless the shift comes from the keyboard.
            long top = vScrollBar1.Value + (fromKeyboard ? direction : 0);
            long entering = direction < 0 ? top : top + grd.Rows.Count - 1;
            DataRow[] r = _ds.Tables["_lookup_result"].Select(string.Format("_lookup_row_number = {0}", entering));
            if (r.Length == 0)
            {
                // On a miss going up, the reload ends at the entering record, one page size
                // (_cache_count) long, so the rows above stay cached for the next steps; going down
                // it starts at the new top row. With a new top of 39 and a page of 20, going up
                // reloads from 20.
                long pending = top + (direction < 0 ? 1 - (long)_ds.Tables["_lookup_count"].Rows[0]["_cache_count"] : 0);
                if (pending < 0)
                    pending = 0;

                _ds = Material_LookupList(Filter, pending);
                r = _ds.Tables["_lookup_result"].Select(string.Format("_lookup_row_number = {0}", entering));
                lblBufferedRead.Text = (++bufferedReads).ToString();
            }

            // The handler is detached so that moving the bar at the end does not run ShiftDown a
            // second time through ValueChanged.
            if (fromKeyboard)
                vScrollBar1.ValueChanged -= vScrollBar1_ValueChanged;

            // The copy starts at the edge the rows move toward: going down, row 0 takes row 1,
            // then row 1 takes row 2, and so on, so no value is overwritten before it is copied.
            int rowIndex = direction < 0 ? grd.Rows.Count - 1 : 0;
            while (
                (direction < 0 && rowIndex > 0) ||
                (direction > 0 && rowIndex + 1 < grd.Rows.Count))
            {
                foreach (DataGridViewColumn dgvc in grd.Columns)
                    grd.Rows[rowIndex].Cells[dgvc.Name].Value = grd.Rows[rowIndex + direction].Cells[dgvc.Name].Value;

                rowIndex += direction;
            }

            if (r.Length == 1)
            {
                foreach (DataGridViewColumn dgvc in grd.Columns)
                    grd.Rows[direction < 0 ? 0 : grd.Rows.Count - 1].Cells[dgvc.Name].Value = r[0][grd.Columns[dgvc.Name].DataPropertyName];
            }

            if (fromKeyboard)
            {
                // _lastValue is set before reattaching, so the next ValueChanged measures its
                // change from this new position.
                vScrollBar1.Value += direction;
                _lastValue = vScrollBar1.Value;
                vScrollBar1.ValueChanged += vScrollBar1_ValueChanged;
            }
        }

        /// <summary>
        /// Rebuilds the grid columns from FieldsToDisplay or from the cached result columns; the
        /// columns are read from _ds rather than src.
        /// </summary>
        void SetGridDisplay(DataSet src)
        {          
            // Null makes the next ValueChanged redraw everything, since the columns have changed.
            _lastValue = null;

            List<string> fields = new List<string>();

            grd.Columns.Clear();
            // uxRowNumber goes back in first, keeping index 0 hidden and index 1 the first visible
            // field.
            grd.Columns.Add(uxRowNumber);

            if (FieldsToDisplay != null && FieldsToDisplay.Length > 0)
            {
                fields.AddRange(FieldsToDisplay);
            }
            else
            {
                foreach (DataColumn c in _ds.Tables["_lookup_result"].Columns)
                {
                    if (c.ColumnName == "_lookup_row_number")
                        continue;
                    fields.Add(c.ColumnName);
                }
            }

            foreach (string s in fields)
            {
                // ShowValueMember returns false, so the CustomerID column is left out.
                if (s == ValueMember && !ShowValueMember)
                    continue;

                // A field "Company Name" gets the grid column name "uxCompanyName".
                string gridColumnName = "ux" + s.Replace(" ", "");

                // Matching on DataPropertyName skips a field listed twice and any field already
                // bound, such as _lookup_row_number.
                bool exists = false;
                foreach (DataGridViewColumn c in grd.Columns)
                {
                    if (c.DataPropertyName == s)
                    {
                        exists = true;
                        break;
                    }
                }
                if (exists)
                    continue;

                grd.Columns.Add(gridColumnName, HeaderizeColumn(s));
                DataGridViewColumn g = grd.Columns[gridColumnName];

                g.DataPropertyName = s;
                g.Visible = true;
            }
        }

        /// <summary>
        /// Upper-cases only the first character, so "companyName" becomes "CompanyName"; an empty
        /// name throws on columnName[0].
        /// </summary>
        string HeaderizeColumn(string columnName)
        {
            return char.ToUpper(columnName[0]).ToString() + columnName.Substring(1);
        }

        void vScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            if (_ds == null)
            {
                _ds = Material_LookupList(Filter, vScrollBar1.Value);
            }
            // With no match the grid has no rows, and nothing is drawn.
            if (grd.Rows.Count == 0)
                return;

            if (_lastValue != null)
            {
                // Value has already changed here, so change is the step taken, such as 1 for one
                // wheel notch down.
                long change = vScrollBar1.Value - _lastValue.Value;
                // Single steps are shifted in place; a step that reaches record 0 or the last
                // position, and any larger jump, falls through to a full redraw.
                if ((change == -1 && vScrollBar1.Value > 0) ||
                    (change == 1 && vScrollBar1.Value + 1 < vScrollBar1.Maximum))
                {
                    ShiftDown((int)change, false);
                    _lastValue = vScrollBar1.Value;
                    return;
                }
            }

            DisplayResults(true);
            _lastValue = vScrollBar1.Value;
        }

        /// <summary>
        /// fromScrolling picks where a reload starts on a cache miss: the current top record, or
        /// record 0 after a filter change.
        /// </summary>
        void DisplayResults(bool fromScrolling)
        {
            vScrollBar1.Minimum = 0;
            // Maximum is the index of the last match, so Value ranges over record positions; with
            // 91 matches Maximum is 90.
            vScrollBar1.Maximum = (int)(long)_ds.Tables["_lookup_count"].Rows[0]["_count"] - 1;
            vScrollBar1.LargeChange = grd.Rows.Count;            
            this.Text = vScrollBar1.Value.ToString();

            for (int row = 0; row < grd.Rows.Count; row++)
            {
                // Grid rows past the number of cached rows are blanked; this happens when the
                // filter matches fewer records than the grid shows.
                if (row < _ds.Tables["_lookup_result"].Rows.Count)
                {
                    DataRow[] r = _ds.Tables["_lookup_result"].Select(string.Format("_lookup_row_number = {0}", vScrollBar1.Value + row));
                    if (r.Length == 0)
                    {
                        // Example: top 25, cache holding 20 to 39, 18 grid rows: rows 0 to 14 fill
                        // from 25 to 39, row 15 misses 40, and the page is reloaded from 25.
                        _ds = Material_LookupList(Filter, fromScrolling ? vScrollBar1.Value : 0);
                        r = _ds.Tables["_lookup_result"].Select(string.Format("_lookup_row_number = {0}", vScrollBar1.Value + row));
                        lblBufferedRead.Text = (++bufferedReads).ToString();
                        // Setting row to -1 makes the loop restart at row 0 after continue, so
                        // every row is read from the new page.
                        row = -1;
                        continue;
                    }
                    
                    foreach (DataGridViewColumn dgvc in grd.Columns)
                        grd.Rows[row].Cells[dgvc.Name].Value = r[0][dgvc.DataPropertyName];
                }
                else
                    foreach (DataGridViewColumn dgvc in grd.Columns)
                        grd.Rows[row].Cells[dgvc.Name].Value = null;
            }

            // Refresh repaints the grid at once and DoEvents processes pending messages, so the
            // view keeps up while the scroll bar is dragged.
            grd.Refresh();
            Application.DoEvents();
        }

        void AdjustRowCount()
        {
            // Rows are as tall as the column header; with a grid 399 high and a 23-pixel header,
            // 376 / 23 is 16.35, rounded up to 17 rows.
            long rowCount = (long)Math.Ceiling((decimal)(grd.Height - grd.ColumnHeadersHeight) / (decimal)grd.ColumnHeadersHeight);
            if (rowCount <= 0)
                return;

            if (_ds != null)
            {
                // No more rows than the cached page holds (at most 20), so a filter with 5 matches
                // gives 5 rows and none gives 0.
                long ideal = _ds.Tables["_lookup_result"].Rows.Count;
                if (ideal < rowCount)
                    rowCount = ideal;
            }

            this.Text = rowCount.ToString();

            if (rowCount != grd.Rows.Count)
            {
                // Rows are rebuilt only when the count changes, and LargeChange tracks it so
                // paging moves one screen.
                grd.Rows.Clear();
                if (rowCount > 0)
                    grd.Rows.Add((int)rowCount);
                vScrollBar1.LargeChange = (int)rowCount;

                foreach (DataGridViewRow row in grd.Rows)
                    row.Height = grd.ColumnHeadersHeight;
            }
        }

        /// <summary>
        /// After a resize the row count may change, so the rows are redrawn for the current
        /// position.
        /// </summary>
        private void grd_Resize(object sender, EventArgs e)
        {
            AdjustRowCount();
            vScrollBar1_ValueChanged(null, null);
        }
        
        /// <summary>
        /// The selected row follows the mouse pointer; selection moves only when the pointer is
        /// over a cell of another row.
        /// </summary>
        private void grd_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = grd.PointToClient(Control.MousePosition);
            DataGridView.HitTestInfo hit = grd.HitTest(pt.X, pt.Y);
            if (hit.Type == DataGridViewHitTestType.Cell)
            {
                if (hit.RowIndex != grd.CurrentCell.RowIndex)
                {
                    grd.CurrentCell = grd.Rows[hit.RowIndex].Cells[1];
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            MessageBox.Show("VirtualMode didn't deliver its promise. \n\nIf you plan to use DataGridView for your own combobox with infinite rows, VirtualMode will disappoint you.");
            // dataGridView2 is in VirtualMode, so its rows hold no values of their own; cell
            // values come through the CellValueNeeded event.
            dataGridView2.RowCount = 10000000;
        }

        private void txt_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke reloads from offset 0 with the new prefix, and AdjustRowCount
            // shrinks the grid to the match count before anything is drawn.
            _ds = Material_LookupList(Filter, 0);
            AdjustRowCount();
            if (_ds.Tables["_lookup_result"].Rows.Count > 0)
            {
                // The scroll bar goes back to the first record without redrawing from the old
                // position.
                vScrollBar1.ValueChanged -= vScrollBar1_ValueChanged;
                vScrollBar1.Value = 0;
                vScrollBar1.ValueChanged += vScrollBar1_ValueChanged;
                _lastValue = 0;
                DisplayResults(false);
            }
        }

        private SQLiteConnection Connect()
        {
            // The relative path is resolved against the process working directory; each call makes
            // a new connection, which SearchLookup disposes.
            return new SQLiteConnection("Data Source=../../Northwind.db3;Version=3;");
        }

        /// <summary>
        /// An empty text means no WHERE clause; otherwise the text is matched as a prefix.
        /// </summary>
        public string Filter { get { return txt.Text; } }

        /// <summary>
        /// resultSource is a FROM clause and filterExpression is the column both filtered and
        /// sorted on; only the filter text and the two numbers go in as parameters.
        /// </summary>
        DataSet SearchLookup(string resultSource, string fieldsToReturn, string filterExpression,
            string filter, long rowOffset)
        {
            using (SQLiteConnection conn = Connect())
            {
                const int rowsToReturn = 20;
                DataSet ds = new DataSet();
                // With filter "Al" and offset 40 this returns up to 20 rows of CompanyName LIKE
                // 'Al%' ORDER BY CompanyName, starting at the 41st match; the constant 0 column is
                // a slot filled in below.
                string selectExpr = "SELECT 0 as _lookup_row_number, " + fieldsToReturn + "\n" + resultSource + (filter != string.Empty ? "\nWHERE " + filterExpression + " LIKE :_filter" : "") + "\nORDER BY " + filterExpression + "\nLIMIT :_row_count offset :_offset";
                SQLiteDataAdapter da = new SQLiteDataAdapter(selectExpr, conn);
                if (filter != String.Empty)
                {
                    da.SelectCommand.Parameters.Add("_filter", DbType.String);
                    da.SelectCommand.Parameters["_filter"].Value = filter + "%";
                }
                da.SelectCommand.Parameters.Add("_row_count", DbType.Int64);
                da.SelectCommand.Parameters["_row_count"].Value = rowsToReturn;
                da.SelectCommand.Parameters.Add("_offset", DbType.Int64);
                da.SelectCommand.Parameters["_offset"].Value = rowOffset;

                da.Fill(ds, "_lookup_result");

                for (int i = 0; i < ds.Tables["_lookup_result"].Rows.Count; i++)
                {
                    // Rows are stamped 40, 41 and so on, the absolute positions that ShiftDown and
                    // DisplayResults look up with Select.
                    ds.Tables["_lookup_result"].Rows[i]["_lookup_row_number"] = rowOffset + i;
                }

                // Builds one row with the total match count and the page size; the scroll range
                // comes from _count and the reload offset in ShiftDown from _cache_count.
                SQLiteDataAdapter daCount = new SQLiteDataAdapter("select count(*) as _count, :_row_count as _cache_count\n" + resultSource + (filter != string.Empty ? "\nWHERE " + filterExpression + " LIKE :_filter" : ""), conn);
                daCount.SelectCommand.Parameters.Add("_filter", DbType.String);
                daCount.SelectCommand.Parameters["_filter"].Value = filter + "%";
                daCount.SelectCommand.Parameters.Add("_row_count", DbType.Int64);
                daCount.SelectCommand.Parameters["_row_count"].Value = rowsToReturn;
                daCount.Fill(ds, "_lookup_count");

                return ds;
            }
        }

        public DataSet Material_LookupList(string filter, long rowOffset)
        {
            // Lists customers filtered and sorted by company name.
            return SearchLookup("FROM Customers", "CustomerID, CompanyName, ContactName, ContactTitle, Address, City, Region, PostalCode", "CompanyName", filter, rowOffset);
        }

        /// <summary>
        /// Null or empty shows every result column.
        /// </summary>
        [DefaultValue(null)]
        public string[] FieldsToDisplay { get; set; }
        public string ValueMember { get { return "CustomerID"; } }
        [DefaultValue(false)]
        public bool ShowValueMember { get { return false; } }

        /// <summary>
        /// Counts page reloads and is shown in lblBufferedRead.
        /// </summary>
        int bufferedReads = 0;
        /// <summary>
        /// The single cached page plus its count table; each reload replaces it.
        /// </summary>
        DataSet _ds = null;
        /// <summary>
        /// The scroll position last drawn; null means the next ValueChanged redraws the whole grid.
        /// </summary>
        long? _lastValue = null;

        /// <summary>
        /// Shows that a detached handler misses a change: setting "Grove" raises no message, while
        /// the two "Alice" assignments raise TextChanged whenever the text actually changes.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            textBox1.Text = "Alice";
            textBox1.TextChanged -= textBox1_TextChanged;
            textBox1.Text = "Grove";
            textBox1.TextChanged += textBox1_TextChanged;
            textBox1.Text = "Alice";
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            MessageBox.Show("Hello");
        }
    }
}
