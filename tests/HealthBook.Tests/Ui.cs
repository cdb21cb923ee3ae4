using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace HealthBook.Tests
{
    /// <summary>What the screen tests share: finding controls, letting the UI thread work, the
    /// grids' rows and clicks.</summary>
    internal static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
            }
        }

        /// <summary>Selects the grid's row whose item matches, as a click on it does.</summary>
        public static DataGridViewRow Row<T>(DataGridView grid, Func<T, bool> match)
        {
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => match((T)r.DataBoundItem));
            grid.CurrentCell = row.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            row.Selected = true;
            Pump();
            return row;
        }

        /// <summary>A click of the left mouse button at the centre of the cell, posted as the
        /// window system posts it (Mono's XplatUI message queue): for what only a mouse click
        /// raises, such as a grid's cell content click.</summary>
        public static void Click(DataGridViewCell cell)
        {
            System.Drawing.Rectangle bounds = cell.DataGridView.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false);
            Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo send = xplatUI.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Single(m => m.Name == "SendMessage" && m.GetParameters().Length == 4);
            IntPtr position = (IntPtr)(((bounds.Y + bounds.Height / 2) << 16) | (bounds.X + bounds.Width / 2));
            send.Invoke(null, new object[] { cell.DataGridView.Handle, Enum.ToObject(msg, 0x201), (IntPtr)1, position });
            send.Invoke(null, new object[] { cell.DataGridView.Handle, Enum.ToObject(msg, 0x202), IntPtr.Zero, position });
            Pump();
        }

        /// <summary>Lets the UI thread work until the condition holds, ten seconds at most.</summary>
        public static void Until(Func<bool> condition)
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < 10)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
