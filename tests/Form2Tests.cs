/*
 * Checks the Products lookup against the database. The constructor reads the sorted product names
 * through Names, shows Form2, and finds its grid and scroll bar. Shows compares the scroll
 * position and the grid's rows with that list. The tests change the filter, scroll by bar, wheel
 * and keys, and click button1, checking rows, scroll range and message texts after each step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WindowsFormsApplication8.Tests
{
    // Form2, the Products lookup, as Program.Main starts it with no argument.
    public class Form2Tests : Ui
    {
        readonly List<string> products;
        readonly DataGridView grd;
        readonly VScrollBar vsb;

        public Form2Tests()
        {
            products = Names("Products", "ProductName");
            Show(new Form2());
            grd = Find<DataGridView>("grd");
            vsb = Find<VScrollBar>("vsb");
        }

        void Shows(int top)
        {
            Assert.Equal(top, vsb.Value);
            // The grid holds only a window of rows, so the expected names are the sorted list from
            // top, cut to as many rows as the grid shows.
            Assert.Equal(products.Skip(top).Take(grd.Rows.Count), Cells(grd, "uxProductName"));
        }

        static string Product(string name, decimal price)
        {
            // The text button1's message box is expected to show, such as "Product: Konbu" and
            // "Price: 6" on two lines.
            return string.Format("Product: {0}\nPrice: {1}", name, price);
        }

        [Fact]
        public void Opening_lists_the_products_by_name()
        {
            Assert.Equal(new[] { "ProductName", "UnitPrice", "UnitsInStock" },
                grd.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
            Assert.Equal("Alice Mutton", grd.Rows[0].Cells["uxProductName"].Value);
            Shows(0);
            // The range is the product count minus one, the same rule checked for a filtered list
            // below.
            Assert.Equal(76, vsb.Maximum);
        }

        [Fact]
        public void Filter_narrows_the_list_and_its_scroll_range()
        {
            TextBox txt = Find<TextBox>("txt");
            txt.Text = "Ch";
            Assert.Equal(Names("Products", "ProductName", "Ch"), Cells(grd, "uxProductName"));
            Assert.Equal(6, grd.Rows.Count);

            txt.Text = "zz";
            Assert.Equal(0, grd.Rows.Count);
            Wheel(grd, -120);
            txt.Text = "";
            // A wheel turn on an empty list must not shift the position, so clearing the filter
            // returns to the top.
            Shows(0);

            // In a window of four rows the range still follows the filtered count.
            Resize(330);
            Assert.Equal(4, grd.Rows.Count);
            txt.Text = "C";
            Assert.Equal(Names("Products", "ProductName", "C").Count - 1, vsb.Maximum);
        }

        [Fact]
        public void Scrolling_shows_the_products_at_the_new_position()
        {
            int n = grd.Rows.Count;
            vsb.Value = 45;
            Shows(45);
            Wheel(grd, -120);
            Shows(46);
            Wheel(grd, 120);
            Shows(45);
            grd.CurrentCell = grd.Rows[n - 1].Cells[0];
            Key(grd, Keys.Down);
            Shows(46);
            Key(grd, Keys.PageDown);
            // From a top of 46, PageDown stops at the last full screen, 77 - n for n rows, and
            // Down or the wheel goes no further.
            Shows(77 - n);
            Key(grd, Keys.Down);
            Wheel(grd, -120);
            Shows(77 - n);
            grd.CurrentCell = grd.Rows[0].Cells[0];
            Key(grd, Keys.PageUp);
            // PageUp on row 0 moves a whole screen back, to 77 - 2n, and Up on row 0 moves one
            // more.
            Shows(77 - 2 * n);
            Key(grd, Keys.Up);
            Shows(76 - 2 * n);
        }

        [Fact]
        public void Button1_shows_the_selected_product()
        {
            Button button1 = Find<Button>("button1");
            grd.CurrentCell = grd.Rows[2].Cells[0];
            Assert.Equal(new[] { Product("Boston Crab Meat", 18.4m) }, Messages(button1.PerformClick));

            // The top row of a screen whose lower rows needed a page reload.
            vsb.Value = 30;
            grd.CurrentCell = grd.Rows[0].Cells[0];
            Assert.Equal(new[] { Product("Konbu", 6m) }, Messages(button1.PerformClick));
        }
    }
}
