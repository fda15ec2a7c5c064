/*
 * xUnit facts that drive the menu scene as a player would: each builds a Game on a fresh data
 * folder, may save PlayerPrefs in the before callback so the start reads them, then feeds command
 * lines through game.Run. They check the printed text (panel animations, labels, opened URLs,
 * Social lines), the values left in PlayerPrefs, and fields of the menu singletons and of
 * Constant. The painting test runs Session.Start again on the same game to see what a restart
 * keeps.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void MainScreenOpensWithSavedLevelAndCoins()
        {
            // Saved before the start, level 3.75 is expected as the whole level 3 in LevelText and
            // the fraction 0.75 as the level bar's fill.
            using var game = new Game(before: () =>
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

        [Fact]
        public void ShowroomBrowsesBikesAndBackRestoresTheSavedOne()
        {
            using var game = new Game();
            Assert.Contains("BottomPanel_ShowRoom plays BottomPanelEnAbleAnim", game.Run("ClickOnShowRoom"));
            // From the saved bike 0, NextBike previews locked bike 1 with a 1000 coin price and a
            // Buy label; PreviousBike returns to bike 0 with Start.
            var locked = game.Run("NextBike");
            Assert.Contains("Bike_require_Coin_text: 1000", locked);
            Assert.Contains("NextBtnOn_ShowRoom/label image Buy", locked);
            Assert.Contains("NextBtnOn_ShowRoom/label image Start", game.Run("PreviousBike"));
            // A second PreviousBike from bike 0 wraps round to index 2.
            game.Run("PreviousBike");
            Assert.Equal(2, game.Menu.bikeIndex);
            // back drops the preview: bike 2 is hidden, the saved bike 0 shown again and bikeIndex
            // reset to 0.
            var back = game.Run("back");
            Assert.Contains("Bike2 hidden", back);
            Assert.Contains("Bike0 shown", back);
            Assert.Equal(0, game.Menu.bikeIndex);
            Assert.Contains("ExitPanel plays ExitPanelEnable", game.Run("wait 0.3", "back"));
        }

        [Fact]
        public void BuyingABikeChecksLevelThenCoinsAndCountsAchievements()
        {
            // Two purchases are saved so the count can reach 3; signing in matters because the
            // Social stub prints achievement progress only while authenticated.
            using var game = new Game(before: () => PlayerPrefs.SetInt("TotalBikeBuy", 2));
            PlayGamesHandler.Instance.Authenticate();
            game.Run("ClickOnShowRoom", "PreviousBike");
            // PreviousBike from bike 0 selects bike 2, which is refused for its level 2
            // requirement; back on bike 1 the level passes but coins fail.
            Assert.Contains("NotEnoughCoinPanel_Text: Minimum require level 2 for this upgrade.", game.Run("click NextBtnOn_ShowRoom"));
            game.Run("ClickOnNo_EnoughCoin", "PreviousBike");
            Assert.Contains("NotEnoughCoinPanel_Text: Sorry, you don't have enough coin", game.Run("click NextBtnOn_ShowRoom"));
            // Coins are written straight into PlayerPrefs mid-run and the click reads them: 1500
            // less the 1000 price leaves 500.
            PlayerPrefs.SetInt("Coin_", 1500);
            var bought = game.Run("ClickOnNo_EnoughCoin", "click NextBtnOn_ShowRoom");
            Assert.Contains("CoinText: 500", bought);
            Assert.Contains("NextBtnOn_ShowRoom/label image Start", bought);
            Assert.Contains("Social: achievement YOUR_ACHIEVEMENT_ID_1", bought);
            Assert.Equal(1, PlayerPrefs.GetInt("Bike_Lock_1"));
            Assert.Equal(3, PlayerPrefs.GetInt("TotalBikeBuy"));
        }

        [Fact]
        public void EachUpgradeTakesItsCoinsAndSavesItsStep()
        {
            // With 1000 coins the four upgrades leave 200, so together they cost 800; braking
            // starts at step 2, and one more step makes its button show DONE.
            using var game = new Game(before: () =>
            {
                PlayerPrefs.SetInt("Coin_", 1000);
                PlayerPrefs.SetInt("Bike_0_Braking_upgrade", 2);
                PlayerPrefs.SetFloat("level", 3);
            });
            Assert.Contains("BikeUpgradedPanel plays BikeUpgradePanelEnableAnim", game.Run("ClickOnShowRoom", "ClickOnBikeUpgrade"));
            Assert.Contains("MaxSpeedText: 125", game.Run("MaxSpeedUpgrade"));
            Assert.Contains("AccelarationText: 45%", game.Run("AccelarationUpgrade"));
            Assert.Contains("HandlingText: 55%", game.Run("HandlingSpeedUpgrade"));
            var last = game.Run("BrakingUpgrade");
            Assert.Contains("Braking_Coin_text: DONE", last);
            Assert.Contains("CoinText: 200", last);
            Assert.Equal(125, PlayerPrefs.GetInt("Bike_0_MaxSpeed"));
            Assert.Equal(1, PlayerPrefs.GetInt("Bike_0_Handling_upgrade"));
            Assert.Equal(50, PlayerPrefs.GetInt("Bike_0_Braking"));
            Assert.Equal(3, PlayerPrefs.GetInt("Bike_0_Braking_upgrade"));
        }

        [Fact]
        public void UpgradeNeedsTheLevelAndNoGoesBackToThePanel()
        {
            // A saved max speed step of 1 makes the next step ask for level 2, which this save
            // lacks.
            using var game = new Game(before: () => PlayerPrefs.SetInt("Bike_0_MaxSpeed_upgrade", 1));
            var popup = game.Run("ClickOnShowRoom", "ClickOnBikeUpgrade", "MaxSpeedUpgrade");
            Assert.Contains("NotEnoughCoinPanel_Text: Minimum require level 2", popup);
            Assert.Contains("NotEnoughCoinPanel plays PopUpDisableAnim", game.Run("back"));
            Assert.Contains("BikeUpgradedPanel plays BikeUpgradePanelDisableAnim", game.Run("back"));
        }

        [Fact]
        public void NotEnoughCoinsYesOpensTheStore()
        {
            using var game = new Game();
            // With no coins saved the max speed upgrade brings up the not-enough-coin popup, whose
            // Yes opens the store.
            game.Run("ClickOnShowRoom", "ClickOnBikeUpgrade", "MaxSpeedUpgrade");
            Assert.Contains("Store_Panel plays PopUpEnableAnim", game.Run("ClickOnYes_EnoughCoin"));
            Assert.Contains("Store_Panel plays PopUpDisableAnim", game.Run("back"));
            Assert.Contains("BikeUpgradedPanel plays BikeUpgradePanelDisableAnim", game.Run("back"));
        }

        [Fact]
        public void PaintingPreviewsBuysAndKeepsTheColourAfterARestart()
        {
            // Built without using and disposed at the end; in between, Session.Start runs the
            // start again over the same data folder.
            var game = new Game(before: () => PlayerPrefs.SetInt("Coin_", 300));
            game.Run("ClickOnShowRoom", "ClickOnBodyColor");
            Assert.False(game.Menu.PurchaseColor_btn.interactable);
            game.Run("pick 0 1 1");
            Assert.True(game.Menu.PurchaseColor_btn.interactable);
            // 300 coins less the colour price leave 50, so it cost 250; the colour is saved as the
            // string r g b a.
            var bought = game.Run("ClickOnPurcase_Color", "CLickOnColorPurchase_Yes");
            Assert.Contains("CoinText: 50", bought);
            Assert.Equal("0 1 1 1", PlayerPrefs.GetString("Bike_0_Body_Color"));

            game.Session.Start();
            // The Material stub gives transparent black for a colour never set, so matching (0, 1,
            // 1) with alpha 1 shows the saved colour reached _BaseColor.
            var body = game.Menu.AllBike[0].BodyParts[0].GetComponent<Renderer>().material.GetColor("_BaseColor");
            Assert.Equal(new Color(0, 1, 1), body);
            game.Run("ClickOnShowRoom", "ClickOnBodyColor", "pick 1 1 0", "ClickOnPurcase_Color");
            // 50 coins are too few for a second colour; closing the picker must keep both the
            // saved string and the cyan body.
            Assert.Contains("NotEnoughCoinPanel_Text: Sorry", game.Run("CLickOnColorPurchase_Yes"));
            game.Run("ClickOnNo_EnoughCoin", "ClickOnClose_ColorPicker");
            Assert.Equal("0 1 1 1", PlayerPrefs.GetString("Bike_0_Body_Color"));
            body = game.Menu.AllBike[0].BodyParts[0].GetComponent<Renderer>().material.GetColor("_BaseColor");
            Assert.Equal(new Color(0, 1, 1), body);
            game.Dispose();
        }

        [Fact]
        public void GlovesSelectPreviewAndBuy()
        {
            using var game = new Game(before: () => PlayerPrefs.SetInt("Coin_", 600));
            game.Run("ClickOnShowRoom", "ClickOnGloves");
            // Selecting gloves 1 shows its buy button but leaves GlovesIndex at 0; only buying
            // saves it.
            Assert.Contains("Gloves1BuyBtn plays GlovesBuyBtnEnable", game.Run("GlovesSelection 1"));
            Assert.Equal(0, PlayerPrefs.GetInt("GlovesIndex"));
            // 600 coins less the price leave 100, so these gloves cost 500.
            var bought = game.Run("CLickOn_Buy_Gloves 1");
            Assert.Contains("Gloves1CoinText: DONE", bought);
            Assert.Contains("CoinText: 100", bought);
            Assert.Equal(1, PlayerPrefs.GetInt("GlovesIndex"));
            // Owned gloves 0 are saved as soon as they are selected; gloves 2 cannot be bought
            // with the 100 coins left.
            game.Run("GlovesSelection 0");
            Assert.Equal(0, PlayerPrefs.GetInt("GlovesIndex"));
            Assert.Contains("NotEnoughCoinPanel_Text: Sorry", game.Run("GlovesSelection 2", "CLickOn_Buy_Gloves 2"));
        }

        [Fact]
        public void PlayBuysALockedCityThenLoadsTheRaceWithConstantSet()
        {
            using var game = new Game(before: () =>
            {
                PlayerPrefs.SetInt("Coin_", 2500);
                PlayerPrefs.SetInt("GlovesIndex", 2);
            });
            game.Run("ClickOnStart 0", "WaySelection 1", "ClickOnWaySelectionNExtBtn");
            Assert.Contains("WaySelectionPanel plays CitySelectionPanelEnable", game.Run("back"));
            game.Run("wait 0.3", "ClickOnWaySelectionNExtBtn");
            Assert.Contains("PlayBtnOnCitySelection image Buy", game.Run("CitySlection 2"));
            // The first click buys locked city 2: 2500 less its price leaves 500 and City_2
            // becomes 1; the second click plays it.
            var bought = game.Run("click PlayBtnOnCitySelection");
            Assert.Contains("CoinText: 500", bought);
            Assert.Equal(1, PlayerPrefs.GetInt("City_2"));
            // After 2 seconds scene 2 is loaded and Constant carries the choices: way 1 as
            // GameMode, city 2, bike 0's unupgraded limits, gloves from saved index 2 and a red
            // body with no saved colour.
            Assert.Contains("scene loaded: 2", game.Run("click PlayBtnOnCitySelection", "wait 2"));
            Assert.Equal(1, Constant.GameMode);
            Assert.Equal(2, Constant.CitySelection);
            Assert.Equal(120, Constant.maxBikeSpeed);
            Assert.Equal(13.2f, Constant.AccelarationLimit, 3);
            Assert.Equal(100, Constant.BreakLimit);
            Assert.Equal(20, Constant.HandlingLimit);
            Assert.Equal("Gloves2", Constant.GlovesSprite.name);
            Assert.Equal(new Color(1, 0, 0), Constant.BikeBodyColor);
        }

        [Fact]
        public void BackFromWaySelectionReturnsToTheMainScreen()
        {
            using var game = new Game();
            // back from way selection fades the selection background out; after 0.3 seconds a
            // second back reaches the main screen's exit dialog.
            Assert.Contains("SelectionBG plays CitySelectionFadeDisable", game.Run("ClickOnStart 0", "back"));
            Assert.Contains("ExitPanel plays ExitPanelEnable", game.Run("wait 0.3", "back"));
        }

        [Fact]
        public void ExitDialogClosesQuitsAndOffersMoreGames()
        {
            using var game = new Game();
            Assert.Contains("ExitPanel plays ExitPanelEnable", game.Run("back"));
            Assert.Contains("ExitPanel plays ExitPanelDisable", game.Run("back"));
            game.Run("back");
            // Yes with MoreGamesBtn closes the dialog and disables that button; 0.3 seconds later
            // it is usable again, and with no server no URL opens.
            var more = game.Run("ClickOnYes_Exit MoreGamesBtn");
            Assert.Contains("ExitPanel plays ExitPanelDisable", more);
            Assert.Contains("MoreGamesBtn not interactable", more);
            var after = game.Run("wait 0.3");
            Assert.Contains("MoreGamesBtn interactable", after);
            Assert.DoesNotContain("open URL", after);
            game.Run("back");
            Assert.Contains("Application.Quit", game.Run("ClickOnNo_Exit"));
            Assert.True(game.Session.Ended);
        }

        [Fact]
        public void MoreGamesOnlineOpensTheDeveloperPage()
        {
            // online starts a local server answering 200; with it the button opens the developer
            // page within 0.3 seconds.
            using var game = new Game(online: true);
            var opened = game.Run("ClickOnMoreBtn MoreGamesBtn", "wait 0.3");
            Assert.Contains("open URL: https://play.google.com/store/apps/developer", opened);
            Assert.Contains("MoreGamesBtn interactable", opened);
        }

        [Fact]
        public void RateUsEmojisOpenTheStoreOrThankYou()
        {
            using var game = new Game();
            // back opens the exit dialog first; emoji 3 then opens the store page for this app's
            // identifier, emoji 1 only the thanks panel.
            game.Run("back");
            var store = game.Run("ClickOnRateUsEmoji 3", "wait 0.3");
            Assert.Contains("open URL: https://play.google.com/store/apps/details?id=" + Application.identifier, store);
            var thanks = game.Run("ClickOnRateUsEmoji 1", "wait 1");
            Assert.Contains("ThanksForReviewPanel plays ThanksForReview", thanks);
            Assert.DoesNotContain("open URL", thanks);
        }

        [Fact]
        public void SettingsToggleSoundMusicAndControl()
        {
            using var game = new Game();
            // Sound and music buttons each show Off and save 1; with music off the showroom
            // background track stops playing.
            Assert.Contains("SettingPanel plays PopUpEnableAnim", game.Run("ClickOnSettingsBtn"));
            Assert.Contains("SoundOnOff_btn image Off", game.Run("ClickOnSoundBtn"));
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.Contains("MusicOnOff_btn image Off", game.Run("ClickOnMusicBtn"));
            Assert.Equal(1, PlayerPrefs.GetInt("Music"));
            Assert.False(SoundMAnager.instance.ShowRoomBackGround.isPlaying);
            // The Dropdown stub fires onValueChanged only on a changed value, so choosing 1 saves
            // Controle as 1.
            game.Run("dropdown Controle_DropDown 1");
            Assert.Equal(1, PlayerPrefs.GetInt("Controle"));
            Assert.Contains("SettingPanel plays PopUpDisableAnim", game.Run("back"));
        }

        [Fact]
        public void IconAndOfflineAdsComeFromSavedFilesAndAgainOnResume()
        {
            // These bytes stand for every saved image; the Texture2D stub reads only a size from
            // them, and the ad image is later expected 64 wide.
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 64, 0, 0, 0, 32 };
            using var game = new Game(before: () =>
            {
                var path = Application.persistentDataPath;
                File.WriteAllBytes(Path.Combine(path, "Icon0"), png);
                File.WriteAllBytes(Path.Combine(path, "Icon1"), png);
                File.WriteAllBytes(Path.Combine(path, "texture0"), png);
                PlayerPrefs.SetString("HaveAd_icon", "1");
                for (int i = 0; i < 2; i++)
                {
                    PlayerPrefs.SetString("Applink_icon" + i, "https://example.com/app" + i);
                    PlayerPrefs.SetString("AppName_Icon_Ads" + i, "App " + i);
                    PlayerPrefs.SetString("PackageName" + i, "com.example.app" + i);
                }
                PlayerPrefs.SetInt("totalcount", 1);
                PlayerPrefs.SetString("Applink0", "https://example.com/offline0");
                System.Environment.SetEnvironmentVariable("PLAYER_INSTALLED_PACKAGES", "com.example.app0");
            });
            // Only App 1 is listed and the panel holds one ad: the ad whose package is installed
            // is left out.
            Assert.Contains("IconAdsPrefab/label: App 1", game.Opening);
            Assert.Equal(1, game.Menu.IconAdsPanel.transform.GetChild(0).childCount);
            Assert.Contains("open URL: https://example.com/app1", game.Run("click IconAdsPrefab(Clone)", "wait 0.3"));

            // The offline ad shows texture0, sets BackBtnEvent to OfflineAd and downloads through
            // Applink0; once texture0 is deleted it no longer shows.
            Assert.Contains("adImage shown", game.Run("ShowOfflineAds"));
            Assert.Equal("OfflineAd", game.Menu.BackBtnEvent);
            Assert.Equal(64, game.Menu.adImage.sprite.texture.width);
            Assert.Contains("open URL: https://example.com/offline0", game.Run("ClickonDownloadButton"));
            Assert.Contains("adImage hidden", game.Run("ClickonCloseOfflineAds"));
            File.Delete(Path.Combine(Application.persistentDataPath, "texture0"));
            Assert.DoesNotContain("adImage shown", game.Run("ShowOfflineAds"));

            // With app1 installed instead, pause and resume build the icon ads again, now listing
            // App 0 only.
            System.Environment.SetEnvironmentVariable("PLAYER_INSTALLED_PACKAGES", "com.example.app1");
            Assert.Contains("IconAdsPrefab/label: App 0", game.Run("pause", "resume"));
            Assert.Equal(1, game.Menu.IconAdsPanel.transform.GetChild(0).childCount);
        }
    }
}
