using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainScreenOpensWithSavedLevelAndCoins()
        {
            var game = new Game(before: () =>
            {
                PlayerPrefs.SetInt("Coin_", 1234);
                PlayerPrefs.SetFloat("level", 3.75f);
                PlayerPrefs.SetFloat("Score_One_Way", 880);
            });
            Assert.Contains("CoinText: 1234", game.Opening);
            Assert.Contains("LevelText: 3", game.Opening);
            Assert.Equal(0.75f, game.Menu.LevelFillImage.fillAmount, 3);
            Assert.Contains("OneWay_highScoreText: 880", game.Opening);
            Assert.Contains("TwoWay_highScoreText: ---", game.Opening);
        }
    }
}
