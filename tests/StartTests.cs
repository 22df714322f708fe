using xnaTemplate;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameLoadsAndShowsTheMainMenu()
        {
            GameHost.Frames();
            Assert.True(GameHost.Run(() => Globals.frmMain.Visible && !Globals.frmSplash.Visible));
            Assert.Equal(4, GameHost.Run(() => Globals.frmMain.Pages.Count));
        }
    }
}
