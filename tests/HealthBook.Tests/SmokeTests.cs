using Xunit;

namespace HealthBook.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void MonthRange()
        {
            Assert.Equal("2024-02-29", MilleCalendar_Service.LastDayOfMonth("2024-02-10"));
        }
    }
}
