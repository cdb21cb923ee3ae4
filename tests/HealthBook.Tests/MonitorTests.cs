using HealthBook.Forms;
using Xunit;

namespace HealthBook.Tests
{
    /// <summary>The monitor window as the host opens it, against the cloud stand-in.</summary>
    public class MonitorTests : Window
    {
        [Fact]
        public void OpeningShowsTheDoctorsPatientsWithTheirPendingCounts()
        {
            Open();

            Assert.Equal("Rossi Mario", Node("M|").Text);
            Assert.Equal("Verdi Giuseppe (6)", Node("P|" + Verdi + "|").Text);
            Assert.IsType<panelMedico>(RightPanel());
            // Six pending items of Verdi's plus two of other patients make the doctor's total of
            // eight.
            Assert.Equal(6 + 2, monitor.PendenzeTotaliPerMedico(Rossi));
            Assert.True(plugin.SegnalaPendenzeEX("mario.rossi", "", Rossi, monitor));
        }
    }
}
