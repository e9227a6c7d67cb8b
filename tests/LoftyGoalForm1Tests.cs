using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WindowsFormsApplication8.Tests
{
    // loftyGoalForm1, the Customers lookup, as Program.Main starts it with the argument loftyGoalForm1.
    public class LoftyGoalForm1Tests : Ui
    {
        readonly List<string> customers;
        readonly DataGridView grd;
        readonly VScrollBar vsb;
        readonly TextBox txt;

        public LoftyGoalForm1Tests()
        {
            customers = Names("Customers", "CompanyName");
            Show(new loftyGoalForm1());
            grd = Find<DataGridView>("grd");
            vsb = Find<VScrollBar>("vScrollBar1");
            txt = Find<TextBox>("txt");
        }

        void Shows(int top)
        {
            Assert.Equal(top, vsb.Value);
            Assert.Equal(customers.Skip(top).Take(grd.Rows.Count), Cells(grd, "uxCompanyName"));
        }

        [Fact]
        public void Opening_lists_the_customers_by_name()
        {
            Assert.Equal(new[] { "CompanyName", "ContactName", "ContactTitle", "Address", "City", "Region", "PostalCode" },
                grd.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
            Assert.Equal("Alfreds Futterkiste", grd.Rows[0].Cells["uxCompanyName"].Value);
            Shows(0);
            Assert.Equal(90, vsb.Maximum);
        }

        [Fact]
        public void Filter_restarts_at_the_first_match()
        {
            vsb.Value = 1;
            txt.Text = "x";
            Assert.Equal(0, grd.Rows.Count);
            txt.Text = "";
            Shows(0);
            txt.Text = "B";
            Assert.Equal(Names("Customers", "CompanyName", "B"), Cells(grd, "uxCompanyName"));
        }

        [Fact]
        public void An_empty_list_stays_put()
        {
            txt.Text = "x";
            vsb.Value = 1;
            Resize(600);
            Key(grd, Keys.PageDown);
            Key(grd, Keys.PageUp);
            Wheel(grd, -120);
            Assert.Equal(0, grd.Rows.Count);
            txt.Text = "";
            Shows(0);
        }

        [Fact]
        public void Page_keys_move_a_screen_and_stop_at_the_last_customer()
        {
            int n = grd.Rows.Count;
            Key(grd, Keys.PageDown);
            Shows(n);
            Key(grd, Keys.PageUp);
            Shows(0);
            for (int i = 0; i < 6; i++)
                Key(grd, Keys.PageDown);
            Shows(91 - n);
            Assert.Equal("Wolski  Zajazd", grd.Rows[n - 1].Cells["uxCompanyName"].Value);

            // Down on the last row and the wheel stop there too.
            Key(grd, Keys.Down);
            Wheel(grd, -120);
            Shows(91 - n);
        }

        [Fact]
        public void One_record_moves_show_consecutive_customers()
        {
            int n = grd.Rows.Count;
            // The scroll bar's arrow, across the end of the first cached page.
            for (int v = 1; v <= 4; v++)
            {
                vsb.Value = v;
                Shows(v);
            }
            Wheel(grd, -120);
            Shows(5);
            grd.CurrentCell = grd.Rows[n - 1].Cells[1];
            Key(grd, Keys.Down);
            Shows(6);
            // A redraw after a move from the keyboard.
            Resize(680);
            Shows(6);
            grd.CurrentCell = grd.Rows[0].Cells[1];
            Key(grd, Keys.Up);
            Shows(5);
            Wheel(grd, 120);
            Shows(4);
            vsb.Value = 40;
            Shows(40);
            // Up across the start of the cached page.
            vsb.Value = 39;
            Shows(39);
        }

        [Fact]
        public void Hovering_makes_the_row_current()
        {
            Hover(grd, 3);
            Assert.Equal(3, grd.CurrentCell.RowIndex);
        }

        [Fact]
        public void Button2_says_hello_for_the_two_alice_changes()
        {
            Assert.Equal(new[] { "Hello", "Hello" }, Messages(Find<Button>("button2").PerformClick));
        }

        // Under Mono the ten million rows take about two minutes and several GB: this is the one test on that path.
        [Fact]
        public void Button1_warns_of_virtual_mode_and_gives_the_grid_ten_million_rows()
        {
            List<string> texts = Messages(Find<Button>("button1").PerformClick);
            Assert.Contains("VirtualMode", Assert.Single(texts));
            DataGridView grid = Find<DataGridView>("dataGridView2");
            Assert.Equal(10000000, grid.RowCount);
            // Under Mono disposing the rows takes hours: the grid leaves the form before it closes.
            grid.Parent.Controls.Remove(grid);
        }
    }
}
