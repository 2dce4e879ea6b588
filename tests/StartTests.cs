using System.Linq;
using TordeNo;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsAtTheMainMenu()
        {
            GameHost.Start();
            Assert.Equal(MenuType.MainMenu, GameHost.Get(() => GameMenu.getCurrentMenuType()));
        }
    }
}
