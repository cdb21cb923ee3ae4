using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Beans;
using HostStandIn;
using TipoUtente = Eu.Dedalus.MilleCommons.Beans.TipoUtente;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace HealthBook.Tests
{
    /// <summary>What the screen tests share: the host's data, the screens' message boxes and a
    /// cloud that answers as told.</summary>
    internal static class Ui
    {
        public const string CfMedico = "RSSGNN70A01H501X";

        /// <summary>A host with one doctor (id U1) and his patients P1 (dead), P2 and P3 (revoked).</summary>
        public static HostData Host(TipoUtente tipo = TipoUtente.MEDICO)
        {
            Logging.Setup();
            HostData.Current = new HostData { LoggedUserId = "U1" };
            HostData.Current.Users.Add(new User { IdMw = new IdMwUser("U1"), Tipo = tipo, CodiceFiscale = CfMedico, Cognome = "Rossi", Nome = "Gianni", Email = "g.rossi@example.it" });
            HostData.Current.Patients.Add(Paziente("P1", "RSSMRA50A01H501U", "Rossi", new Morte { Data = new DateTime(2024, 1, 10) }, null));
            HostData.Current.Patients.Add(Paziente("P2", "VRDLGU60B02F205Z", "Verdi", null, null));
            HostData.Current.Patients.Add(Paziente("P3", "BNCNNA70C43L219K", "Bianchi", null, new DateTime(2024, 2, 1)));
            return HostData.Current;
        }

        private static PazienteMW Paziente(string id, string cf, string cognome, Morte decesso, DateTime? revoca)
        {
            return new PazienteMW { IdMw = new IdMwPatient(id), CodiceFiscale = cf, Cognome = cognome, Nome = "Anna", CfTitolare = CfMedico, Decesso = decesso, MmgDataRevoca = revoca };
        }

        /// <summary>The doctor signed in to the cloud at that address, with a token still valid.</summary>
        public static MMGAuthentication Auth(string url)
        {
            string exp = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"exp\":" + DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() + "}")).TrimEnd('=');
            return new MMGAuthentication(url, HostData.Current.Users[0], 15000, null) { JwtToken = "e30." + exp + ".x" };
        }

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

    /// <summary>The cloud for one test: answers each call with the text set for its method and
    /// path (an empty body otherwise) and keeps the calls it got as "METHOD /path body".</summary>
    internal sealed class FakeCloud : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        public readonly List<string> Calls = new List<string>();

        public FakeCloud()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        private void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Serve, null);
            }
            catch (Exception)
            {
                return;
            }
            string key = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
            lock (Calls)
            {
                Calls.Add(key + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
            }
            string answer;
            byte[] body = Encoding.UTF8.GetBytes(Answers.TryGetValue(key, out answer) ? answer : string.Empty);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
