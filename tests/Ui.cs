using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsFormsApplication8.Tests
{
    // Drives a form as a user would: controls found by name, keys, the wheel and the mouse raised
    // through the grid's own handlers, and each MessageBox read and closed from a timer.
    public abstract class Ui : IDisposable
    {
        Form form;

        protected Ui()
        {
            // The program starts from src/bin/Debug, where ../../Northwind.db3 is the data file.
            Environment.CurrentDirectory = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/bin/Debug"));
        }

        public void Dispose()
        {
            if (form != null) form.Dispose();
        }

        protected T Show<T>(T f) where T : Form
        {
            form = f;
            f.Show();
            Application.DoEvents();
            return f;
        }

        protected T Find<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        protected static void Raise(Control c, string handler, EventArgs e)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
            Application.DoEvents();
        }

        protected static void Key(Control c, Keys k)
        {
            Raise(c, "OnKeyDown", new KeyEventArgs(k));
        }

        protected static void Wheel(Control c, int delta)
        {
            Raise(c, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));
        }

        protected static void Hover(DataGridView grd, int row)
        {
            Rectangle r = grd.GetRowDisplayRectangle(row, true);
            Cursor.Position = grd.PointToScreen(new Point(r.Left + 5, r.Top + r.Height / 2));
            Raise(grd, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, r.Left + 5, r.Top + r.Height / 2, 0));
        }

        protected void Resize(int height)
        {
            form.Height = height;
            Application.DoEvents();
        }

        protected static List<string> Cells(DataGridView grd, string column)
        {
            return grd.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList();
        }

        // The texts of the message boxes that the action shows, each closed as it comes.
        protected static List<string> Messages(Action action)
        {
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (box == null) return;
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                };
                timer.Start();
                action();
            }
            return texts;
        }

        // The names of a table in the order the lookup sorts them, those starting with the prefix.
        protected static List<string> Names(string table, string column, string prefix = "")
        {
            using (var conn = new SQLiteConnection("Data Source=../../Northwind.db3;Version=3;"))
            using (var cmd = new SQLiteCommand(string.Format("SELECT {1} FROM {0} WHERE {1} LIKE @p ORDER BY {1}", table, column), conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@p", prefix + "%");
                var names = new List<string>();
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) names.Add(r.GetString(0));
                return names;
            }
        }
    }
}
