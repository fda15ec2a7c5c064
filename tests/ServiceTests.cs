/*
 * These tests check the menu's online features through the same Game object: free coins from
 * rewarded video, interstitial ads, the store, Play Games sign-in, the leaderboard and
 * achievements. Each test starts offline unless Game is built with online: true or later switched
 * with Online. Results are read from the text Run returns and from the Coin_, Ads, nose and From
 * prefs, and ads appear only while Ads is not set to 1.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        [Fact]
        public void FreeCoinsNeedTheConnectionThenAVideoPays500()
        {
            using var game = new Game();
            // When offline, asking for free coins shows the connection message before any ad is
            // tried.
            Assert.Contains("Check your internet connection", game.Run("ClickOn_CoinBtn", "ClickOnGetCoin", "wait 0.1"));
            game.Run("back");
            game.Online();
            var offer = game.Run("ClickOnGetCoin", "wait 0.1");
            // Online, the first message is that no video is available. The 500-coin offer appears
            // 1.6 s later.
            Assert.Contains("No video ads available right now!", offer);
            Assert.Contains("Watch full video to get 500 coin.", game.Run("wait 1.6"));
            var paid = game.Run("WatchRewardedAds", "wait 0.4");
            Assert.Contains("ads: rewarded video shown", paid);
            Assert.Contains("CoinText: 500", paid);
            Assert.Equal(500, PlayerPrefs.GetInt("Coin_"));
        }

        [Fact]
        public void FirstLaunchAndGiftIconShowInterstitials()
        {
            using var game = new Game(online: true);
            // A first online launch shows an interstitial within 0.2 s and stores From as NoAds.
            Assert.Contains("ads: interstitial shown", game.Run("wait 0.2"));
            Assert.Equal("NoAds", PlayerPrefs.GetString("From"));
            var gift = game.Run("ClickOnGiftIcon", "wait 0.4");
            Assert.Contains("Gift_Icon plays GiftIconDestroyAnim", gift);
            Assert.Contains("ads: interstitial shown", gift);
        }

        [Fact]
        public void InterstitialBeforeRaceAndOnHomeOnlyWhileAdsAreOn()
        {
            // Presetting From to NoAds lets the interstitial appear before entering the race and
            // on retry and home.
            using var game = new Game(online: true, before: () => PlayerPrefs.SetString("From", "NoAds"));
            game.Run("wait 0.1");
            Assert.Contains("ads: interstitial shown", game.ToRace());
            game.Run("ClickOnControll_Button ControllSelectionPanel", "wait 3.1");
            Assert.Contains("ads: interstitial shown", game.Run("ClickOnRetryBtn 0", "wait 1"));
            Assert.Contains("ads: interstitial shown", game.Run("wait 3.1", "ClickOnHomeBtn 0", "wait 1"));
            Assert.True(game.Menu.Gift_Icon.activeSelf);

            // Setting Ads to 1 and restarting the session suppresses every interstitial checked
            // below, both before the race and on home.
            PlayerPrefs.SetInt("Ads", 1);
            game.Session.Start();
            var race = game.Run("wait 0.1") + game.ToRace();
            Assert.Contains("scene loaded: 2", race);
            Assert.DoesNotContain("ads: interstitial shown", race);
            Assert.DoesNotContain("ads: interstitial shown", game.Run("wait 3.1", "ClickOnHomeBtn 0", "wait 1"));
        }

        [Fact]
        public void StoreRefusesUnpaidPurchasesAndClosesBack()
        {
            // Starting with 10 coins lets the test show that declined purchases leave the balance
            // untouched.
            using var game = new Game(before: () => PlayerPrefs.SetInt("Coin_", 10));
            Assert.Contains("Store_Panel plays PopUpEnableAnim", game.Run("ClickOn_CoinBtn"));
            foreach (var buy in new[] { "BuyNonConsumable_RemoveAds", "BuyConsumable_coin5000", "BuyConsumable_coin10000",
                "BuyConsumable_coin30000", "BuyConsumable_coin50000", "BuyConsumable_coin100000", "BuyConsumable_nose10" })
            {
                Assert.Contains("declined", game.Run(buy));
            }
            Assert.Equal(10, PlayerPrefs.GetInt("Coin_"));
            Assert.Equal(0, PlayerPrefs.GetInt("Ads"));
            // The default of −1 comes back only when nose was never written, so a declined pack
            // leaves no stock behind.
            Assert.Equal(-1, PlayerPrefs.GetFloat("nose", -1));
            var closed = game.Run("back");
            Assert.Contains("Store_Panel plays PopUpDisableAnim", closed);
            // The first back closes the store. A second back from the menu opens the exit panel.
            Assert.Contains("ExitPanel plays ExitPanelEnable", game.Run("back"));
        }

        [Fact]
        public void PaidPurchasesCreditEachProduct()
        {
            using var game = new Game();
            // Paying for tests changes global purchasing state, so the finally block turns it off
            // even if an assertion fails.
            UnityPurchasing.PayForTests(true);
            try
            {
                game.Run("ClickOn_CoinBtn");
                Assert.Contains("CoinText: 5000", game.Run("BuyConsumable_coin5000"));
                game.Run("BuyConsumable_coin10000", "BuyConsumable_coin30000", "BuyConsumable_coin50000");
                // The five coin packs add up to 5000 + 10000 + 30000 + 50000 + 100000 = 195000.
                Assert.Contains("CoinText: 195000", game.Run("BuyConsumable_coin100000"));
                game.Run("BuyConsumable_nose10", "BuyNonConsumable_RemoveAds");
                // After the ten-boost pack the nose stock reads 15, and remove-ads sets Ads to 1.
                Assert.Equal(15, PlayerPrefs.GetFloat("nose"));
                Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
            }
            finally
            {
                UnityPurchasing.PayForTests(false);
            }
        }

        [Fact]
        public void PlayGamesSignInNeedsTheConnectionAndSignsOut()
        {
            using var game = new Game();
            Assert.Contains("PlayGames_Panel plays PlayGamesPanelEnable", game.Run("ClickOn_PlayGames"));
            // Signing in while offline reports a connection problem in the top text of the
            // rewarded video panel.
            Assert.Contains("RewardedVideoAdsPanel_TOP_text: CONNECTION", game.Run("ClickOn_PlayGames_SignIN", "wait 0.1"));
            game.Run("back");
            game.Online();
            var signedIn = game.Run("ClickOn_PlayGames_SignIN", "wait 0.1");
            Assert.Contains("Social: signed in", signedIn);
            Assert.Contains("playGames_Sign_inOut_BTntext: SIGN OUT", signedIn);
            // A second click while signed in signs out and switches the button back to SIGN IN.
            var signedOut = game.Run("ClickOn_PlayGames_SignIN");
            Assert.Contains("Social: signed out", signedOut);
            Assert.Contains("playGames_Sign_inOut_BTntext: SIGN IN", signedOut);
            Assert.Contains("PlayGames_Panel plays PlayGamesPanelDisable", game.Run("back"));
        }

        [Fact]
        public void LeaderboardAndAchievementsSignInFirstThenShow()
        {
            using var game = new Game(online: true, before: () => PlayerPrefs.SetString("From", "NoAds"));
            // The first leaderboard click only signs in. The board itself appears on the next
            // click, together with an interstitial because From is NoAds.
            var first = game.Run("ClickOn_LeaderBoard", "wait 0.1");
            Assert.Contains("Social: signed in", first);
            Assert.DoesNotContain("leaderboard shown", first);
            var board = game.Run("ClickOn_LeaderBoard");
            Assert.Contains("Social: leaderboard shown", board);
            Assert.Contains("ads: interstitial shown", board);
            Assert.Contains("Social: achievements shown", game.Run("ClickOn_Achievement"));
        }
    }
}
