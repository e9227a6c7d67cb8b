/*
 * Shows a filtered Products list from a SQLite database in a grid that holds only as many rows as
 * fit on screen. The grid pages through the data with a separate vertical scroll bar whose value
 * is the absolute number of the record in the top grid row. SearchLookup returns records in pages
 * of up to 40, each tagged with its absolute row number, together with the total matching count,
 * and the current page is cached in _ds. DisplayValues fills every grid row from that cache and
 * fetches a new page starting at the first row it cannot find. Typing in the text box reloads from
 * the first record, the arrow keys and mouse wheel move the scroll bar instead of the grid, and
 * the button shows the name and price of the selected record.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;

namespace WindowsFormsApplication8
{
    public class Form2 : System.Windows.Forms.Form
    {

        /// <summary>
        /// Cached page: table _lookup_result holds up to 40 records numbered by _lookup_row_number,
        /// and table _lookup_count holds one row whose _count is the total number of matching
        /// records. The whole DataSet is replaced whenever a needed row is not in the cache.
        /// </summary>
        private DataSet _ds = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridView grd;
        private System.Windows.Forms.VScrollBar vsb;
        private System.Windows.Forms.TextBox txt;
        private System.Windows.Forms.Button button1;

        private string[] fieldsToDisplay;

        /// <summary>
        /// When null or empty, SetGridDisplay builds columns from every result column except
        /// _lookup_row_number.
        /// </summary>
        [DefaultValue(null)]
        public string[] FieldsToDisplay
        {
            get { return fieldsToDisplay; }
            set { fieldsToDisplay = value; }
        }

        /// <summary>
        /// SetGridDisplay skips the column with this name unless ShowValueMember is true.
        /// </summary>
        public string ValueMember
        {
            get { return "ProductID"; }
        }

        [DefaultValue(false)]
        public bool ShowValueMember
        {
            get { return false; }
        }

        /// <summary>
        /// Used as a prefix: SearchLookup appends % before binding it to LIKE, and an empty text
        /// drops the WHERE clause entirely.
        /// </summary>
        public string Filter
        {
            get { return txt.Text; }
        }

        /// <summary>
        /// The order matters: the first page must be loaded before SetGridDisplay, which may take
        /// its columns from the result table, and before AdjustRowCount, which reads both tables in
        /// _ds.
        /// </summary>
        public Form2()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Keeps grd.Rows.Count equal to the number of rows AdjustRowCount adds, which
            // DisplayValues and the key handlers treat as the visible page.
            grd.AllowUserToAddRows = false;

            _ds = Material_LookupList(Filter, 0);
            SetGridDisplay();
            AdjustRowCount();

            grd.Resize += new EventHandler(grd_Resize);
            DisplayValues();
            grd.MouseWheel += new MouseEventHandler(grd_MouseWheel);
            grd.KeyDown += new KeyEventHandler(grd_KeyDown);
        }

        // I tried to mimic the behavior of the VS combobox's dropdown
        // when using the cursor keys and wheelmouse.  Relying on the vscrollbar
        // for row scrolling seems to do the job
        // Without this routine, I noticed a definitely flicker when moving the mouse
        private void grd_KeyDown(object sender, KeyEventArgs e)
        {
            if (grd.CurrentCell == null) return;
            // Down on the last visible row shifts the data by one record instead of moving the
            // cell; e.Handled stops the grid from acting on the key. Example with 77 records
            // (Maximum 76) and 20 visible rows: scrolling is allowed while Value <= 56, so Value
            // ends at 57 and the last row shows record 76.
            if (e.KeyCode == Keys.Down)
            {
                if (grd.CurrentCell.RowIndex == grd.Rows.Count - 1)
                {
                    if (vsb.Value <= vsb.Maximum - vsb.LargeChange)
                    {
                        e.Handled = true;
                        vsb.Value += 1;
                    }
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                if (grd.CurrentCell.RowIndex == 0)
                {
                    if (vsb.Value > 0)
                    {
                        e.Handled = true;
                        vsb.Value -= 1;
                    }
                }
            }
            else if (e.KeyCode == Keys.Next)
            {
                // PageDown on the last row advances a page, clamped to the last full page. With
                // Maximum 76 and LargeChange 20: Value 30 gives i = 50 and 26 > 20, so Value
                // becomes 50; Value 40 gives i = 60 and 16 is not > 20, so Value becomes 76 - 20 +
                // 1 = 57.
                if (grd.CurrentCell.RowIndex == grd.Rows.Count - 1)
                {
                    if (vsb.Value + vsb.LargeChange <= vsb.Maximum)
                    {
                        int i = vsb.Value + vsb.LargeChange;
                        if (vsb.Maximum - i > vsb.LargeChange)
                        {
                            // within the page range
                            vsb.Value = i;
                        }
                        else
                        {
                            vsb.Value = vsb.Maximum - vsb.LargeChange + 1;
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Prior)
            {
                // PageUp on the first row moves back one page, stopping at record 0.
                if (grd.CurrentCell.RowIndex == 0)
                {
                    if (vsb.Value - vsb.LargeChange >= 0)
                    {
                        vsb.Value -= vsb.LargeChange;
                    }
                    else
                    {
                        vsb.Value = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Any change of the scroll position, from the user or from code, repaints the visible rows
        /// from the new offset.
        /// </summary>
        private void vsb_ValueChanged(object sender, EventArgs e)
        {
            DisplayValues();
        }

        // I tried to mimic the behavior of vscrollbars scrolling this wheel event
        // In fact I just used instead of scrolling the vscrollbar instead of
        // scrolling the datagrid view
        private void grd_MouseWheel(object sender, MouseEventArgs e)
        {
            if (grd.CurrentCell == null) return;
            // Each wheel event moves exactly one record, whatever the size of e.Delta. The
            // downward limit matches the Down key: with 77 records and 20 visible rows, Value
            // stops at 57.
            if (e.Delta < 0)
            {
                // wheeling down
                long count = (long)_ds.Tables["_lookup_count"].Rows[0]["_count"];
                if (vsb.Value < count - vsb.LargeChange)
                    vsb.Value += 1;
            }
            else if (e.Delta > 0)
            {
                // wheeling up
                if (vsb.Value > 0)
                    vsb.Value -= 1;
            }
        }

        private void grd_Resize(object sender, EventArgs e)
        {
            AdjustRowCount();
        }

        /// <summary>
        /// Rows are given the column header's height, so the number that fits is floor((grid height
        /// - header height) / header height). Example: height 475 and header 23 give floor(452 /
        /// 23) = 19 rows.
        /// </summary>
        private void AdjustRowCount()
        {
            // number of rows that can fit into client area below column header

            long count = (long)Math.Floor((decimal)(grd.Height - grd.ColumnHeadersHeight) / (decimal)grd.ColumnHeadersHeight);
            if (count <= 0) return;

            if (_ds != null)
            {
                long shown = _ds.Tables["_lookup_result"].Rows.Count;
                // With a filter matching fewer records than fit, the grid shows only that many
                // rows, for example 3 rows for 3 matches.
                if (shown < count) count = shown;
            }

            // add/remove rows to align properly with the data grids client area
            if (count != grd.Rows.Count)
            {
                // Rows are rebuilt only when the count changes. LargeChange is set to the visible
                // row count, so one scroll bar page equals one screen of rows.
                grd.Rows.Clear();
                if (count > 0) grd.Rows.Add((int)count);
                vsb.LargeChange = (int)count;
                vsb.Minimum = 0;
                foreach (DataGridViewRow r in grd.Rows)
                {
                    r.Height = grd.ColumnHeadersHeight;
                }
            }
            // Maximum is the last absolute record number, so Value spans every record and the top
            // position the user can reach is Maximum - LargeChange + 1.
            vsb.Maximum = (int)(((long)_ds.Tables["_lookup_count"].Rows[0]["_count"]) - 1);
            DisplayValues();
        }


        /// <summary>
        /// Grid row i shows absolute record i + vsb.Value, found by a DataTable.Select on
        /// _lookup_row_number and copied column by column through each column's DataPropertyName.
        /// </summary>
        private void DisplayValues()
        {
            for (int i = 0; i < grd.Rows.Count; i++)
            {
                // rows in the current page
                int val = i + vsb.Value;
                DataRow[] rs = _ds.Tables["_lookup_result"].Select(string.Format("_lookup_row_number = {0}", val));
                // The reload starts at val, so the following records are cached as well. Example:
                // records 0-39 cached, Value 25 and 19 rows need 25-43; record 40 misses, and
                // records 40-79 are loaded for the remaining rows.
                if (rs.Length == 0)
                {
                    // row missing from the cache.
                    // reload the cached result
                    _ds = Material_LookupList(Filter, val);
                    rs = _ds.Tables["_lookup_result"].Select(string.Format("_lookup_row_number = {0}", val));
                }
                if (rs.Length == 1)
                {
                    foreach (DataGridViewColumn col in grd.Columns)
                    {
                        grd.Rows[i].Cells[col.Name].Value = rs[0][col.DataPropertyName];
                    }
                }
                else
                {
                    // Past the end of the data the row is blanked rather than left holding the
                    // previous values.
                    foreach (DataGridViewColumn col in grd.Columns)
                    {
                        grd.Rows[i].Cells[col.Name].Value = null;
                    }
                }
            }
        }

        /// <summary>
        /// Column names are "ux" plus the field name without spaces, and the header is the field
        /// name with its first letter uppercased. A field already bound to a column is not added
        /// twice. With the Products query and no FieldsToDisplay, this yields ProductName,
        /// UnitPrice and UnitsInStock, since ProductID is the hidden value member.
        /// </summary>
        private void SetGridDisplay()
        {
            List<string> flist = new List<string>();
            grd.Columns.Clear();
            if (FieldsToDisplay != null && FieldsToDisplay.Length > 0)
                flist.AddRange(FieldsToDisplay);
            else
                foreach (DataColumn c in _ds.Tables["_lookup_result"].Columns)
                    if (c.ColumnName == "_lookup_row_number") { continue; }
                    else flist.Add(c.ColumnName);
            foreach (string n in flist)
            {
                // skip the valuemember field, unless explicitly asked to do so
                if (n == ValueMember && !ShowValueMember) continue;
                string _n = "ux" + n.Replace(" ", "");

                // add column if none of existing columns is bound to the property n
                bool exists = false;
                foreach (DataGridViewColumn c in grd.Columns)
                    if (c.DataPropertyName == n) { exists = true; break; }
                if (exists) continue;
                grd.Columns.Add(_n, HeaderizeColumn(n));
                DataGridViewColumn col = grd.Columns[_n];
                col.DataPropertyName = n;
                col.Visible = true;
            }
        }

        /// <summary>
        /// An empty name throws, since columnName[0] has no character.
        /// </summary>
        private string HeaderizeColumn(string columnName)
        {
            return char.ToUpper(columnName[0]) + columnName.Substring(1);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            SetValueAndDescription();
        }

        // using the current selected value and Text show the description string
        // you might give back a joined class or real object instead
        private void SetValueAndDescription()
        {
            // The absolute record number is found the same way as in DisplayValues; only a single
            // match is shown.
            if (_ds == null) return;
            DataTable t = _ds.Tables["_lookup_result"];
            if (t == null) throw new Exception("SetValueAndDescription: pass a datatable named _lookup_result");
            if (grd.CurrentCell == null) return;
            // The current row's absolute number. A row missing from the cache reloads it, as in
            // DisplayValues.
            int val = vsb.Value + grd.CurrentCell.RowIndex;
            DataRow[] rs = t.Select(string.Format("{0} = {1}", "_lookup_row_number", val));
            if (rs.Length == 0)
            {
                _ds = Material_LookupList(Filter, val);
                rs = _ds.Tables["_lookup_result"].Select(string.Format("{0} = {1}", "_lookup_row_number", val));
            }
            if (rs.Length == 1)
            {
                MessageBox.Show(string.Format("Product: {0}\nPrice: {1}", rs[0]["ProductName"], rs[0]["UnitPrice"]));
            }
        }

        /// <summary>
        /// The relative path is resolved from the process's current directory.
        /// </summary>
        private SQLiteConnection Connect()
        {
            return new SQLiteConnection("Data Source=../../Northwind.db3;Version=3;");
        }

        // resultSource: schema and from source of the query (including joins)
        // fieldsToReturn: the list of fields that provides values in the result.
        // filterExpression: the field filtered on the LIKE expression
        // filter: i.e. the filter part passed to the SQL LIKE parameter
        // rowOffset: the starting outputted non-filtered row number
        private DataSet SearchLookup(string resultSource, string fieldsToReturn, string filterExpression, string filter, long rowOffset)
        {
            // The adapters open and close the connection themselves during Fill; the using block
            // disposes it afterwards.
            using (SQLiteConnection conn = Connect())
            {
                int displayRows = 40;
                DataSet ds = new DataSet();
                // The constant 0 reserves the _lookup_row_number column, which is filled in below.
                // Ordering by the filtered field keeps record numbers consistent between pages
                // loaded at different offsets. The three string arguments are concatenated into
                // the SQL text; only the filter value and the limits are bound as parameters.
                string selectExpr =
                                    "SELECT 0 as _lookup_row_number, "
                                    + fieldsToReturn
                                    + "\n" + resultSource
                                    + (filter != string.Empty ? "\nWHERE " + filterExpression + " LIKE :_filter" : "")
                                    + "\nORDER BY " + filterExpression
                                    + "\nLIMIT :_row_count offset :_offset";
                SQLiteDataAdapter da = new SQLiteDataAdapter(selectExpr, conn);
                if (filter != string.Empty)
                {
                    da.SelectCommand.Parameters.Add("_filter", DbType.String);
                    da.SelectCommand.Parameters["_filter"].Value = filter + "%";
                }
                da.SelectCommand.Parameters.Add("_row_count", DbType.Int64);
                da.SelectCommand.Parameters["_row_count"].Value = displayRows;
                da.SelectCommand.Parameters.Add("_offset", DbType.Int64);
                da.SelectCommand.Parameters["_offset"].Value = rowOffset;
                da.Fill(ds, "_lookup_result");

                // because we can't execute the subquery as a the select of an SQLite rowid 
                // the subquery to select a ROW, we have to set the row number values manually afterwards
                for (int i = 0; i < ds.Tables["_lookup_result"].Rows.Count; i++)
                {
                    // Row number = offset + position in the page. Example: with rowOffset 40, the
                    // third row gets 42.
                    ds.Tables["_lookup_result"].Rows[i]["_lookup_row_number"] = rowOffset + i;
                }
                // The count uses the same source and filter as the page query, so _count matches
                // the records that paging can reach; callers unbox it as long. _cache_count echoes
                // the page size.
                SQLiteDataAdapter da2 = new SQLiteDataAdapter("select count(*) as _count, :_row_count as _cache_count\n" + resultSource
                     + (filter != string.Empty ? "\nWHERE " + filterExpression + " LIKE :_filter" : "")
                     , conn);
                da2.SelectCommand.Parameters.Add("_filter", DbType.String);
                da2.SelectCommand.Parameters["_filter"].Value = filter + "%";
                da2.SelectCommand.Parameters.Add("_row_count", DbType.Int64);
                da2.SelectCommand.Parameters["_row_count"].Value = displayRows;
                da2.Fill(ds, "_lookup_count");

                return ds;
            }
        }

        /// <summary>
        /// Each call increments hit and shows it in the form's title, so the title counts how many
        /// pages have been loaded.
        /// </summary>
        public DataSet Material_LookupList(string filter, long rowOffset)
        {
            this.Text = (++hit).ToString();
            return SearchLookup("FROM Products"
                                , "ProductID, ProductName, UnitPrice, UnitsInStock"
                                , "ProductName"
                                , filter
                                , rowOffset);
        }

        private void txt_TextChanged(object sender, EventArgs e)
        {
            // A new filter always restarts at record 0, and AdjustRowCount resizes the grid to the
            // new result.
            _ds = Material_LookupList(Filter, 0);
            AdjustRowCount();
            this.Refresh();
            if ((long)_ds.Tables["_lookup_count"].Rows[0]["_count"] > 0)
            {
                // The handler is detached so that resetting Value does not trigger a
                // DisplayValues, and possibly a reload, halfway through the update; DisplayValues
                // is then called once explicitly. Cells[1] selects the second column of the first
                // row.
                vsb.ValueChanged -= new EventHandler(vsb_ValueChanged);
                vsb.Value = 0;
                grd.CurrentCell = grd.Rows[0].Cells[1];
                vsb.ValueChanged += new EventHandler(vsb_ValueChanged);
                DisplayValues();
            }
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid's own scroll bars are off and its rows cannot be resized, so vsb is the only
        /// scroller and every row keeps the height AdjustRowCount gives it; vsb.ValueChanged is
        /// wired to vsb_ValueChanged here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.grd = new System.Windows.Forms.DataGridView();
            this.vsb = new System.Windows.Forms.VScrollBar();
            this.txt = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grd)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.grd);
            this.panel1.Controls.Add(this.vsb);
            this.panel1.Location = new System.Drawing.Point(19, 97);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(601, 475);
            this.panel1.TabIndex = 3;
            // 
            // grd
            // 
            this.grd.AllowUserToResizeRows = false;
            this.grd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grd.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.grd.BackgroundColor = System.Drawing.Color.Red;
            this.grd.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grd.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.grd.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grd.Location = new System.Drawing.Point(0, 0);
            this.grd.Margin = new System.Windows.Forms.Padding(0);
            this.grd.MultiSelect = false;
            this.grd.Name = "grd";
            this.grd.ReadOnly = true;
            this.grd.RowHeadersVisible = false;
            this.grd.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.grd.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grd.Size = new System.Drawing.Size(582, 475);
            this.grd.TabIndex = 1;
            // 
            // vsb
            // 
            this.vsb.Dock = System.Windows.Forms.DockStyle.Right;
            this.vsb.Location = new System.Drawing.Point(584, 0);
            this.vsb.Name = "vsb";
            this.vsb.Size = new System.Drawing.Size(17, 475);
            this.vsb.TabIndex = 0;
            this.vsb.ValueChanged += new System.EventHandler(this.vsb_ValueChanged);
            // 
            // txt
            // 
            this.txt.Location = new System.Drawing.Point(27, 30);
            this.txt.Name = "txt";
            this.txt.Size = new System.Drawing.Size(196, 20);
            this.txt.TabIndex = 4;
            this.txt.TextChanged += new System.EventHandler(this.txt_TextChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(466, 589);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(104, 23);
            this.button1.TabIndex = 5;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(659, 646);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.txt);
            this.Controls.Add(this.panel1);
            this.Name = "Form2";
            this.Text = "Form2";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Number of page loads, shown in the title by Material_LookupList.
        /// </summary>
        int hit = 0;
    }
}
