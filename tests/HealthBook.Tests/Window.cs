using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HealthBook.Forms;

namespace HealthBook.Tests
{
    /// <summary>The monitor window as the host opens it, against the cloud stand-in, and the
    /// ways the user reaches its parts: tree nodes, panels, menus.</summary>
    public abstract class Window : IDisposable
    {
        protected const string Rossi = "RSSMRA70A01H501S";
        protected const string Verdi = "VRDGPP50A01H501A";
        /// <summary>Mono's box when the monitor opens its web page, as it does after some
        /// dialogs, and there is no browser, as in the tests.</summary>
        protected const string NoBrowser = "Cannot find the specified file";
        protected readonly SalutePersonale plugin = Cloud.Start();
        protected frmMonitorSalutePersonale monitor;

        /// <summary>Opens the monitor; its opening runs the script's dialogs.</summary>
        internal frmMonitorSalutePersonale Open(Script script = null)
        {
            monitor = Host.Program.OpenMonitor(plugin, 600000);
            (script ?? new Script()).Run(() => monitor.Show());
            return monitor;
        }

        protected IEnumerable<TreeNode> Nodes()
        {
            return Descendants(Ui.Find<TreeView>(monitor, "treeView").Nodes);
        }

        private static IEnumerable<TreeNode> Descendants(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Descendants(n.Nodes)));
        }

        protected TreeNode Node(string tag)
        {
            return Nodes().First(n => n.Tag.ToString().StartsWith(tag));
        }

        /// <summary>Selects the node as a click on it does.</summary>
        protected Control Select(string tag)
        {
            Ui.Find<TreeView>(monitor, "treeView").SelectedNode = Node(tag);
            Ui.Pump();
            return RightPanel();
        }

        protected Control RightPanel()
        {
            return Ui.Find<Panel>(monitor, "rightPanel").Controls[0];
        }

        /// <summary>A toolbar, drop-down or context menu item of the window, by name.</summary>
        protected ToolStripItem Item(string name)
        {
            return Items(Ui.Find<ToolStrip>(monitor, "toolStrip1").Items).Concat(Items(ContextMenu().Items)).Single(i => i.Name == name);
        }

        private static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? Items(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()));
        }

        /// <summary>The patients' context menu (a component of the window, not one of its
        /// controls), whose items a right click on a patient offers.</summary>
        protected ContextMenuStrip ContextMenu()
        {
            return (ContextMenuStrip)monitor.GetType().GetField("contextMenuStrip1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor);
        }

        /// <summary>The window's polling timer, when it has one.</summary>
        protected System.Timers.Timer PollingTimer()
        {
            return (System.Timers.Timer)typeof(frmMonitorSalutePersonale).GetField("_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor);
        }

        /// <summary>The polling timer elapses, as its own callback does; then the window works
        /// until the condition holds.</summary>
        protected void Tick(Func<bool> until)
        {
            BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
            System.Timers.Timer timer = PollingTimer();
            TimerCallback elapse = (TimerCallback)typeof(System.Timers.Timer).GetField("callback", field).GetValue(timer);
            elapse(typeof(System.Timers.Timer).GetField("cookie", field).GetValue(timer));
            Ui.Until(until);
        }

        public void Dispose()
        {
            monitor?.Dispose();
        }
    }
}
