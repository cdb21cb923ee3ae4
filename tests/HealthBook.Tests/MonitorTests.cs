using System;
using System.Linq;
using System.Windows.Forms;
using HealthBook.Forms;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>The monitor window as the host opens it, against the cloud stand-in.</summary>
    public class MonitorTests : IDisposable
    {
        private readonly SalutePersonale plugin = Cloud.Start();
        private frmMonitorSalutePersonale monitor;

        private frmMonitorSalutePersonale Open()
        {
            monitor = Host.Program.OpenMonitor(plugin, 600000);
            monitor.Show();
            Ui.Pump();
            return monitor;
        }

        private TreeNode Node(string tag)
        {
            return Ui.Find<TreeView>(monitor, "treeView").Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>()).Concat(n.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()))).First(n => n.Tag.ToString().StartsWith(tag));
        }

        private Control RightPanel()
        {
            return Ui.Find<Panel>(monitor, "rightPanel").Controls[0];
        }

        public void Dispose()
        {
            monitor?.Dispose();
        }

        [Fact]
        public void OpeningShowsTheDoctorsPatientsWithTheirPendingCounts()
        {
            Open();

            Assert.Equal("Rossi Mario", Node("M|").Text);
            Assert.Equal("Verdi Giuseppe (6)", Node("P|VRDGPP50A01H501A|").Text);
            Assert.IsType<panelMedico>(RightPanel());
            Assert.Equal(6 + 2, monitor.PendenzeTotaliPerMedico("RSSMRA70A01H501S"));
        }

        [Fact]
        public void APendingNodeOpensThePatientsPendingPanel()
        {
            Open();
            Ui.Find<TreeView>(monitor, "treeView").SelectedNode = Node("messaggio|VRDGPP50A01H501A|");
            Ui.Pump();

            Assert.IsType<panelPendenze>(RightPanel());
        }
    }
}
