/*
 * These xUnit tests drive whole races through a Game object: each builds one, reaches the race
 * scene with ToRace or Drive, and sends named commands and waits to Run. They then check the text
 * that Run returns, the GameManager fields on game.Race, the bike on game.Car, and PlayerPrefs.
 * Because prefs, scenes and tagged objects are shared global state, each test disposes its Game at
 * the end of its scope. Timings in the waits are chosen just past the thresholds that the
 * assertions probe.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RaceTests
    {
        [Fact]
        public void FirstRaceAsksForTheControlThenCountsDown()
        {
            // Disposing at the end of the test tears the game down, so later tests do not find
            // this test's scene objects or tags.
            using var game = new Game();
            // Way 2 is the time attack mode, as the clock label at the end of this block shows.
            var loading = game.ToRace(way: 2, city: 0);
            Assert.Contains("scene loaded: 2", loading);
            // On the first race the control choice panel opens and the state is pause, so nothing
            // moves until a control is picked.
            Assert.True(game.Race.ControllSelectionPanel.activeSelf);
            Assert.Equal(GameManager.PlayerStates.pause, game.Race.presentstate);
            Assert.Equal(6, GameObject.FindGameObjectsWithTag("TrafficCar").Length);
            Assert.Equal(3, GameObject.FindGameObjectsWithTag("City").Length);
            Assert.Equal(FogMode.ExponentialSquared, RenderSettings.fogMode);
            Assert.True(game.Race.TimeIncreseObj.scene.IsValid());
            Assert.True(game.Race.TimeForTimeAttacLable.activeSelf);

            var body = game.Car.BodyParts[0].GetComponent<Renderer>().material;
            Assert.Equal(Constant.BikeBodyColor, body.GetColor("_BaseColor"));
            Assert.Same(Constant.GlovesSprite, game.Car.Gloves.material.mainTexture);

            // Picking a control saves Controle as 1 and starts the countdown at 3. A wait of 3.1 s
            // is just enough to reach GO and the move state.
            Assert.Contains("CountDownText: 3", game.Run("ClickOnControll_Button ControllSelectionPanel"));
            Assert.Equal(1, PlayerPrefs.GetInt("Controle"));
            Assert.Contains("CountDownText: GO", game.Run("wait 3.1"));
            Assert.Equal(GameManager.PlayerStates.move, game.Race.presentstate);
        }

        [Fact]
        public void SnowCitySetsItsOwnFog()
        {
            // The before callback runs ahead of game setup, so City_3 is already 1 when the race
            // in city 3 is chosen.
            using var game = new Game(before: () => PlayerPrefs.SetInt("City_3", 1));
            game.ToRace(city: 3);
            Assert.Equal(FogMode.Exponential, RenderSettings.fogMode);
            // The snow city uses plain exponential fog and skybox exposure 8, unlike the squared
            // fog of city 0.
            Assert.Equal(8, RenderSettings.skybox.GetFloat("_Exposure"));
            Assert.All(GameObject.FindGameObjectsWithTag("City"), g => Assert.StartsWith("Snow", g.name));
        }

        [Fact]
        public void AcceleratingRaisesSpeedScoreAndDistanceAndBrakingSlows()
        {
            using var game = new Game();
            game.Drive();
            // Holding the accelerator for 5 s brings the bike to 80–90. The speed label shows the
            // integer part of v, so 85.7 shows as 85.
            var driving = game.Run("AccelaratorEnter", "wait 5");
            Assert.InRange(game.Car.v, 80, 90);
            Assert.Contains("BikeSpeedText: " + (int)game.Car.v, driving);
            Assert.True(game.Race.Score > 20);
            // At about 60 km/h over 5 s the distance is 60 × 5 / 3600 ≈ 0.083 km, which the label
            // rounds down to 0.0.
            Assert.Contains("DistnceText: KM 0.0", driving);
            // The KM shown agrees with the speed shown: about 60 km/h on average over 5 s.
            Assert.InRange(game.Race.totalDistance, 0.07f, 0.09f);
            // The race camera follows the car at the bike's height and distance.
            var camera = game.Race.camera1.transform.position;
            // The camera sits 5 units behind the car in z, for example 95 for a car at z 100, and
            // at height 2. Both checks use three decimal places.
            Assert.Equal(game.Car.transform.position.z + 1 - 6, camera.z, 3);
            Assert.Equal(2, camera.y, 3);
            // One second of braking brings v down to 20. Releasing both pedals then leaves it at
            // 20 for another second, so 20 acts as a floor while coasting.
            game.Run("BreakEnter", "wait 1");
            Assert.Equal(20, game.Car.v);
            game.Run("BreakExit", "AccelaratorExit", "wait 1");
            Assert.Equal(20, game.Car.v);
        }

        [Fact]
        public void SteeringByButtonsAndTiltStaysWithinTheLanes()
        {
            using var game = new Game();
            game.Drive();
            // A 0.1 s tap moves the bike to about x 2. Holding for 3 s stops it at the lane edge,
            // 4.5.
            game.Run("MoveRight", "wait 0.1", "ExitLeftRight");
            Assert.InRange(game.Car.transform.position.x, 1.5f, 2.5f);
            game.Run("MoveRight", "wait 3", "ExitLeftRight");
            Assert.Equal(4.5f, game.Car.transform.position.x);
            // Dropdown index 0 switches to tilt, and the control button label reads TILT.
            Assert.Contains("ControlBtn/label: TILT", game.Run("dropdown Controle_DropDown 0"));
            // Full left tilt for 3 s stops the bike at the opposite edge, −4.5, so both sides are
            // bounded at ±4.5.
            game.Run("tilt -1", "wait 3");
            Assert.Equal(-4.5f, game.Car.transform.position.x);
        }

        [Fact]
        public void HighSpeedAndOppositeLaneTimeCount()
        {
            using var game = new Game();
            game.Drive(way: 1);
            // Between the two left lanes, clear of the oncoming traffic.
            game.Run("AccelaratorEnter", "MoveLeft", "wait 0.13", "ExitLeftRight", "wait 8");
            Assert.Equal(-3, game.Car.transform.position.x, 2);
            // Both HighSpeed and OppositeHighSpeed gain time at this speed, because x −3 lies left
            // of zero.
            Assert.True(game.Car.v >= 100);
            Assert.True(game.Race.HighSpeed > 0.5f);
            Assert.True(game.Race.OppositeHighSpeed > 0.5f);
            // Left of x = 0 traffic comes the other way.
            game.TrafficAhead(-4.5f, 100);
            // The first traffic car's z is compared over half a second. A falling z means it moves
            // toward the bike rather than with it.
            float z = game.Car.TrafficCar[0].transform.position.z;
            game.Run("wait 0.5");
            Assert.True(game.Car.TrafficCar[0].transform.position.z < z);
        }

        [Fact]
        public void BoostUsesTheStockAndThePickupAddsOne()
        {
            using var game = new Game();
            game.Drive();
            // Two seconds of boost leave the nose stock between 4.3 and 4.5.
            game.Run("AccelaratorEnter", "wait 2", "BoostEnter", "wait 2", "BoostExit");
            Assert.InRange(PlayerPrefs.GetFloat("nose"), 4.3f, 4.5f);
            // After 30 s the boost pickup is in the scene. Moving it 5 units ahead makes the bike
            // collect it within half a second.
            game.Run("wait 30");
            var pickup = game.Race.BoostPrefab;
            Assert.True(pickup.scene.IsValid());
            pickup.transform.position = game.Car.transform.position + new Vector3(0, 0, 5);
            var shown = game.Run("wait 0.5");
            // The pickup adds exactly one unit to the stock, giving 5.3–5.5, and the label reads
            // 6.
            Assert.InRange(PlayerPrefs.GetFloat("nose"), 5.3f, 5.5f);
            Assert.Contains("totalBoost_text: 6", shown);
            // A destroyed Unity object compares equal to null, so this confirms the pickup was
            // removed on collection.
            Assert.True(pickup == null);
        }

        [Fact]
        public void CloseOvertakeStartsACombo()
        {
            using var game = new Game();
            game.Drive();
            // Seven seconds of acceleration give enough speed that traffic placed 10 ahead at x
            // 1.5 is passed closely rather than hit.
            game.Run("AccelaratorEnter", "wait 7");
            game.TrafficAhead(1.5f, 10);
            var shown = game.Run("wait 1");
            Assert.Equal(1, game.Race.totalCombo);
            // One close pass sets totalCombo to 1, shows x1 and plays the combo label animation.
            Assert.Contains("ComboX_text: x1", shown);
            Assert.Contains("ComboLabel plays LeftSideElementEnable", shown);
        }

        [Fact]
        public void CrashShowsTheSummaryWithCoinsWhenNoVideoIsLoaded()
        {
            // 99 earlier runs of l = 0.01 summed in float; this run's 0.01 makes level 2.
            using var game = new Game(before: () => PlayerPrefs.SetFloat("level", 1.989999f));
            game.Drive();
            game.Run("AccelaratorEnter", "wait 7");
            game.TrafficAhead(1.5f, 10);
            game.Run("wait 1");
            // Traffic 10 ahead at x 0 lies in the bike's lane, so this causes the crash after the
            // earlier close pass.
            game.TrafficAhead(0, 10);
            var over = game.Run("wait 2");
            Assert.Equal(GameManager.PlayerStates.gameOver, game.Race.presentstate);
            Assert.Contains("GameOverPanel plays ScorePanelEnableAnim", over);
            Assert.Contains("CloseOvertakeText: 1", over);
            // One close overtake pays 10 coins in the summary.
            Assert.Contains("CloseOvertakeCoinText: 10", over);
            Assert.Contains("TotalCoinText: " + game.Race.total_sum, over);
            Assert.Contains("LevelTextOnGameover: 2", over);
            // The summary total is also what gets written to Coin_.
            Assert.Equal(game.Race.total_sum, PlayerPrefs.GetInt("Coin_"));
        }

        [Fact]
        public void ContinueByVideoResumesTheSameRaceAndNoThanksShowsTheSummary()
        {
            // Being online here lets the crash open the continue panel instead of the summary.
            using var game = new Game(online: true);
            game.Drive();
            game.Run("AccelaratorEnter", "wait 3");
            game.TrafficAhead(0, 10);
            var over = game.Run("wait 2");
            Assert.Contains("ContinuePanle plays PanelEnableAnim", over);
            float score = game.Race.Score;
            var watched = game.Run("ClickOnWatchVideo", "wait 0.5");
            Assert.Contains("ads: rewarded video shown", watched);
            // Watching the video credits no coins. The race resumes after the countdown with the
            // score it had at the crash.
            Assert.Equal(0, PlayerPrefs.GetInt("Coin_"));
            Assert.Contains("CountDownText: GO", game.Run("wait 3"));
            Assert.Equal(GameManager.PlayerStates.move, game.Race.presentstate);
            Assert.Equal(score, game.Race.Score);

            game.Run("wait 2");
            game.TrafficAhead(0, 10);
            game.Run("wait 2");
            // After the second crash, declining with NoThanks leads to the summary animation.
            var summary = game.Run("ClickOnNoThanks", "wait 0.1");
            Assert.Contains("GameOverPanel plays ScorePanelEnableAnim", summary);
        }

        [Fact]
        public void TimeAttackClockRunsDownAndThePickupAddsTime()
        {
            using var game = new Game();
            game.Drive(way: 2);
            // Ten seconds into time attack the clock reads 50.
            Assert.Contains("TimeForTimeAttacText: 50", game.Run("AccelaratorEnter", "wait 10"));
            // Placing the time pickup 3 units ahead adds 20, so the clock goes from 50 to 70.
            game.Race.TimeIncreseObj.transform.position = game.Car.transform.position + new Vector3(0, 0, 3);
            Assert.Contains("TimeForTimeAttacText: 70", game.Run("wait 0.1"));
            // After 69 more seconds the race is still on. The summary plays within the next 1.5 s,
            // when the clock runs out.
            game.Run("wait 69");
            Assert.Equal(GameManager.PlayerStates.move, game.Race.presentstate);
            Assert.Contains("GameOverPanel plays ScorePanelEnableAnim", game.Run("wait 1.5"));
        }

        [Fact]
        public void SixtySecondsOfCoastingEndTheRace()
        {
            using var game = new Game();
            game.Drive();
            // One second of throttle followed by 59 s of coasting still leaves the race running.
            // It ends within the next 1.5 s, about 60 s in all.
            game.Run("AccelaratorEnter", "wait 1", "AccelaratorExit", "wait 59");
            Assert.Equal(GameManager.PlayerStates.move, game.Race.presentstate);
            Assert.Contains("GameOverPanel plays ScorePanelEnableAnim", game.Run("wait 1.5"));
        }

        [Fact]
        public void FreeRideCrashDrivesOnAfterASecond()
        {
            using var game = new Game();
            // Way 3 is free ride: a crash sets gameOver only briefly. A second later the state is
            // move again and no coins are credited.
            game.Drive(way: 3);
            game.Run("AccelaratorEnter", "wait 2");
            game.TrafficAhead(0, 10);
            game.Run("wait 1");
            Assert.Equal(GameManager.PlayerStates.gameOver, game.Race.presentstate);
            game.Run("wait 1");
            Assert.Equal(GameManager.PlayerStates.move, game.Race.presentstate);
            Assert.Equal(0, PlayerPrefs.GetInt("Coin_"));
        }

        [Fact]
        public void PauseCreditsTheRunAndResumeRefundsIt()
        {
            using var game = new Game();
            game.Drive();
            // 20 s gives l = 0.04, where (1 + l) - l in float is not 1.
            game.Run("AccelaratorEnter", "wait 20");
            // Pausing credits the run so far: Coin_ gets total_sum and level rises above 1.
            var paused = game.Run("ClickOnPauseBtn");
            Assert.Contains("PausePanel plays PopUpEnableAnim", paused);
            int credited = PlayerPrefs.GetInt("Coin_");
            Assert.True(credited > 0);
            Assert.Equal(game.Race.total_sum, credited);
            Assert.True(PlayerPrefs.GetFloat("level") > 1);
            game.Run("ClickOnResumeBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("Coin_"));
            // Exact equality with 1f holds only if resume restores the earlier level instead of
            // subtracting l, given the float case noted above.
            Assert.Equal(1f, PlayerPrefs.GetFloat("level"));
            Assert.Contains("CountDownText: GO", game.Run("wait 3.1"));
            Assert.Equal(GameManager.PlayerStates.move, game.Race.presentstate);
            // Game over while paused takes the pause credit back before crediting the run.
            game.Run("ClickOnPauseBtn", "GameOver 0");
            // After the pause credit is taken back, Coin_ holds total_sum once and level holds 1 +
            // l once, not twice.
            Assert.Equal(game.Race.total_sum, PlayerPrefs.GetInt("Coin_"));
            Assert.Equal(1 + game.Race.l, PlayerPrefs.GetFloat("level"));
        }

        [Fact]
        public void AppGoingToBackgroundPausesTheRace()
        {
            using var game = new Game();
            game.Drive();
            // The pause panel's animation appears in the output of the resume step, not the pause
            // step.
            game.Run("pause");
            Assert.Contains("PausePanel plays PopUpEnableAnim", game.Run("resume"));
        }

        [Fact]
        public void HomeRetryAndRestartLoadTheirScenes()
        {
            using var game = new Game();
            game.Drive();
            // Scene 2 is the race and scene 1 the menu. Retry and GameRestart reload the race, and
            // Home loads the menu, after which game.Menu is set.
            Assert.Contains("scene loaded: 2", game.Run("ClickOnRetryBtn 0", "wait 1"));
            Assert.Contains("scene loaded: 2", game.Run("GameRestart", "wait 1"));
            var home = game.Run("ClickOnHomeBtn 0", "wait 1");
            Assert.Contains("scene loaded: 1", home);
            Assert.NotNull(game.Menu);
        }

        [Fact]
        public void RaceSettingsSaveSoundMusicAndControl()
        {
            using var game = new Game();
            game.Drive();
            Assert.Contains("SettingPanel plays PopUpEnableAnim", game.Run("ClickOnPauseBtn", "ClickOnSettingsBtn"));
            // Clicking sound or music shows the Off image and saves 1, so 1 stands for off in
            // these prefs.
            Assert.Contains("SoundOnOff_btn image Off", game.Run("ClickOnSoundBtn"));
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.Contains("MusicOnOff_btn image Off", game.Run("ClickOnMusicBtn"));
            Assert.Equal(1, PlayerPrefs.GetInt("Music"));
            // Dropdown index 0 saves Controle as 0, overwriting the 1 stored at race start.
            game.Run("dropdown Controle_DropDown 0");
            Assert.Equal(0, PlayerPrefs.GetInt("Controle"));
            Assert.Contains("SettingPanel plays PopUpDisableAnim", game.Run("back"));
        }

        [Fact]
        public void CameraSwitchAndCarSelection()
        {
            using var game = new Game();
            game.Drive();
            game.Run("ClickOnChangeCamera");
            Assert.False(game.Race.camera1.enabled);
            Assert.True(game.Race.camera2.enabled);
            // The second camera click switches back to camera1. Selecting car 1 hides the
            // selection panel.
            Assert.Contains("carSelectionPanel hidden", game.Run("ClickOnChangeCamera", "CarSelection 1"));
            var follow = game.Race.camera1.GetComponent<RVP.CameraControl>();
            // camera1's follow target becomes the spawned Car1(Clone), so the camera tracks the
            // newly chosen car.
            Assert.Equal("Car1(Clone)", follow.target.name);
        }

        [Fact]
        public void HundredSecondsOfAccelerationUnlockTheFirstAchievement()
        {
            using var game = new Game();
            // Play Games is signed in before the race so that the achievement can be reported. The
            // 0.1 s wait lets authentication finish.
            PlayGamesHandler.Instance.Authenticate();
            game.Run("wait 0.1");
            game.Drive();
            // Ninety-nine seconds of held acceleration do not unlock the achievement. It is
            // reported at 100% within the next 1.5 s and its flag is set.
            var held = game.Run("AccelaratorEnter", "wait 99");
            Assert.DoesNotContain("ACHIEVEMENT_SPEED_100_ID", held);
            Assert.Contains("Social: achievement ACHIEVEMENT_SPEED_100_ID 100%", game.Run("wait 1.5"));
            Assert.True(PlayGamesHandler.Instance.COntinueAccelration_100_flag);
        }
    }
}
