/*
 * Runs one driving session in a Unity scene. Start spawns the player car, a chain of traffic cars
 * and themed scenery, then shows either a first-run control picker or a 3-2-1 countdown that
 * switches presentstate to move. While in move, Update calls touchScreen, which turns the
 * accelerator, brake and boost flags set by UI button handlers into changes of MC.v and into
 * score, high-speed, opposite-lane and distance tallies. GameOver and the pause path both credit
 * coins, best scores and level progress to PlayerPrefs through SetPlayerPrefabs_PausedMode, and
 * resuming or continuing takes that credit back through SetPlayerPrefabs_UnPausedMode, so the two
 * calls must stay paired. Escape always runs BackButtonEvent, which each screen rebinds to its own
 * close action or to an empty delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// The static instance is set in Start, so it refers to the most recently started GameManager and
/// is null until a Start has run.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject carSelectionPanel;
    public Camera camera1;
    public Camera camera2;
    /// <summary>
    /// 0 means camera1 is active and 1 means camera2 is active; ClickOnChangeCamera flips this
    /// value together with the cameras' enabled flags.
    /// </summary>
    public int CameraIndex;

    /// <summary>
    /// Player car prefabs; Start spawns the one at Constant.bikeIndex and CarSelection spawns the
    /// one at its argument.
    /// </summary>
    public List<GameObject> Car = new List<GameObject>();
    public GameObject ControllSelectionPanel;
    /// <summary>
    /// Read from the "Ads" preference in Start, default 0; interstitials are shown or requested
    /// only while it is 0.
    /// </summary>
    public int ads_purchaseOrNot;
    public Text LoadingText;
    public GameObject LoadingScreen;

    public delegate void BackButtonDelegate();
    /// <summary>
    /// Invoked on every Escape press in Update and rebound to ClickOnPauseBtn, ClickOnResumeBtn,
    /// DisableSettingPanel or an empty delegate as screens open and close; Start binds it before
    /// the first Update, and an unset delegate would throw there.
    /// </summary>
    public BackButtonDelegate BackButtonEvent;


    private Coroutine EnableGameOverPanel_Co;
    //.................................................
    public float totalBoost;
    public Text totalBoost_text;
	/// <summary>
	/// Pickup prefab spawned by GenerateBoost; after that spawn this field refers to the spawned
	/// instance rather than the prefab.
	/// </summary>
	public GameObject BoostPrefab;

    public int Overatake_Over_240;
    public int Overatake_Over_200;
    public int Overatake_Over_160;
    public int Overatake_Over_130;
    public int Overatake_Over_100;

    /// <summary>
    /// Seconds the player may go without holding the accelerator before touchScreen calls
    /// GameOver(0). It counts down only while the accelerator is released and outside game mode 3,
    /// and it is reset to 60 by AccelaratorEnter, by BoostEnter, and by BreakExit while boost is
    /// held.
    /// </summary>
    public float TimeFor_WithoutUseAcce=60;
    /// <summary>
    /// Seconds of unbroken accelerator hold without braking; reaching 100, 150 and 200 unlocks the
    /// matching PlayGamesHandler achievements, and releasing the accelerator or pressing the brake
    /// sets it back to 0.
    /// </summary>
    public float ContinueAccelration_time;
    /// <summary>
    /// Copied from PlayGamesHandler in Start, so achievements already recorded there are not
    /// unlocked again.
    /// </summary>
    public bool COntinueAccelration_100_flag;
    public bool COntinueAccelration_150_flag;
    public bool COntinueAccelration_200_flag;

    //..................................................
    public bool FlagForClickNoThanks=true;

    public Button SoundOnOff_btn;
    public Button MusicOnOff_btn;
    public Sprite[] OnOffSprite;
    public GameObject Controle_DropDown;

    //UI
    public GameObject RightSideElement;
    public GameObject LeftSideElement;
    public GameObject BottomElement;
    public GameObject BoostPanel;
    public Text CountDownText;
    public GameObject SnowObj;

    public AsyncOperation async;

    public Image LevelFillImage;
    public GameObject ContinueTImeProgress;

    public GameObject TimeForTimeAttacLable;
    public Text TimeForTimeAttacText;

    public GameObject TimeIncreseObj;
    public GameObject LeftRightControlPanle;
    public GameObject PausePanel;
    public GameObject settingPanelBack;
    public GameObject SettingPanel;
    public GameObject ControlBtn;
    public GameObject ContinuePanleBack;
    public GameObject ContinuePanle;
    /// <summary>
    /// Steering intent from the on-screen left/right buttons; MoveLeft and MoveRight each set one
    /// flag and clear the other, and ExitLeftRight clears both.
    /// </summary>
    public bool moveLeft, moveRight;
    public float BoostLimit;
    public Image BoostFillImg;
    public float[] lanValue1;
    public float[] lanValue2;
    //Scene Style
    public Skybox skybox;

    public float[] carRotation;

    public GameObject[] carREnderer;


    //game mode
    public int GameMode;
    public Text LevelTextOnGameover;
    public Text ScoreTextOnGameover;
    public Text TotalDistanceText;
    public Text CloseOvertakeText;
    public Text HighSpeedTextOnGameOver;
    public Text OppositeText;

    public Text TotalDistanceCoinText;
    public Text CloseOvertakeCoinText;
    public Text HighSpeedCoinText;
    public Text OppositeCoinText;
    public Text TotalCoinText;
    /// <summary>
    /// Kilometres driven, recomputed every moving frame from cumulatedDistance and rounded to two
    /// decimals when rewards are credited.
    /// </summary>
    public float totalDistance;

    /// <summary>
    /// Shown as the close-overtake count; each unit is worth 10 coins in
    /// SetPlayerPrefabs_PausedMode.
    /// </summary>
    public int totalCombo;
    /// <summary>
    /// True while MC.v is at least 100. Its rising and falling edges play the HighSpeedLable show
    /// and hide animations, and the falling edge banks HighSpeed into FinalHighSpeed.
    /// </summary>
    public bool HighSpeedFlag;
    /// <summary>
    /// Same edge tracking for the opposite side, updated only in game mode 1 while the car's x is
    /// below 0.
    /// </summary>
    public bool OppositeHighSpeedFlag;
    /// <summary>
    /// Sum of the player's per-frame displacement lengths in world units while in move;
    /// GetDistanceInMetres divides it by unitConversion.
    /// </summary>
    private float cumulatedDistance;

    public GameObject OppositeHighSpeedLable;

    public GameObject HighSpeedLable;

    public bool Combo_flag;
    public Text ComboX_text;
    public GameObject ComboLabel;
    public GameObject ComboGreenLine;
    /// <summary>
    /// Remaining combo time in seconds. It counts down only while speed stays at or above 100, and
    /// when it reaches 0 the combo label hides and Combo resets to 0.
    /// </summary>
    public float ComboTime;

    /// <summary>
    /// Player position at the previous moving frame; WaitForStartGame sets it at GO, so movement
    /// before the countdown ends is not counted.
    /// </summary>
    private Vector3 lastPosition;

    public Canvas mainCanvas;

    public GameObject ComboTextPrefab;

    public int Combo;
    /// <summary>
    /// The non-final values time the current streak in seconds, and the final values are banked
    /// totals across streaks. Both banked totals are shown on game over and paid at 12 coins
    /// (opposite side) and 5 coins (high speed) per second.
    /// </summary>
    public float OppositeFinalHighSpeed;
    public float OppositeHighSpeed;

    public float FinalHighSpeed;
    public float HighSpeed;
    public Text OppositeHighSpeedTimeText;

    public Text HighSpeedText;

    public Text ScoreText;
    /// <summary>
    /// Grows by MC.v × 0.003 each moving frame while speed is at least 50. It is rounded when saved
    /// as a best score and drives level progress.
    /// </summary>
    public float Score;

    public Text DistnceText;

    public Text BikeSpeedText;

    public Vector3 FirstPos;

    public int Camera_Rotate_x;
    public int Camera_Rotate_y;
    public int Camera_Rotate_z;


    public GameObject BoostBtn;    
    public GameObject AccelaratorBtn;    
    public GameObject BreakBtn;

    private float startTime;
    public int ellapsedTime;
    public GameObject GameOverPanel;
    public GameObject BrokenGlass;
    public PlayerStates presentstate;

    /// <summary>
    /// 0/1 flags written by the button handlers and read by touchScreen each frame.
    /// AccelaratorEnter and AccelaratorExit keep Down and Up opposite, while boost clears Up so
    /// that the idle slowdown stops.
    /// </summary>
    public int flag_For_AccelaratorDown;
    public int flag_For_AccelaratorUp;
    public int flag_For_Break;
    public bool flag_For_Boost;


    public float value_FastMove=10;


    public MoveCar MC;

    /// <summary>
    /// World units per metre. With 2, 3000 units of travel is 1500 m or 1.5 km, which GetTotalCost
    /// prices at kiloMetreCost: 3.5 × 1.5 = 5.25.
    /// </summary>
    public float unitConversion =2;
    public float kiloMetreCost = 3.5f;
    public static GameManager instance;

    public List<int> RandomNum = new List<int>();
    /// <summary>
    /// Pool of traffic speeds. Start draws one per spawned traffic car and removes it by value, so
    /// each copy of a value in the pool is handed out once.
    /// </summary>
    public List<float> AllCarSpped = new List<float>();

    /// <summary>
    /// Scenery pieces per theme, chosen by Constant.CitySelection (1 city, 2 beach, 3 snow,
    /// anything else highway); only indices 0 to 2 are spawned.
    /// </summary>
    public List<GameObject> Highway_prefabs = new List<GameObject>();
    public List<GameObject> City_prefabs = new List<GameObject>();
    public List<GameObject> snow_prefabs = new List<GameObject>();
    public List<GameObject> Beach_prefabs = new List<GameObject>();

    public List<GameObject> Cars = new List<GameObject>();
    /// <summary>
    /// Lane x positions; traffic cars, the time pickup and the boost pickup each take one at
    /// random.
    /// </summary>
    public List<float> Trafiic_X_Pos = new List<float>();


    private void Awake()
    {       
    }

    /// <summary>
    /// Used only while Start chains traffic cars, where each car is placed relative to the previous
    /// one.
    /// </summary>
    private GameObject PreviousCar;
    private GameObject CurrentCar;
    
   private void Start()
    {      
        // Pausing sets the global AudioListener.volume to 0, so it is restored to full here when
        // the scene starts.
        AudioListener.volume = 1;
        ads_purchaseOrNot = PlayerPrefs.GetInt("Ads",0);
        COntinueAccelration_200_flag = PlayGamesHandler.Instance.COntinueAccelration_200_flag;
        COntinueAccelration_150_flag = PlayGamesHandler.Instance.COntinueAccelration_150_flag;
        COntinueAccelration_100_flag = PlayGamesHandler.Instance.COntinueAccelration_100_flag;
        BackButtonEvent = ClickOnPauseBtn;      
        // Assigned before anything below goes through instance; SetPlayerPrefabs_PausedMode reads
        // all of its totals through it.
        instance = this;

        GameMode = Constant.GameMode;
        #region CarSpawning........    
        //............
        GameObject go = Instantiate(Car[Constant.bikeIndex].gameObject);
        // MoveCar on the spawned player car; most per-frame speed changes go through MC.v.
        MC = go.GetComponent<MoveCar>();


        // The camera found under the spawned car; GameOver checks whether it is enabled to decide
        // whether to hide the car and show broken glass.
        camera2 = go.GetComponentInChildren<Camera>();
        CameraHandler.instance.target = MC.gameObject;
        //................    

        for (int i = 0; i < Cars.Count; i++)
        {
            // Placement example: with the player at z = 0, the first traffic car goes to z = 180,
            // the second to 260 and the third to 340. Each car takes a random lane and keeps its
            // prefab's own height.
            if (i > 0)
            {
                CurrentCar = Instantiate(Cars[i],
                new Vector3(Trafiic_X_Pos[UnityEngine.Random.Range(0, Trafiic_X_Pos.Count)], Cars[i].transform.position.y, PreviousCar.transform.position.z + 80),
                Quaternion.identity);
            }
            else
            {
                CurrentCar = Instantiate(Cars[i],
           new Vector3(Trafiic_X_Pos[UnityEngine.Random.Range(0, Trafiic_X_Pos.Count)], Cars[i].transform.position.y, go.gameObject.transform.position.z + 180),
           Quaternion.identity);
            }
            CurrentCar.GetComponent<TrafficCarHandle>().speed = AllCarSpped[UnityEngine.Random.Range(0, AllCarSpped.Count)];
            AllCarSpped.Remove(CurrentCar.GetComponent<TrafficCarHandle>().speed);
            PreviousCar = CurrentCar;

            //................
            if (i < 3)
            {              
                // Scenery is spawned during the first three traffic iterations only, so fewer than
                // three traffic cars means fewer scenery pieces.
                switch (Constant.CitySelection)
                {
                    case 1:
                        Instantiate(City_prefabs[i]);
                        break;
                    case 2:
                        Instantiate(Beach_prefabs[i]);                      
                        break;
                    case 3:

                        // Only the snow and highway branches change skybox exposure and fog; the
                        // city and beach branches keep whatever RenderSettings already hold.
                        RenderSettings.skybox.SetFloat("_Exposure", 8);
                        RenderSettings.fogMode = FogMode.Exponential;
                        RenderSettings.fogDensity = 0.01f;
                        RenderSettings.fogColor = Color.white;

                        Instantiate(snow_prefabs[i]);
                        break;
                    default:
                        RenderSettings.fogMode = FogMode.ExponentialSquared;
                        RenderSettings.fogDensity = 0.005f;
                        RenderSettings.fogColor = new Color32(72,79,79,255);

                        RenderSettings.skybox.SetFloat("_Exposure",1);
                        Instantiate(Highway_prefabs[i]);
                        break;
                }
            }
            //................
           
        }


        

        // Time-attack (mode 2) places one time pickup 230 to 329 units ahead of the player: 130
        // plus Random.Range(100, 200), whose integer upper bound is exclusive. The field then
        // holds the spawned instance.
        if (Constant.GameMode == 2)
        {
            TimeIncreseObj = Instantiate(TimeIncreseObj,
            new Vector3(Trafiic_X_Pos[UnityEngine.Random.Range(0, Trafiic_X_Pos.Count)], TimeIncreseObj.transform.position.y, MC.transform.position.z + 130 + UnityEngine.Random.Range(100, 200)),
            Quaternion.Euler(-90,-180,0));

            TimeForTimeAttacLable.SetActive(true);
        }
        else
        {
            TimeForTimeAttacLable.SetActive(false);
        }
        // These tag lookups run after all spawning, so the player script receives the scenery and
        // traffic created above.
        MC.City = GameObject.FindGameObjectsWithTag("City");
        MC.TrafficCar = GameObject.FindGameObjectsWithTag("TrafficCar");

        #endregion


      

        SetAllBtnS();

        // A first run is detected by an empty "_FirstTimeStartGme" preference. In that case the
        // game stays paused and the control picker is shown, and ClickOnControll_Button or
        // ClickOnControll_Tilt later starts the countdown. Later runs go straight to the
        // countdown.
        if (PlayerPrefs.GetString("_FirstTimeStartGme") == System.String.Empty)
        {
            presentstate = PlayerStates.pause;
            PlayerPrefs.SetString("_FirstTimeStartGme", "_NotFirstTime");
            ControllSelectionPanel.SetActive(true);
        }
        else
        {
            ControllSelectionPanel.SetActive(false);
            StartCoroutine(WaitForStartGame());
        }

    }

    /// <summary>
    /// Spawns a single boost pickup 15 to 29 seconds after GO (integer Random.Range excludes 30),
    /// 170 to 199 units ahead of the player in a random lane.
    /// </summary>
    IEnumerator GenerateBoost()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(15, 30));
        BoostPrefab = Instantiate(BoostPrefab,
         new Vector3(Trafiic_X_Pos[UnityEngine.Random.Range(0, Trafiic_X_Pos.Count)], BoostPrefab.transform.position.y, MC.gameObject.transform.position.z + UnityEngine.Random.Range(170, 200)),
         BoostPrefab.transform.rotation);
    }

    /// <summary>
    /// Shows three one-second steps and then GO. It then enables the HUD slide-in animators,
    /// switches to move, starts engine and skid audio when Sound is 0, resets lastPosition so
    /// distance counts from here, and starts GenerateBoost outside mode 3.
    /// </summary>
    IEnumerator WaitForStartGame()
    {
        CountDownText.text = "3";
        yield return new WaitForSeconds(1);
        CountDownText.text = "2";
        yield return new WaitForSeconds(1);
        CountDownText.text = "1";
        yield return new WaitForSeconds(1);
        CountDownText.text = "GO";
        CountDownText.GetComponent<Animator>().enabled = true;
        CountDownText.GetComponent<Animator>().Play("CountDownGoAnim", -1, 0);
        RightSideElement.GetComponent<Animator>().enabled = true;
        LeftSideElement.GetComponent<Animator>().enabled = true;
        BottomElement.GetComponent<Animator>().enabled = true;
        BoostPanel.GetComponent<Animator>().enabled = true;
        presentstate = PlayerStates.move;
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundMAnager.instance.EnginSound.Play();
            SoundMAnager.instance.skidSound_Aud.Play();
        }
        lastPosition = MC.gameObject.transform.position;

        if (Constant.GameMode != 3)
        {
            StartCoroutine(GenerateBoost());
        }
        
    }

    /// <summary>
    /// Refreshes the boost meter from the saved "nose" value (5 when unset), plus the control and
    /// audio buttons. The counter shows whole units rounded up and the fill shows the fraction of
    /// the last unit. For example, 2.4 gives fill 0.4 and text 3, 3.0 gives fill 1 and text 3, and
    /// a negative value gives an empty meter and 0.
    /// </summary>
    public void SetAllBtnS()
    {

        totalBoost = PlayerPrefs.GetFloat("nose", 5);

        if (totalBoost >= 0)
        {
            if (Mathf.Repeat(totalBoost, 1) > 0)
            {
                BoostFillImg.fillAmount = Mathf.Repeat(totalBoost, 1);
                totalBoost_text.text = ((int)(totalBoost + 1)).ToString();
            }
            else
            {
                BoostFillImg.fillAmount = 1f;
                totalBoost_text.text = ((int)(totalBoost)).ToString();
            }
        }
        else
        {
            BoostFillImg.fillAmount = 0f;
            totalBoost_text.text = "0";
        }
        SetControllBtn();

        // A stored 0 selects OnOffSprite[0] and a 1 selects OnOffSprite[1]; for Sound, 0 is the
        // state in which engine audio plays.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            MusicOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[0];
            SoundMAnager.instance.ShowRoomBackGround.Stop();
        }
        else
        {
            MusicOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[1];
        }

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[0];
        }
        else
        {
            SoundOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[1];

        }
    }

    /// <summary>
    /// Syncs the control dropdown with Constant.Controle and lays out the brake button. Tilt (0)
    /// hides the left/right panel and anchors the brake bottom-left; button mode shows the panel
    /// and anchors the brake bottom-right.
    /// </summary>
    public void SetControllBtn()
    {

        // Listeners are removed before the value is set, so assigning it cannot trigger
        // DropdownValueChanged, which would play a click and rewrite the preference. The listener
        // is then added back once, so repeated calls do not stack handlers.
        Controle_DropDown.GetComponent<Dropdown>().onValueChanged.RemoveAllListeners();
        Controle_DropDown.GetComponent<Dropdown>().value = Constant.Controle;

        Controle_DropDown.GetComponent<Dropdown>().onValueChanged.AddListener(delegate
        {
            DropdownValueChanged(Controle_DropDown.GetComponent<Dropdown>());
        });

        if (Constant.Controle == 0)
        {
            LeftRightControlPanle.SetActive(false);
            BreakBtn.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
            BreakBtn.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
            BreakBtn.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
            BreakBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(30, 25);
        }
        else
        {
            LeftRightControlPanle.SetActive(true);
            BreakBtn.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0);
            BreakBtn.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0);
            BreakBtn.GetComponent<RectTransform>().pivot = new Vector2(1, 0);
            BreakBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 30);
        }




    }
    /// <summary>
    /// Escape is checked in every state. In move, elapsed time, travelled distance and input
    /// handling advance each frame; in gameOver, speed is held at 0 while camera1 is active; other
    /// states do nothing.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonEvent();
        }
        switch (presentstate)
        {
            case PlayerStates.move:
                //ElapsedTime.......
                ellapsedTime = (int)(Time.time - startTime);

                // Summing per-frame steps measures path length, so lane changes add to the
                // distance as well as forward travel.
                cumulatedDistance += (MC.gameObject.transform.position - lastPosition).magnitude;
                lastPosition = MC.gameObject.transform.position;

                touchScreen();

                break;
            case PlayerStates.gameOver:
                if (camera1.enabled)
                {
                    MC.v = 0;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Per-frame driving logic, called from Update in the move state. Accelerator, idle, brake and
    /// boost are separate if blocks, so more than one can act in the same frame. Score, high-speed
    /// streaks, opposite-side streaks and the HUD texts are updated afterwards.
    /// </summary>
    public void touchScreen()
    {
        if (flag_For_AccelaratorDown == 1 && flag_For_Break == 0)
        {

            // The three achievement thresholds are checked from highest down, and each fires once
            // because its flag then stays set; once the 200 flag is set, the timer stops
            // advancing.
            if(!COntinueAccelration_200_flag)
            {
                ContinueAccelration_time = ContinueAccelration_time+Time.deltaTime;

                if(ContinueAccelration_time>=200)
                {
                    COntinueAccelration_200_flag = true;
                    PlayGamesHandler.Instance.UnlockAchievement("ACHIEVEMENT_SPEED_200_ID");
                }
                else if(ContinueAccelration_time>=150&& COntinueAccelration_150_flag==false)
                {
                    COntinueAccelration_150_flag = true;
                    PlayGamesHandler.Instance.UnlockAchievement("ACHIEVEMENT_SPEED_150_ID");
                }
                else if (ContinueAccelration_time >= 100&& COntinueAccelration_100_flag == false)
                {
                    COntinueAccelration_100_flag = true;
                    PlayGamesHandler.Instance.UnlockAchievement("ACHIEVEMENT_SPEED_100_ID");
                }


            }


            // Above the cap, speed drops 0.5 per frame and is clamped to Constant.maxBikeSpeed
            // instead of undershooting it. Below the cap, speed rises by AccelarationLimit per
            // second.
            if (MC.v > Constant.maxBikeSpeed)
            {
                MC.v -= 0.5f;
                if (MC.v < Constant.maxBikeSpeed)
                {
                    MC.v = Constant.maxBikeSpeed;
                }
            }
            else
            {
                MC.v += Time.deltaTime * Constant.AccelarationLimit;
            }
            BikeSpeedText.text = ((int)MC.v).ToString();
        }
        // With the accelerator released, speed falls 0.5 per frame to a floor of 20, snapping to
        // 20 once it is at or below 21. Meanwhile the idle timer counts toward a direct game over.
        if (flag_For_AccelaratorUp == 1)
        {
            if (MC.v <= 21)
            {
                MC.v = 20;
            }
            else
            {
                MC.v -= 0.5f;
            }
            BikeSpeedText.text = ((int)MC.v).ToString();

            if (Constant.GameMode != 3)
            {
                TimeFor_WithoutUseAcce = TimeFor_WithoutUseAcce - Time.deltaTime;
                if (TimeFor_WithoutUseAcce <= 0)
                {
                    GameOver(0);

                }

            }

        }
        #region Break
        // Braking lowers speed by BreakLimit per second, with the same floor of 20.
        if (flag_For_Break == 1)
        {
            if (MC.v <= 21)
            {
                MC.v = 20;
            }
            else
            {
                MC.v -= Time.deltaTime * Constant.BreakLimit;
            }
            BikeSpeedText.text = ((int)MC.v).ToString();


        }
        #endregion
        #region boost............................

        // Boost adds BoostSpeed per second and drains both the fill and totalBoost at 0.3 per
        // second, so one unit lasts about 3.3 seconds. When the fill reaches 0, it is refilled to
        // 1 while boost remains and the counter text is updated. The drained total is saved only
        // in BoostExit.
        if (flag_For_Boost && flag_For_Break == 0)
        {

            if (totalBoost >= 0)
            {


                MC.v += Time.deltaTime * Constant.BoostSpeed;
                if (BoostFillImg.fillAmount <= 0)
                {
                    if (totalBoost > 0)
                    {
                        BoostFillImg.fillAmount = 1;
                    }
                    totalBoost_text.text = totalBoost.ToString("0");
                }
                else
                {
                    BoostFillImg.fillAmount -= Time.deltaTime * 0.3f;
                    totalBoost -= Time.deltaTime * 0.3f;
                }


            }
            else
            {
                BoostFillImg.fillAmount = 0;
                totalBoost_text.text = totalBoost.ToString("0");
            }



            BikeSpeedText.text = ((int)MC.v).ToString();
        }
        #endregion


        //  Over Speeding condiction.
        if (MC.v >= 50)
        {
            // Score is added per frame, not per second; at MC.v = 100, each frame adds 0.3.
            Score = Score + (float)(MC.v * 0.003);
        }

        // At 100 or more, the high-speed streak timer runs and any combo timer counts down.
        // Dropping below 100 banks the streak into FinalHighSpeed and ends any combo at once.
        if (MC.v >= 100)
        {
            if (!HighSpeedFlag)
            {
                HighSpeedLable.GetComponent<Animator>().enabled = true;
                HighSpeedLable.GetComponent<Animator>().Play("LeftSideElementEnable", -1, 0);
                HighSpeedFlag = true;

            }
            else
            {
                if (Combo_flag)
                {
                    if (ComboTime <= 0)
                    {
                        Combo_flag = false;
                        ComboLabel.GetComponent<Animator>().Play("LeftSideElementDisable", -1, 0);
                        Combo = 0;
                    }
                    else
                    {
                        ComboTime = ComboTime - Time.deltaTime;
                    }

                }
            }
            HighSpeed = HighSpeed + Time.deltaTime;
        }
        else
        {
            if (HighSpeedFlag)
            {
                HighSpeedFlag = false;
                HighSpeedLable.GetComponent<Animator>().enabled = true;
                HighSpeedLable.GetComponent<Animator>().Play("LeftSideElementDisable", -1, 0);
                FinalHighSpeed = FinalHighSpeed + HighSpeed;
                HighSpeed = 0;
            }
            if (Combo_flag)
            {
                Combo_flag = false;
                ComboLabel.GetComponent<Animator>().Play("LeftSideElementDisable", -1, 0);
                Combo = 0;

            }
        }
        // Opposite-side tracking runs only in game mode 1, where x below 0 counts as the opposite
        // side and speed must be at least 100.
        if (GameMode == 1)
        {
            if (MC.gameObject.transform.position.x < 0 && MC.v >= 100)
            {
                if (!OppositeHighSpeedFlag)
                {
                    OppositeHighSpeedLable.GetComponent<Animator>().enabled = true;
                    OppositeHighSpeedLable.GetComponent<Animator>().Play("RightSideElementEnable", -1, 0);
                    OppositeHighSpeedFlag = true;

                }

                OppositeHighSpeed = OppositeHighSpeed + Time.deltaTime;
            }
            else
            {
                if (OppositeHighSpeedFlag)
                {
                    OppositeHighSpeedLable.GetComponent<Animator>().enabled = true;
                    OppositeHighSpeedLable.GetComponent<Animator>().Play("RightSideElementDisable", -1, 0);
                    OppositeFinalHighSpeed = OppositeFinalHighSpeed + OppositeHighSpeed;
                    OppositeHighSpeed = 0;
                    OppositeHighSpeedFlag = false;

                }

            }
        }
        // Distance is shown with two decimals (1.5 km shows as "KM 1.50"), score as a whole
        // number, and streak times with one decimal.
        totalDistance = GetDistanceInKiloMetres();
        DistnceText.text = "KM " + totalDistance.ToString("0.00");
        ScoreText.text = Score.ToString("0");
        HighSpeedText.text = HighSpeed.ToString("0.0");
        OppositeHighSpeedTimeText.text = OppositeHighSpeed.ToString("0.0");

    }

    /// <summary>
    /// Releasing the accelerator zeroes the car input, resets the achievement timer and switches
    /// touchScreen to the idle slowdown.
    /// </summary>
    public void AccelaratorExit()
    {
        MoveCar.instance.Acce_input = 0;
        ContinueAccelration_time = 0;
        flag_For_AccelaratorDown = 0;
        flag_For_AccelaratorUp = 1;
    }
    /// <summary>
    /// Pressing the accelerator also restarts the 60-second idle timer.
    /// </summary>
    public void AccelaratorEnter()
    {

        MoveCar.instance.Acce_input = 1;
        TimeFor_WithoutUseAcce = 60;
        flag_For_AccelaratorDown  = 1;
        flag_For_AccelaratorUp = 0;
    }

    /// <summary>
    /// The brake zeroes the car input and the achievement timer but leaves the accelerator flag as
    /// it is, so BreakExit can restore the earlier input.
    /// </summary>
    public void BreakEnter()
    {
        MoveCar.instance.Acce_input = 0;
        ContinueAccelration_time = 0;
        flag_For_Break = 1;
    }
    /// <summary>
    /// Releasing the brake returns to accelerating if the accelerator is still held, otherwise to
    /// the idle slowdown. If boost is still held with some left, the idle timer is reset and the
    /// idle slowdown cancelled.
    /// </summary>
    public void BreakExit()
    {
        flag_For_Break = 0;

        if (flag_For_AccelaratorDown == 0)
        {
			MoveCar.instance.Acce_input = 0;
            flag_For_AccelaratorUp = 1;
        }
        else
        {								
            MoveCar.instance.Acce_input = 1;									   
        }
        if (flag_For_Boost && totalBoost > 0)
        {
            TimeFor_WithoutUseAcce = 60;
            flag_For_Boost = true;
            flag_For_AccelaratorUp = 0;

        }
    }
    /// <summary>
    /// Boost starts only with some boost left and the brake up; with none left, it only shows an
    /// empty meter. Pressing it while braking with boost left does nothing.
    /// </summary>
    public void BoostEnter()
    {
        if (totalBoost > 0 && flag_For_Break == 0)
        {
            SoundMAnager.instance.BoostLoopSooundPlay();
            MC.playBoostParticleEffect();
            TimeFor_WithoutUseAcce = 60;
            flag_For_Boost = true;
            flag_For_AccelaratorUp = 0;
        }
        else if (totalBoost <= 0)
        {

            BoostFillImg.fillAmount = 0;
            totalBoost_text.text = totalBoost.ToString("0");
        }
    }
    /// <summary>
    /// Saves the remaining boost to "nose" so the next SetAllBtnS shows it, and falls back to the
    /// idle slowdown if the accelerator is not held.
    /// </summary>
    public void BoostExit()
    {
        SoundMAnager.instance.BoostLoopSooundStop();
        PlayerPrefs.SetFloat("nose", totalBoost);
        MC.stopBoostParticleEffect();
        flag_For_Boost = false;

        if (flag_For_AccelaratorDown == 0)
        {
            flag_For_AccelaratorUp = 1;
        }
    }
    /// <summary>
    /// Plays the click sound and loads build index 2 through LoadALevel.
    /// </summary>
    public void GameRestart()
    {
        SoundMAnager.instance.BtnSoundPlay();

        StartCoroutine(LoadALevel(2));
    }



    private float deltaTime;
    int FramesPerSec;
    private string fps;
    private float frequency = 1.0f;
    /// <summary>
    /// After each wait of frequency seconds of scaled time, divides the frames counted by the real
    /// seconds elapsed; 60 frames in 1 second is stored as "FPS: 60". The result is only kept in
    /// fps.
    /// </summary>
    IEnumerator FPS()
    {
        for (; ; )
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            fps = string.Format("FPS: {0}", Mathf.RoundToInt(frameCount / timeSpan));
        }
    }
    //......


    public void GameOver(int obj)//0 for diructly gameover 1 for chexking gameover 2 for free ride mode
    {
        // Arguments 0 (direct) and 1 (may offer a continue) end the run, and 2 is free ride, which
        // only stops for a second and resumes. For 0 and 1, the argument is also the delay in
        // seconds before EnableGameOverPanel shows anything.
        if (obj == 1 ||obj==0)
        {
            SoundMAnager.instance.EngineSoundDisable();
            
            SoundMAnager.instance.skidSound_Aud.volume = 0;
            MC.LeftSkidVol = 0;
            MC.RightSkidVol = 0;
            print("GameOver.................................................................................................................................................................");



            // When the run ends during a pause, the provisional credit from that pause is taken
            // back first, so the SetPlayerPrefabs_PausedMode call below credits coins and level
            // only once.
            if (pause_flag)
            {
                pause_flag = false;
                SetPlayerPrefabs_UnPausedMode();
                PausePanel.GetComponent<Animator>().Play("PopUpDisableAnim", -1, 0);
                ContinuePanleBack.GetComponent<Animator>().Play("BackImageFadeDisable", -1, 0);
            }



            presentstate = PlayerStates.gameOver;
            CameraHandler.instance.cameraMoveForvard = true;

            RightSideElement.GetComponent<Animator>().Play("RightSideElementDisable", -1, 0);
            LeftSideElement.GetComponent<Animator>().Play("LeftSideElementDisable", -1, 0);
            BottomElement.GetComponent<Animator>().Play("PlaySceneBottomPanelDisable", -1, 0);
            BoostPanel.GetComponent<Animator>().Play("RightSideElementDisable", -1, 0);

            ComboLabel.GetComponent<Animator>().StopPlayback();
            // Streaks still running are banked into their final totals, so the game-over screen
            // and the coin payout include them.
            if (HighSpeedFlag)
            {
                FinalHighSpeed = FinalHighSpeed + HighSpeed;
                HighSpeedLable.GetComponent<Animator>().Play("LeftSideElementDisable", -1, 0);
            }
            if (Combo_flag)
            {
                ComboLabel.GetComponent<Animator>().Play("LeftSideElementDisable", -1, 0);
                
            }
            if (OppositeHighSpeedFlag)
            {
                OppositeFinalHighSpeed = OppositeFinalHighSpeed + OppositeHighSpeed;
                OppositeHighSpeedLable.GetComponent<Animator>().Play("RightSideElementDisable", -1, 0);
            }
            // With the in-car camera active, the car body and wheels are hidden and broken glass
            // is shown instead.
            if (camera2.enabled)
            {

                MoveCar.instance.car.SetActive(false);
                MoveCar.instance.wheels.SetActive(false);
                BrokenGlass.SetActive(true);
            }

            // Coins, best score and level are credited here; a rewarded continue later reverses
            // this through SetPlayerPrefabs_UnPausedMode.
            SetPlayerPrefabs_PausedMode();
            StartCoroutine(EnableGameOverPanel(obj));
        }
        else if(obj==2)
        {
            
            presentstate = PlayerStates.gameOver;
            CameraHandler.instance.cameraMoveForvard = true;
            if (camera2.enabled)
            {
                MoveCar.instance.car.SetActive(false);
                MoveCar.instance.wheels.SetActive(false);
            }
            
            StartCoroutine(waitForContinueGameInFreeRide());

        }

    }

    /// <summary>
    /// Free-ride recovery: after one second, the car reappears if it was hidden and speed restarts
    /// at 20. The rigidbody constraints are then reset to lock rotation about X and Z and position
    /// along Z.
    /// </summary>
    IEnumerator waitForContinueGameInFreeRide()
    {
        yield return new WaitForSeconds(1f);
        presentstate = PlayerStates.move;
        if (camera2.enabled)
        {
            MoveCar.instance.car.SetActive(true);
            MoveCar.instance.wheels.SetActive(true);
        }
        MC.v = 20f;

        MoveCar.instance.rb.constraints = RigidbodyConstraints.None;
        MoveCar.instance.rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
    }

    /// <summary>
    /// Resumes a run after a rewarded video. In mode 1, the car is moved to x = 2.33 at least, out
    /// of the opposite side. The game-over credit is reversed, the continue is counted in
    /// "ContinuGame", current streaks reset and speed is set to 20. The state stays pause until
    /// WaitForResumeGame(1) finishes its countdown and replays the HUD animations.
    /// </summary>
    public void ContinueFromRewarded()
    {
        print("ContinueFromRewarded.........................................................................................................>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
        if (Constant.GameMode  == 1)
        {
            if (MoveCar.instance.transform.position.x < 2.33f)
            {
                MoveCar.instance.transform.position = new Vector3(2.33f, MoveCar.instance.transform.position.y, MoveCar.instance.transform.position.z);
            }
        }
        MoveCar.instance.car.SetActive(true);
        MoveCar.instance.wheels.SetActive(true);
        MoveCar.instance.enabled = true;
        ContinuePanleBack.GetComponent<Animator>().Play("BackImageFadeDisable", -1, 0);


        SetPlayerPrefabs_UnPausedMode();

        BackButtonEvent = ClickOnPauseBtn;
        presentstate = PlayerStates.pause;

        // Constraints are cleared and then set to the same mask used in free ride.
        MoveCar.instance.rb.constraints = RigidbodyConstraints.None;
        MoveCar.instance.rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;

        BrokenGlass.SetActive(false);
        FlagForClickNoThanks = true;
        int continueCount = PlayerPrefs.GetInt("ContinuGame", 0);
        continueCount++;
        PlayerPrefs.SetInt("ContinuGame", continueCount);


        OppositeHighSpeed = 0;
        HighSpeed = 0;
        MC.v = 20;

        StartCoroutine(WaitForResumeGame(1));

    }

    /// <summary>
    /// Replays the HUD slide-in animations; called at the end of a continue countdown.
    /// </summary>
    public void ContinueGame()
    {

        RightSideElement.GetComponent<Animator>().Play("RightSideElementEnable", -1, 0);
        LeftSideElement.GetComponent<Animator>().Play("LeftSideElementEnable", -1, 0);
        BottomElement.GetComponent<Animator>().Play("PlaySceneBottomPanelEnable", -1, 0);
        BoostPanel.GetComponent<Animator>().Play("RightSideElementEnable", -1, 0);
    }
    //........Call From game over screen
    public void ClickOnWatchVideo()
    {
        // Closes the continue offer and stops its ticking, then shows the rewarded video after the
        // 0.3 s wait in waitforLoadVideo.
        SoundMAnager.instance.BtnSoundPlay();
        SoundMAnager.instance.ClockTicTacSound_stop();
        ContinueTImeProgress.GetComponent<Animator>().enabled = false;
        ContinuePanle.GetComponent<Animator>().Play("PanelDisableAnim", -1, 0);

        StartCoroutine(waitforLoadVideo());


      
    }
    IEnumerator waitforLoadVideo()
    {
        yield return new WaitForSeconds(.3f);
        GoogleMobileAdsDemoScript.instance.ShowRewardBasedVideo(1);
    }


    /// <summary>
    /// Declining the continue disables Back and goes straight to the score panel; rewards were
    /// already credited in GameOver, so nothing more is saved here.
    /// </summary>
    public void ClickOnNoThanks()
    {
        SoundMAnager.instance.BtnSoundPlay();
        ContinueTImeProgress.GetComponent<Animator>().enabled = false;
        ContinuePanle.GetComponent<Animator>().Play("PanelDisableAnim", -1, 0);
        SoundMAnager.instance.ClockTicTacSound_stop();
        BackButtonEvent = delegate ()
        {

        };
        ClickOnCancle(0);

    }
    public void ClickOnCancle(int obj)
    {
        StartCoroutine(CallFromClickOnCancel());
        
    }

    /// <summary>
    /// After a 0.01 s wait, fills the game-over texts from the banked totals (a Score of 1234.6
    /// shows as 1235) and plays the score panel animation.
    /// </summary>
    public IEnumerator CallFromClickOnCancel()
    {
        print("44444444444444444444444444444444444444444444444444444444444444444444444...................................................................................................");
        
        yield return new WaitForSeconds(0.01f);
        SoundMAnager.instance.ClockTicTacSound_stop();
        FlagForClickNoThanks = false;
        HighSpeedTextOnGameOver.text = string.Empty + FinalHighSpeed.ToString("0.0");
        ScoreTextOnGameover.text = string.Empty + Mathf.Round(Score);
        TotalDistanceText.text = string.Empty + totalDistance.ToString("0.00");
        CloseOvertakeText.text = string.Empty + totalCombo.ToString();
        OppositeText.text = string.Empty + OppositeFinalHighSpeed.ToString("0.0");

        GameOverPanel.GetComponent<Animator>().enabled = true;
        GameOverPanel.GetComponent<Animator>().Play("ScorePanelEnableAnim", -1, 0);
    }

    /// <summary>
    /// Waits obj seconds (0 for a direct game over, 1 for a checked one), then stops the car and
    /// camera and disables Back. Only a checked game over with a loaded rewarded video shows the
    /// continue offer and its countdown bar. Every other case requests a video if none is loaded or
    /// pending, then shows the score panel directly.
    /// </summary>
    private IEnumerator EnableGameOverPanel(int obj)
    {
        yield return new WaitForSeconds(obj);

        MoveCar.instance.enabled = false;
        CameraHandler.instance.cameraMoveForvard = false;
        
        MoveCar.instance.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        BackButtonEvent = delegate ()
        {

        };
        if (GoogleMobileAdsDemoScript.instance.rewardBasedVideo.IsLoaded() && obj == 1)
        {
            ContinuePanleBack.GetComponent<Animator>().enabled = true;
            ContinuePanleBack.GetComponent<Animator>().Play("BackImageFadeEnable", -1, 0);



            ContinuePanle.GetComponent<Animator>().enabled = true;
            ContinuePanle.GetComponent<Animator>().Play("PanelEnableAnim", -1, 0);

            ContinueTImeProgress.GetComponent<Animator>().enabled = true;
            ContinueTImeProgress.GetComponent<Animator>().Play("ContinueProgress", -1, 0);

        }
        else
        {
            if (!GoogleMobileAdsDemoScript.instance.rewardBasedVideo.IsLoaded() && GoogleMobileAdsDemoScript.instance.RequestRewardedFlag==false)
            {
                GoogleMobileAdsDemoScript.instance.RequestRewardBasedVideo();
            }

            HighSpeedTextOnGameOver.text = string.Empty + FinalHighSpeed.ToString("0.0");
            ScoreTextOnGameover.text = string.Empty + Mathf.Round(Score);
            TotalDistanceText.text = string.Empty + totalDistance.ToString("0.00");
            CloseOvertakeText.text = string.Empty + totalCombo.ToString();
            OppositeText.text = string.Empty + OppositeFinalHighSpeed.ToString("0.0");
            ContinuePanleBack.GetComponent<Animator>().enabled = true;
            ContinuePanleBack.GetComponent<Animator>().Play("BackImageFadeEnable", -1, 0);
            GameOverPanel.GetComponent<Animator>().enabled = true;
            GameOverPanel.GetComponent<Animator>().Play("ScorePanelEnableAnim", -1, 0);
        }
        
    }
    /// <summary>
    /// Metres are world units divided by unitConversion; the kilometre and cost methods below build
    /// on this value.
    /// </summary>
    public float GetDistanceInMetres()
    {
        return cumulatedDistance / unitConversion;
    }

    public float GetDistanceInKiloMetres()
    {
        return GetDistanceInMetres() / 1000f;
    }

    public float GetTotalCost()
    {
        return kiloMetreCost * GetDistanceInKiloMetres();
    }
    public void MoveLeft()
    {
        moveLeft = true;
        moveRight = false;

    }
    public void MoveRight()
    {
        moveRight = true;
        moveLeft = false;
    }
    public void ExitLeftRight()
    {
        moveRight = false;
        moveLeft = false;

    }
    /// <summary>
    /// Set only when ClickOnPauseBtn opens the pause panel; GameOver reads it to close that panel
    /// and undo the pause credit.
    /// </summary>
    bool pause_flag;
    /// <summary>
    /// Pausing is allowed only while moving.
    /// </summary>
    public void ClickOnPauseBtn()
    {
        if (presentstate == PlayerStates.move)
        {           
            SoundMAnager.instance.BtnSoundPlay();
            PausePanelEnable();
            pause_flag = true;
        }
    }

    /// <summary>
    /// Opening the pause panel credits rewards provisionally, mutes all audio globally, freezes the
    /// combo bar animation and rebinds Back to resume. OnApplicationPause also calls it when the
    /// app returns while moving.
    /// </summary>
    public void PausePanelEnable()
    {
       
        SetPlayerPrefabs_PausedMode();

        AudioListener.volume = 0f;

        if (Combo_flag)
        {
            ComboGreenLine.GetComponent<Animator>().enabled = false;
        }
        BackButtonEvent = ClickOnResumeBtn;
        presentstate = PlayerStates.pause;
        ContinuePanleBack.GetComponent<Animator>().enabled = true;
        ContinuePanleBack.GetComponent<Animator>().Play("BackImageFadeEnable", -1, 0);

        PausePanel.GetComponent<Animator>().enabled = true;
        PausePanel.GetComponent<Animator>().Play("PopUpEnableAnim", -1, 0);

    }
    /// <summary>
    /// Unless ads were bought, a home press with argument 0 shows an interstitial if one is ready.
    /// The loading screen then appears and build index 1 loads.
    /// </summary>
    public void ClickOnHomeBtn(int obj)
    {
        SoundMAnager.instance.BtnSoundPlay();
        SoundMAnager.instance.Score_Calculation_sound_stop();
        if (ads_purchaseOrNot == 0)
        {
            if (obj == 0)
            {
                if (GoogleMobileAdsDemoScript.instance.interstitial.IsLoaded())
                {
                    GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                }
            }
        }
        

        LoadingScreen.SetActive(true);
        StartCoroutine(LoadALevel(1));


    }

    /// <summary>
    /// Resuming reverses the pause credit and counts down three seconds through
    /// WaitForResumeGame(0) before movement continues.
    /// </summary>
    public void ClickOnResumeBtn()
    {
        pause_flag = false;
        SetPlayerPrefabs_UnPausedMode();

        BackButtonEvent = ClickOnPauseBtn;
        SoundMAnager.instance.BtnSoundPlay();
        PausePanel.GetComponent<Animator>().Play("PopUpDisableAnim", -1, 0);
        ContinuePanleBack.GetComponent<Animator>().Play("BackImageFadeDisable", -1, 0);

        StartCoroutine(WaitForResumeGame(0));
    }

    /// <summary>
    /// Resets the countdown text's scale and sets it to green with its animator off before
    /// counting. After GO it re-enables engine audio and global volume, resumes the combo bar, sets
    /// move, and for obj 1 replays the HUD animations.
    /// </summary>
    IEnumerator WaitForResumeGame(int obj)
    {
        CountDownText.gameObject.SetActive(true);
        CountDownText.GetComponent<Animator>().enabled = false;
        CountDownText.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        CountDownText.GetComponent<Text>().color = new Color32(0, 255, 76, 255);
        CountDownText.text = "3";
        yield return new WaitForSeconds(1);
        CountDownText.text = "2";
        yield return new WaitForSeconds(1);
        CountDownText.text = "1";
        yield return new WaitForSeconds(1);
        CountDownText.text = "GO";
        CountDownText.GetComponent<Animator>().enabled = true;
        CountDownText.GetComponent<Animator>().Play("CountDownGoAnim", -1, 0);

        SoundMAnager.instance.EngineSoundEnable();
        MoveCar.instance.EnginSound();
        AudioListener.volume = 1;
        if (Combo_flag)
        {
            ComboGreenLine.GetComponent<Animator>().enabled = true;
        }
        presentstate = PlayerStates.move;
        if (obj == 1)
        {
            ContinueGame();
        }
    }

    /// <summary>
    /// Same ad rule as ClickOnHomeBtn, then reloads the current scene.
    /// </summary>
    public void ClickOnRetryBtn(int obj)
    {
        
        SoundMAnager.instance.Score_Calculation_sound_stop();
        if (ads_purchaseOrNot == 0)
        {
            if (obj == 0)
            {
                if (GoogleMobileAdsDemoScript.instance.interstitial.IsLoaded())
                {
                    GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                }
            }
        }
        
        LoadingScreen.SetActive(true);
        StartCoroutine(LoadALevel(SceneManager.GetActiveScene().buildIndex));
    }

    /// <summary>
    /// Opens settings and binds Back to DisableSettingPanel, which binds Back to ClickOnResumeBtn
    /// when settings close.
    /// </summary>
    public void ClickOnSettingsBtn()
    {
        SoundMAnager.instance.BtnSoundPlay();
        BackButtonEvent = DisableSettingPanel;

        settingPanelBack.GetComponent<Animator>().enabled = true;
        settingPanelBack.GetComponent<Animator>().Play("BackImageFadeEnable", -1, 0);

        SettingPanel.GetComponent<Animator>().enabled = true;
        SettingPanel.GetComponent<Animator>().Play("PopUpEnableAnim", -1, 0);
    }

    /// <summary>
    /// Toggles Sound between 0 (engine audio enabled) and 1 (engine audio disabled); the click
    /// sound plays only when switching to 0.
    /// </summary>
    public void ClickOnSoundBtn()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundMAnager.instance.EngineSoundDisable();
            PlayerPrefs.SetInt("Sound", 1);
            SoundOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[1];
        }
        else
        {
            SoundMAnager.instance.BtnSoundPlay();
            PlayerPrefs.SetInt("Sound", 0);            
            SoundMAnager.instance.EngineSoundEnable();
            SoundOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[0];
        }



    }

    /// <summary>
    /// Toggles Music between 0 and 1, stopping ShowRoomBackGround when switching away from 0.
    /// </summary>
    public void ClickOnMusicBtn()
    {
        SoundMAnager.instance.BtnSoundPlay();

        if (PlayerPrefs.GetInt("Music") == 0)
        {
            SoundMAnager.instance.ShowRoomBackGround.Stop();
            PlayerPrefs.SetInt("Music", 1);
            MusicOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[1];
        }
        else
        {
            PlayerPrefs.SetInt("Music", 0);
            MusicOnOff_btn.GetComponent<Image>().sprite = OnOffSprite[0];
        }



    }
    /// <summary>
    /// Dropdown handler: value 0 selects tilt and any other value selects button control. It stores
    /// the choice in "Controle", relabels ControlBtn and moves the brake button to the matching
    /// corner.
    /// </summary>
    void DropdownValueChanged(Dropdown change)
    {
        SoundMAnager.instance.BtnSoundPlay();
        if (change.value == 0)
        {
            Constant.Controle = 0;
            PlayerPrefs.SetInt("Controle", Constant.Controle);
            ControlBtn.transform.GetChild(0).GetComponent<Text>().text = "TILT";
            LeftRightControlPanle.SetActive(false);
            BreakBtn.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
            BreakBtn.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
            BreakBtn.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
            BreakBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(25, 25);

        }
        else
        {
            Constant.Controle = 1;
            PlayerPrefs.SetInt("Controle", Constant.Controle);
            ControlBtn.transform.GetChild(0).GetComponent<Text>().text = "BUTTON";
            LeftRightControlPanle.SetActive(true);
            BreakBtn.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0);
            BreakBtn.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0);
            BreakBtn.GetComponent<RectTransform>().pivot = new Vector2(1, 0);
            BreakBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-170, 25);
        }
    }
    public void DisableSettingPanel()
    {
        BackButtonEvent = ClickOnResumeBtn;

        settingPanelBack.GetComponent<Animator>().Play("BackImageFadeDisable", -1, 0);

        SettingPanel.GetComponent<Animator>().Play("PopUpDisableAnim", -1, 0);


    }




    /// <summary>
    /// Disables Back, silences sounds, loads the scene asynchronously and writes progress as a
    /// percentage each frame; a progress of 0.45 shows as "45%". Yielding the bool only waits one
    /// frame.
    /// </summary>
    IEnumerator LoadALevel(int buildIndex)
    {
        BackButtonEvent = delegate ()
        {

        };
        SoundMAnager.instance.Score_Calculation_sound_stop();
        SoundMAnager.instance.EngineSoundDisable();
        SoundMAnager.instance.skidSound_Aud.volume = 0;
        SoundMAnager.instance.BoostLoopSooundStop();
        AsyncOperation async = Application.LoadLevelAsync(buildIndex);
        while (!async.isDone)
        {
            LoadingText.text = (async.progress * 100).ToString("0") + "%";
            yield return async.isDone;
        }
    }

    /// <summary>
    /// When the app returns from the background, ad loading is retried and a moving run is paused.
    /// </summary>
    void OnApplicationPause(bool paused)
    {

        if (!paused)
        {
            StartCoroutine(checkInternetConnection_For_Ads());
            switch (presentstate)
            {
                case PlayerStates.move:
                    PausePanelEnable();
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// A single web request checks connectivity. If it succeeds, a rewarded video is requested when
    /// none is loaded, and an interstitial is requested when none is loaded, interstitial_flag is
    /// set and ads were not bought.
    /// </summary>
    IEnumerator checkInternetConnection_For_Ads()
    {
        WWW www = new WWW("http://www.google.com");
        yield return www;
        if (www.error == null)
        {
            if (!GoogleMobileAdsDemoScript.instance.rewardBasedVideo.IsLoaded())
            {
                GoogleMobileAdsDemoScript.instance.RequestRewardBasedVideo();
            }

            if (!GoogleMobileAdsDemoScript.instance.interstitial.IsLoaded() && GoogleMobileAdsDemoScript.instance.interstitial_flag && ads_purchaseOrNot == 0)
            {
                GoogleMobileAdsDemoScript.instance.RequestInterstitial();
            }
        }
    }




    ////score Calculation part..........

    public float totalDistance_int;
    /// <summary>
    /// Coin parts from the last credit; total_sum and l are what SetPlayerPrefabs_UnPausedMode
    /// subtracts again.
    /// </summary>
    public int totalCombo_int;
    public float FinalHighSpeed_int;
    public float oppo_coinn;
    public int total_sum;
    public int _15_perPlusCoin;
    
    public float previous_score;

    /// <summary>
    /// Credits the run, except in game mode 3. Coins are 100 per km, 10 per combo, 5 per high-speed
    /// second and 12 per opposite-side second, plus 15% on the snow theme. Example: 2.5 km, 3
    /// combos, 12.3 s and 2.0 s give 250 + 30 + 62 + 24 = 316; snow adds 316 × 15 / 100 = 47 by
    /// integer division, for 363. Each call adds again, so SetPlayerPrefabs_UnPausedMode must match
    /// it whenever play resumes.
    /// </summary>
    public void SetPlayerPrefabs_PausedMode()
    {
        if (Constant.GameMode != 3)
        {
            instance.totalDistance = (float)System.Math.Round(instance.totalDistance, 2);
            instance.FinalHighSpeed = (float)System.Math.Round(instance.FinalHighSpeed, 1);
            instance.OppositeFinalHighSpeed = (float)System.Math.Round(instance.OppositeFinalHighSpeed, 1);

            totalDistance_int = instance.totalDistance * 100;
            totalCombo_int = instance.totalCombo * 10;
            FinalHighSpeed_int = instance.FinalHighSpeed * 5f;
            oppo_coinn = instance.OppositeFinalHighSpeed * 12f;

            total_sum = (int)totalDistance_int + Mathf.RoundToInt(totalCombo_int) + Mathf.RoundToInt(FinalHighSpeed_int) + Mathf.RoundToInt(oppo_coinn);


            int cur_coin = PlayerPrefs.GetInt("Coin_", 0);

            if (Constant.CitySelection == 3)
            {
                _15_perPlusCoin = (total_sum * 15) / 100;

                cur_coin += total_sum + _15_perPlusCoin;

                total_sum = total_sum + _15_perPlusCoin;
            }
            else
            {
                cur_coin += total_sum;
            }

           

            PlayerPrefs.SetInt("Coin_", cur_coin);

            // The rounded score replaces the best for modes 0, 1 and 2, each under its own key,
            // only when it beats the stored value.
            switch (Constant.GameMode)
            {
                case 0:
                    previous_score = PlayerPrefs.GetFloat("Score_One_Way", 0);
                    instance.Score = Mathf.Round(instance.Score);
                    if (instance.Score > previous_score)
                    {
                        PlayerPrefs.SetFloat("Score_One_Way", instance.Score);
                    }
                    break;
                case 1:

                    previous_score = PlayerPrefs.GetFloat("Score_Two_Way", 0);
                    instance.Score = Mathf.Round(instance.Score);
                    if (instance.Score > previous_score)
                    {
                        PlayerPrefs.SetFloat("Score_Two_Way", instance.Score);
                    }
                    break;
                case 2:

                    previous_score = PlayerPrefs.GetFloat("Score_TimeAttack", 0);
                    instance.Score = Mathf.Round(instance.Score);
                    if (instance.Score > previous_score)
                    {
                        PlayerPrefs.SetFloat("Score_TimeAttack", instance.Score);
                    }
                    break;
                default:
                    break;
            }
            // Level progress added is Score / divisor / 100, and the divisor grows with the
            // current level: 100 below level 2, then 300, 600, 1000, 1500 below 10, 2000 below 15,
            // 3000 below 20 and 4000 beyond. For example, level 1.5 with score 5000 adds 0.5 to
            // reach 2.0, and at level 2 a score of 6000 adds 0.2. The whole part is the level
            // shown, and the fraction fills LevelFillImage.
            level = PlayerPrefs.GetFloat("level", 1);
            F_level = level;


            if (level >= 1 && level < 2)
            {
                l = instance.Score / 100 / 100;
            }
            else if (level >= 2 && level < 3)
            {
                l = instance.Score / 300 / 100;
            }
            else if (level >= 3 && level < 4)
            {
                l = instance.Score / 600 / 100;
            }
            else if (level >= 4 && level < 5)
            {
                l = instance.Score / 1000 / 100;
            }
            else if (level >= 5 && level < 10)
            {
                l = instance.Score / 1500 / 100;
            }
            else if (level >= 10 && level < 15)
            {
                l = instance.Score / 2000 / 100;
            }
            else if (level >= 15 && level < 20)
            {
                l = instance.Score / 3000 / 100;
            }
            else
            {
                l = instance.Score / 4000 / 100;
            }


            l = (float)System.Math.Round(l, 2);
            level = (float)System.Math.Round(level + l, 2);
            PlayerPrefs.SetFloat("level", level);

            TotalDistanceCoinText.text = ((int)totalDistance_int).ToString();
            CloseOvertakeCoinText.text = totalCombo_int.ToString();
            HighSpeedCoinText.text = Mathf.RoundToInt(FinalHighSpeed_int).ToString();
            OppositeCoinText.text = Mathf.RoundToInt(oppo_coinn).ToString();
            TotalCoinText.text = total_sum.ToString();
            LevelTextOnGameover.text = ((int)level).ToString();
            LevelFillImage.fillAmount = Mathf.Repeat(level, 1);

        }



    }
    public float level, F_level, l;

    /// <summary>
    /// Reverses the last credit by subtracting total_sum coins and l levels, rounding to two
    /// decimals; a best score already stored stays.
    /// </summary>
    public void SetPlayerPrefabs_UnPausedMode()
    {
        if (Constant.GameMode != 3)
        {
            int cur_coin = PlayerPrefs.GetInt("Coin_", 0);

            cur_coin = cur_coin - total_sum;

            PlayerPrefs.SetInt("Coin_", cur_coin);
            float cur_level = PlayerPrefs.GetFloat("level", 1);
            cur_level = (float)System.Math.Round(cur_level - l, 2);
            PlayerPrefs.SetFloat("level", cur_level);

        }

        ////.........END Score Calculation part..............................

    }
    /// <summary>
    /// First-run choice of button control: saves it, lays out the UI and starts the countdown.
    /// StartCoroutine runs to its first wait before the state is set to none, so the state stays
    /// none for three seconds until the coroutine sets move.
    /// </summary>
    public void ClickOnControll_Button(GameObject ControllPanel)
    {
        ControllPanel.SetActive(false);
        Constant.Controle = 1;
        PlayerPrefs.SetInt("Controle", Constant.Controle);
        SetControllBtn();

        ControlBtn.transform.GetChild(0).GetComponent<Text>().text = "BUTTON";
        LeftRightControlPanle.SetActive(true);
        BreakBtn.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0);
        BreakBtn.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0);
        BreakBtn.GetComponent<RectTransform>().pivot = new Vector2(1, 0);
        BreakBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(-170, 25);



        StartCoroutine(WaitForStartGame());
        presentstate = PlayerStates.none;

    }
    /// <summary>
    /// First-run choice of tilt control, with the same countdown and state order as the button
    /// choice.
    /// </summary>
    public void ClickOnControll_Tilt(GameObject ControllPanel)
    {
        ControllPanel.SetActive(false);
        Constant.Controle = 0;
        PlayerPrefs.SetInt("Controle", Constant.Controle);
        SetControllBtn();

        ControlBtn.transform.GetChild(0).GetComponent<Text>().text = "TILT";
        LeftRightControlPanle.SetActive(false);
        BreakBtn.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        BreakBtn.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
        BreakBtn.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
        BreakBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(25, 25);


        StartCoroutine(WaitForStartGame());
        presentstate = PlayerStates.none;
    }


    ////car selection

    public void ClickOnChangeCamera()
    {
        // Exactly one of the two cameras is enabled after each toggle.
        if (CameraIndex == 0)
        {
            CameraIndex = 1;
            camera1.enabled = false;
            camera2.enabled = true;

        }
        else
        {
            CameraIndex = 0;
            camera1.enabled = true;
            camera2.enabled = false;

        }
    }

    /// <summary>
    /// Spawns car prefab i, hides the picker and points camera1's RVP.CameraControl at the new car.
    /// For every index except 2 and 4, camera2 is looked up by the "SecondCamera" tag.
    /// </summary>
    public void CarSelection(int i)
    {
        GameObject g = Instantiate(Car[i]);
        carSelectionPanel.SetActive(false);
        if(i!=2 && i != 4)
        {
            camera2 = GameObject.FindWithTag("SecondCamera").GetComponent<Camera>();
        }
        camera1.GetComponent<RVP.CameraControl>().target = g.transform;
        camera1.GetComponent<RVP.CameraControl>().Initialize();
    }


    /// <summary>
    /// Update acts only on move and gameOver; in pause and none, the car logic stays idle.
    /// </summary>
    public enum PlayerStates
    {
        move,
        dead,
        pause,
        gameOver,
        none,
    }
}
