/*
 * Runs the showroom and menu screen of a bike game: Start loads each bike's stats, step counts,
 * lock state and body colour, plus the gloves and city choices, from PlayerPrefs, and each coin
 * purchase or upgrade made here is saved at once and taken from the shared "Coin_" balance. Escape
 * in Update fires the BackButtonEvent delegate, which each panel opener swaps for that panel's
 * closer. The BackBtnEvent string and the flag_ booleans record which screen layer and tab are
 * open. backBtn_flag, cleared for 0.2 s by CliconBack, gates most taps. ClickOnPlay copies the
 * chosen bike into Constant, then loads build index 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShowCaseHandler : MonoBehaviour
{

    /// <summary>
    /// One bike's inspector data plus its saved progress. Each of the four stats has a default, a
    /// running upgraded value, a bought-step count and a maximum step count. The current step count
    /// indexes the parallel price, gain and required-level arrays, so each of those arrays needs at
    /// least max-count entries or the display and buy code reads past its end.
    /// </summary>
    [Serializable]
    public struct BikeDetails
    {

        public GameObject BikeObj;

        /// <summary>
        /// 0 means locked, and the showroom then shows the price panel and binds the buy handler;
        /// any other value counts as owned. SetAllBike overwrites it from "Bike_Lock_" plus the
        /// array index.
        /// </summary>
        public int Lock;
        public int Require_Level;
        public int Require_Coin;

        /// <summary>
        /// Part of the PlayerPrefs keys for stats, step counts and colour. Lock state is keyed by
        /// array position instead, so reordering AllBike moves lock states between bikes but keeps
        /// each bike's stats.
        /// </summary>
        public int Bike_id;

        /// <summary>
        /// Default is the base value drawn as the lower bar; Upgraded is the running total after
        /// bought steps. Upgraded is stored with an int cast, so a fractional total such as 152.5
        /// comes back as 152 on the next load.
        /// </summary>
        public float Bike_MaxSpeed_Default;
        public float Bike_MaxSpeed_Upgraded;
        public int Bike_MaxSpeed_upgrade_Max_count;
        /// <summary>
        /// Steps bought so far, and also the index of the next step in the price, gain and level
        /// arrays; equal to the max count means the stat shows DONE.
        /// </summary>
        public int Bike_MaxSpeed_upgrade_count;

        public float Bike_Accelaration_Default;
        public float Bike_Accelaration_Upgraded;
        public int Bike_Accelaration_upgrade_Max_count;
        public int Bike_Accelaration_upgrade_count;

        public float Bike_Handling_Default;
        public float Bike_Handling_Upgraded;
        public int Bike_Handling_upgrade_Max_count;
        public int Bike_Handling_upgrade_count;

        public float Bike_Braking_Default;
        public float Bike_Braking_Upgraded;
        public int Bike_Braking_upgrade_Max_count;
        public int Bike_Braking_upgrade_count;

        /// <summary>
        /// Objects sent "OnSetColor" through SendMessage with DontRequireReceiver, so a part
        /// without a receiver is skipped silently. The first part's material colour is read back
        /// when a colour is bought.
        /// </summary>
        public GameObject[] BodyParts;
        /// <summary>
        /// Holds the saved colour, not the inspector one, once SetAllBike has run: it is replaced
        /// by the stored "r g b a" string when one exists, and a colour purchase overwrites it.
        /// </summary>
        public Color Default_BodyColor;
        public Color Upgraded_BodyColor;

        /// <summary>
        /// Gain added per step; for example entries [10, 15, 20] add 10 on the first upgrade, 15 on
        /// the second and 20 on the third.
        /// </summary>
        public int[] MaxSpeed_UpgradeValue;
        public int[] Accelaration_UpgradeValue;
        public int[] Handling_UpgradeValue;
        public int[] Braking_UpgradeValue;

        public int[] MaxSpeed_UpgradeValue_Coin;
        public int[] Accelaration_UpgradeValue_Coin;
        public int[] Handling_UpgradeValue_Coin;
        public int[] Braking_UpgradeValue_Coin;

        public int[] MaxSpeed_Require_Level;
        public int[] Accelaration_Require_Level;
        public int[] Handling_Require_Level;
        public int[] Braking_Require_Level;


        /// <summary>
        /// Copied unchanged into Constant by ClickOnPlay; nothing in this class reads them
        /// otherwise.
        /// </summary>
        public float Camera_Height;
        public Vector3 Camera_Offset;
        public float Camera_Distance;
        public float Camera_x_angle;
        /// <summary>
        /// ClickOnPlay derives Constant.MaxComboVal as 450 + 150 × this value, so 0 gives 450 and 2
        /// gives 750.
        /// </summary>
        public int ComboMultiplier;
    }

    /// <summary>
    /// One glove choice and its shop row. Index 0 is never read from PlayerPrefs by SetGloves, so
    /// its lock state and texts stay as the scene sets them.
    /// </summary>
    [Serializable]
    public struct Gloves
    {
        public GameObject Lock;
        /// <summary>
        /// 1 once bought. GlovesSelection treats 0 as a preview that shows the buy button, and any
        /// other value as owned and selectable.
        /// </summary>
        public int LockOrUnLock;
        public Texture gloves;
        public int RequireCoin;
        public GameObject OutLine;
        public GameObject BuyBtn;
        /// <summary>
        /// True while this row's buy button is animated in; GlovesSelection, ClickOnGloves and the
        /// purchase reset it when the button is animated out.
        /// </summary>
        public bool buyFlag;
        public Text CoinText;
        public Text BuyText;
    }

    /// <summary>
    /// One city choice with its outline, lock icon and level label.
    /// </summary>
    [Serializable]
    public struct CitSelectionDetails
    {

        public GameObject OutLine;
        public GameObject LockObj;
        public GameObject RequireLevelObj;
        /// <summary>
        /// 1 once bought and loaded from "City_" plus the index; CitySlection binds Play to buying
        /// while it is 0.
        /// </summary>
        public int Lock;
        public int RequireCoin;
        public int RequireLevel;
    }

    /// <summary>
    /// Start-screen bike model that pairs with AllBike at the same index. SetAllBike loops over
    /// AllBike's part count but writes these parts, so each entry needs at least as many BodyParts
    /// as its AllBike twin.
    /// </summary>
    [Serializable]
    public struct StartBikeDetails
    {

        public GameObject Bike;        
        public GameObject[] BodyParts;

    }

    /// <summary>
    /// Outline for one game-mode button; the chosen index becomes Constant.GameMode.
    /// </summary>
    [Serializable]
    public struct WaySelectionDetails
    {

        public GameObject OutLine;
       
    }

    public GameObject Gift_Icon;
    /// <summary>
    /// Sprites for the rate-us highlight, indexed by the integer parsed from the tapped emoji
    /// object's name.
    /// </summary>
    public Sprite[] OriginalEmoji;
    public Image SelectedEmoji;
    /// <summary>
    /// Labels under each emoji, with the same indexing as OriginalEmoji. The chosen label sits at y
    /// 3 in white; the others sit at y 10 in grey.
    /// </summary>
    public GameObject[] EmojiText;
    /// <summary>
    /// True until the first emoji is picked after the exit panel opens. The first pick places the
    /// highlight directly, and later picks slide it. ExitScreenEnable sets it back to true.
    /// </summary>
    public bool SelectEmoji_flag = true;
    public int SelectedEmoji_index;
    public GameObject ThanksForReviewPanel;
    public GameObject RateUSPopUp;
    public GameObject IconAdsPanel;
    public GameObject IconAdsPrefab;
    public GameObject IConad_1;
    public GameObject IConad_2;
    public Text LoadingText;
    public Text OneWay_highScoreText;
    public Text TwoWay_highScoreText;
    public Text TimeAttack_highScoreText;
    /// <summary>
    /// Scene-load operation that LoadALevel polls to update the percent label.
    /// </summary>
    private AsyncOperation async;
    public delegate void BackButtonDelegate();
    /// <summary>
    /// What Escape runs. Every screen change in this class assigns a method or lambda here, and
    /// ClickOnPlay assigns an empty lambda so Escape does nothing while loading.
    /// </summary>
    public BackButtonDelegate BackButtonEvent;
    public GameObject ExitPanel;
    public GameObject ExitPanelBack;

    public GameObject HUD_panel;
    public GameObject RewardedVideoAdsPanel;
    public Text RewardeVideoAvailableText;
    /// <summary>
    /// Set by CloseHudPanel when the connectivity overlay is dismissed. A pending mode-0 check then
    /// skips opening the free-coin panel once and clears the flag.
    /// </summary>
    public bool rewardedPanel_Flag;
    public GameObject BackRewardedVideoAdsPAnel;
    public Button WatchRewardedAdsBtn;
    public Text RewardedVideoAdsPanel_TOP_text;

    public GameObject PurchaseColor_Panel;
    public GameObject PurchaseColor_Panel_Back;
    public GameObject Store_Panel;
    public GameObject Store_Panel_Back;
    public Button SoundOnOff_btn;
    public Button MusicOnOff_btn;
    public GameObject Controle_DropDown;
    public GameObject settingPanelBack;
    public GameObject SettingPanel;
    public GameObject PlayGames_Panel;
    public Text playGames_Sign_inOut_BTntext;

    public Button PurchaseColor_btn;

    public Text NotEnoughCoinPanel_Text;
    /// <summary>
    /// One shared popup serves both coin and level shortfalls; the two Open methods move and show
    /// these buttons differently.
    /// </summary>
    public Button NotEnoughCoinPAnel_No_Btn, NotEnoughCoinPAnel_Yes_Btn;
    public GameObject NotEnoughCoinPanel;
    public GameObject PopUpBackImage;


    /// <summary>
    /// Shown for an owned bike. RequireCoinPanel_ShowRoom, with the level and coin texts below, is
    /// shown for a locked one.
    /// </summary>
    public GameObject BtnPanel_ShowRoom;
    public GameObject RequireCoinPanel_ShowRoom;
    public Button NextBtnOn_ShowRoom;
    public Text Bike_require_Level_text, Bike_require_Coin_text;
    /// <summary>
    /// Tab highlights for upgrade (0), body colour (1) and gloves (2). Alpha 1 marks the open tab
    /// and alpha 0 hides the highlight.
    /// </summary>
    public Image[] SelectedBtnImg;


    public GameObject GlovesPanel;
    public int SelectedGlovesIndex;

    public Image LevelFillImage;
    public Text LevelText;
    public Text CoinText;

    public Button PlayBtnOnCitySelection;
    /// <summary>
    /// Index 1 is shown when the action is buying, and 0 and 2 when the city or bike is owned.
    /// Indexes 3 and 4 are used on the popup's No button for the coin and level variants. Index 5
    /// marks a sound or music setting stored as 0, and 6 one stored as 1.
    /// </summary>
    public Sprite[] BtnSprite;
    public int WaySlectionIndex;
    /// <summary>
    /// Starts at 0, so before any tap CitySlection hides city 0's outline as the previous choice.
    /// </summary>
    public int CitySlectionIndex;

    public GameObject SelectionBG;

    /// <summary>
    /// True while the showroom view is active, and false on the start screen and during way or city
    /// selection entered from it.
    /// </summary>
    public bool ShowRoomCamera_flag;
    
    public GameObject ShowRoomCamera;
    public GameObject StartBike;
    /// <summary>
    /// Turned off while the showroom is open and back on when CliconBack returns to the start
    /// screen.
    /// </summary>
    public GameObject SecondCamera;
    public GameObject BottomPanel_ShowRoom;
    public GameObject BottomPanel_StartScreen;
    public GameObject NextPreviousBtnPanel;
    public GameObject Bike_NextBtn;
    public GameObject Bike_PreviousBtn;
    /// <summary>
    /// Assigned in Start, so other scripts can reach this handler only after Start has run.
    /// </summary>
    public static ShowCaseHandler instance;
    public CUIColorPicker ColorPickeForBody;
    /// <summary>
    /// Scale for the max-speed bars: a bike at this speed fills the bar completely. For example,
    /// 150 with this set to 300 fills half.
    /// </summary>
    public float LastBikeMaxSpeed;


    public GameObject BikeDetailsPanel;
    public GameObject BikeUpgradedPanel;

    public StartBikeDetails[] startBike;
    public Gloves[] AllGloves;
    public WaySelectionDetails[] AllWay;
    public CitSelectionDetails[] AllCity;
    public BikeDetails[] AllBike;


    public Text Maxspeed_Require_text;
    public Text Accelaration_Require_text;
    public Text Handling_Require_text;
    public Text Braking_Require_text;

    public Text Maxspeed_Coin_text;
    public Text Accelaration_Coin_text;
    public Text Handling_Coin_text;
    public Text Braking_Coin_text;

    public Text Maxspeed_upgradedCount_text;
    public Text Accelaration_upgradedCount_text;
    public Text Handling_upgradedCount_text;
    public Text Braking_upgradedCount_text;

    /// <summary>
    /// Saved choice read in Start. bikeIndex is the bike currently on show, which may be a locked
    /// one while browsing.
    /// </summary>
    public int SelectedBikeIndex;
    public int bikeIndex;


    public Text MaxSpeedText;
    public Text MaxSpeedText_upgrade;
    public Text AccelarationText;
    public Text AccelarationText_upgrade;
    public Text HandlingText;
    public Text HandlingText_upgrade;
    public Text BrakingText;
    public Text BrakingText_upgrade;


    public Image MaxSpeed_DefaultProgress;
    public Image MaxSpeed_UpdatedProgress;
    public Image MaxSpeed_BlackProgress;

    public Image MaxSpeed_DefaultProgress_upgrade;
    public Image MaxSpeed_UpdatedProgress_upgrade;
    public Image MaxSpeed_BlackProgress_upgrade;


    public Image Accelaration_DefaultProgress;
    public Image Accelaration_UpdatedProgress;
    public Image Accelaration_BlackProgress;

    public Image Accelaration_DefaultProgress_upgrade;
    public Image Accelaration_UpdatedProgress_upgrade;
    public Image Accelaration_BlackProgress_upgrade;


    public Image Handling_DefaultProgress;
    public Image Handling_UpdatedProgress;
    public Image Handling_BlackProgress;

    public Image Handling_DefaultProgress_upgrade;
    public Image Handling_UpdatedProgress_upgrade;
    public Image Handling_BlackProgress_upgrade;


    public Image Braking_DefaultProgress;
    public Image Braking_UpdatedProgress;
    public Image Braking_BlackProgress;

    public Image Braking_DefaultProgress_upgrade;
    public Image Braking_UpdatedProgress_upgrade;
    public Image Braking_BlackProgress_upgrade;


    public GameObject MaxSpeed_Require_Level_panel;
    public GameObject MaxSpeed_Updraded_panel;

    public GameObject Accelaration_Require_Level_panel;
    public GameObject Accelaration_Updraded_panel;

    public GameObject Handling_Require_Level_panel;
    public GameObject Handling_Updraded_panel;

    public GameObject Braking_Require_Level_panel;
    public GameObject Braking_Updraded_panel;


    public GameObject LoadingScreen;


    public GameObject CitySelectionPanel;
    public GameObject WaySelectionPanel;


    private float deltaTime = 0.0f;
    private int FramesPerSec = 0;
    private string fps;
    /// <summary>
    /// Sample window in seconds for the FPS coroutine.
    /// </summary>
    private float frequency = 1.0f;

    public Image adImage;
    /// <summary>
    /// Index of the offline ad last shown. The download button uses it because z has already moved
    /// on to the next ad.
    /// </summary>
    public int currentindex;
    /// <summary>
    /// Next offline ad texture index to try; it wraps to 0 when it reaches PlayerPrefs
    /// "totalcount".
    /// </summary>
    public int z;
    /// <summary>
    /// Counts missing files within one ShowOfflineAds call chain so the recursion stops after
    /// totalcount attempts.
    /// </summary>
    int skippedOfflineAds;
    /// <summary>
    /// 0 when way selection was entered from the start screen, 1 when entered from the showroom;
    /// CliconBack uses it to restore the matching BackBtnEvent.
    /// </summary>
    public int selectPlay;

    /// <summary>
    /// Appended each time ShowIconAds runs, which happens in Start and on every resume. SetIconAds
    /// reads entries 0 and 1 of each list.
    /// </summary>
    public List<Sprite> Icon_ad_sprite = new List<Sprite>();
    public List<string> Icon_ad_Link = new List<string>();
    public List<string> Icon_ad_Name = new List<string>();

    /// <summary>
    /// Tap gate: CliconBack clears it and WaitForBackFlagtrue sets it again 0.2 s later, so taps
    /// during a transition animation are ignored by the handlers that check it.
    /// </summary>
    public bool backBtn_flag = true;
    public bool playGames_flag = true;
    /// <summary>
    /// Name of the current screen layer: "ShowRoomOpen", "WaySelection", "WaySelectionFromStart",
    /// "CitySelection", "ExitScreenOpen", "OfflineAd" or empty. CliconBack and CloseStore branch on
    /// it.
    /// </summary>
    public string BackBtnEvent = string.Empty;
    /// <summary>
    /// True means that tab is closed. Each tab opener closes the others by checking these flags,
    /// and the popups use them to decide which handler Escape should return to.
    /// </summary>
    public bool flag_upgradePanel = true;
    public bool flag_BodyColor = true;
    public bool flag_Gloves = true;


    void Start()
    {




        AudioListener.volume = 1;

        print("cccccccc...." + Application.persistentDataPath);

        instance = this;

        // On the start screen, Escape opens the exit panel.
        BackButtonEvent = ExitScreenEnable;

        // Icon ads are built here only when the stored string is "1"; OnApplicationPause builds
        // them on every resume without this check.
        if (PlayerPrefs.GetString("HaveAd_icon", "0") == "1")
        {

            ShowIconAds();

        }

        // The saved bike is used for both the showroom and the start-screen model. SetAllBike
        // relies on SelectedBikeIndex being set before it runs, to pick which showroom model stays
        // active.
        SelectedBikeIndex = PlayerPrefs.GetInt("SelectedBike", 0);

        bikeIndex = SelectedBikeIndex;

        // Only the saved start-screen model is switched on here; the other start models keep their
        // scene state.
        startBike[bikeIndex].Bike.SetActive(true);


        // Must run before the stat and colour calls below, because they read the upgraded values
        // and saved colours it loads.
        SetAllBike();

        // The stored level is a float: its integer part is the level shown and its fraction is
        // progress to the next one. For example, 7.35 shows "7" with the bar 35% full.
        float point = PlayerPrefs.GetFloat("level", 1);
        float fraction = Mathf.Repeat(point, 1);

        LevelText.text = ((int)point).ToString();
        CoinText.text = PlayerPrefs.GetInt("Coin_", 0).ToString();

        LevelFillImage.fillAmount = fraction;


        // The saved glove choice, which SetGloves outlines.
        SelectedGlovesIndex = PlayerPrefs.GetInt("GlovesIndex", 0);

        // Fills all four stat rows for the saved bike so the upgrade tab is ready before its first
        // opening.
        SetAllText(SelectedBikeIndex);
        SetMaxSpeedProgress(SelectedBikeIndex);
        SetAccelarationProgress(SelectedBikeIndex);
        SetHandlingProgress(SelectedBikeIndex);
        SetBreakingProgress(SelectedBikeIndex);
        SetCityPanel();
        SetGloves(SelectedGlovesIndex);

        // The showroom action button starts as "start in showroom mode" (1). This matches an owned
        // saved bike, since NextBike and PreviousBike save only owned bikes.
        NextBtnOn_ShowRoom.GetComponent<Button>().onClick.RemoveAllListeners();
        NextBtnOn_ShowRoom.GetComponent<Button>().onClick.AddListener(delegate { ClickOnStart(1); });

        // Paints the showroom model for bikeIndex with its saved colour.
        SetBikeBodyColor();

        SetSettingScreen();

        setHighScoreTextOnModeSelection();

        // The interstitial check runs after Start finishes, on a coroutine.
        StartCoroutine(WaitForShowIntertial());
		
        // A pick previews on the bike on show and may then be bought.
        ColorPickeForBody.SetOnValueChangeCallback(delegate (Color picked)
        {
            // Previews on the showroom model of bikeIndex only and saves nothing. A later purchase
            // reads the colour back from the first part's material.
            for (int i = 0; i < AllBike[bikeIndex].BodyParts.Length; i++)
            {
                AllBike[bikeIndex].BodyParts[i].SendMessage("OnSetColor", picked, SendMessageOptions.DontRequireReceiver);
            }
            // Any change in the picker re-enables the Purchase button that ClickOnBodyColor
            // disabled.
            PurchaseColor_btn.interactable = true;
        });


        // "Ads" 0 means ads have not been removed. The gift icon appears only if an interstitial
        // is already loaded at this moment, and is not shown later if one loads afterwards.
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {

            // Expects the ad script's singleton to exist by the time Start runs.
            if (GoogleMobileAdsDemoScript.instance.interstitial.IsLoaded())
            {
                Gift_Icon.SetActive(true);
            }

        }



    }

    /// <summary>
    /// Shows an interstitial on the first visit after the splash screen only. From defaults to
    /// "Splash" when unset, and this coroutine then writes "NoAds", so later visits skip the ad
    /// unless From is set back.
    /// </summary>
    IEnumerator WaitForShowIntertial()
    {

        // Waits 0.1 s so the ad call happens after Start has completed.
        yield return new WaitForSeconds(0.1f);


        if ((PlayerPrefs.GetString("From", "Splash")).Equals("Splash"))
        {

            if (GoogleMobileAdsDemoScript.instance.interstitial.IsLoaded())
            {
                GoogleMobileAdsDemoScript.instance.ShowInterstitial();
            }
            else
            {
                // No ad is ready: one is requested when interstitial_flag allows, but this visit
                // does not wait for it.
                if (GoogleMobileAdsDemoScript.instance.interstitial_flag)
                {
                    GoogleMobileAdsDemoScript.instance.RequestInterstitial();
                }

            }

        }

        // Written on every path, shown or not, so the splash ad is attempted only once.
        PlayerPrefs.SetString("From", "NoAds");

    }

    /// <summary>
    /// Builds up to two icon-ad buttons from files "Icon0" and "Icon1" under persistentDataPath,
    /// using the link, name and package name stored per index in PlayerPrefs. An ad whose package
    /// is already installed gets no button. index_counter packs the rest into the first free slots;
    /// for example, with Icon0's app installed and Icon1's not, Icon1 goes into slot 0.
    /// </summary>
    public void ShowIconAds()
    {


        // Next free panel slot; it advances only when a button is actually created.
        int index_counter = 0;

        for (int i = 0; i < 2; i++)
        {
            // LoadImage resizes this 1×1 texture to the decoded image's dimensions.
            Texture2D SampleTexture = new Texture2D(1, 1);


            if (File.Exists(Application.persistentDataPath + "/Icon" + i))
            {


                // Removes buttons left in child slot i by an earlier run, since this method runs
                // again on each resume.
                foreach (Transform child in IconAdsPanel.transform.GetChild(i))
                {

                    Destroy(child.gameObject);

                }

                SampleTexture.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/Icon" + i));

                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                Sprite sp = Sprite.Create(SampleTexture, new Rect(0, 0, SampleTexture.width, SampleTexture.height),
                                  new Vector2(0f, 0f));

                // Added before the install check, so the lists hold every ad file found, installed
                // or not.
                Icon_ad_sprite.Add(sp);

                Icon_ad_Link.Add(PlayerPrefs.GetString("Applink_icon" + i));

                Icon_ad_Name.Add(PlayerPrefs.GetString("AppName_Icon_Ads" + i));

                print("aaaaaaaaaaaaaaaaaa");


                // Android-only check through the package manager; see IsAppInstalled.
                if (!IsAppInstalled(PlayerPrefs.GetString("PackageName" + i)))
                {
                    GameObject o = Instantiate(IconAdsPrefab);

                    // The slot is activated only when a button goes into it; skipped ads leave
                    // their slot's state unchanged.
                    IconAdsPanel.transform.GetChild(index_counter).gameObject.SetActive(true);

                    o.transform.SetParent(IconAdsPanel.transform.GetChild(index_counter).transform);

                    o.GetComponent<Button>().image.sprite = sp;

                    o.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("AppName_Icon_Ads" + i);

                    // SetParent keeps the world position by default, so position, scale and
                    // rotation are reset to sit the button inside its slot.
                    o.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    o.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    o.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);

                    // Copied to a local so each listener keeps its own link instead of reading the
                    // list when the button is clicked.
                    string link = Icon_ad_Link[Icon_ad_Link.Count - 1];

                    print("Icon_ad_Link..." + link);


                    Button Btn = o.GetComponent<Button>();
                    Btn.onClick.AddListener(delegate () { OpenIconAds(link); });


                    // Only created buttons consume a slot, so two uninstalled apps fill slots 0
                    // and 1 in file order.
                    index_counter++;
                }

            }

        }
    }

    /// <summary>
    /// Fills the two fixed icon buttons from list entries 0 and 1. Both are indexed directly, so
    /// the lists must already hold at least two entries, and each call adds another click listener
    /// to each button.
    /// </summary>
    public void SetIconAds()
    {



        if (Icon_ad_sprite[0] != null)
        {
            IConad_1.GetComponent<Button>().image.sprite = Icon_ad_sprite[0];
            IConad_1.transform.GetChild(0).GetComponent<Text>().text = Icon_ad_Name[0];
            IConad_1.GetComponent<Button>().onClick.AddListener(delegate () { OpenIconAds(Icon_ad_Link[0]); });

            IConad_1.SetActive(true);
        }


        if (Icon_ad_sprite[1] != null)
        {
            IConad_2.GetComponent<Button>().image.sprite = Icon_ad_sprite[1];
            IConad_2.transform.GetChild(0).GetComponent<Text>().text = Icon_ad_Name[1];
            IConad_2.GetComponent<Button>().onClick.AddListener(delegate () { OpenIconAds(Icon_ad_Link[1]); });

            IConad_2.SetActive(true);
        }

    }


    /// <summary>
    /// Plays the click sound, then opens the link 0.254 s later through waitForIconAdOpen, so the
    /// sound starts before OpenURL switches apps.
    /// </summary>
    public void OpenIconAds(string str)
    {

        SoundMAnager.instance.BtnSoundPlay();

        StartCoroutine(waitForIconAdOpen(str));

    }

    /// <summary>
    /// The delay is fixed at 0.254 s; the coroutine is not stopped if the screen changes meanwhile.
    /// </summary>
    IEnumerator waitForIconAdOpen(string str)
    {
        yield return new WaitForSeconds(0.254f);

        Application.OpenURL(str);

    }


    /// <summary>
    /// Shows the next offline ad image, trying files "texture" + z in a ring of PlayerPrefs
    /// "totalcount" entries. A missing file advances z and calls this method again until
    /// skippedOfflineAds reaches totalcount. Example: totalcount 3, only texture2 present, z 0 →
    /// tries 0, then 1, then shows 2 and leaves z at 0. With totalcount 0 nothing is shown, but z
    /// still moves from 0 to 1.
    /// </summary>
    public void ShowOfflineAds()
    {


        BackBtnEvent = "OfflineAd";


        // Set at the top of every call, so after the recursion it holds the index of the file
        // actually shown.
        currentindex = z;

        Texture2D SampleTexture = new Texture2D(1, 1);

        // Missing file: skip to the next index and retry, wrapping at totalcount.
        if (!File.Exists(Application.persistentDataPath + "/texture" + z))
        {

            z = z + 1;

            if (z == PlayerPrefs.GetInt("totalcount", 0))
            {

                z = 0;

            }

            // The pre-increment counts this miss before comparing, so at most totalcount files are
            // tried in one chain.
            if (++skippedOfflineAds < PlayerPrefs.GetInt("totalcount", 0))
            {
                ShowOfflineAds();
            }
            // Runs as each recursive level unwinds, so the next call starts counting from zero.
            skippedOfflineAds = 0;

        }

        else
        {
            // The decoded image replaces the 1×1 texture size.
            SampleTexture.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/texture" + z));

            Sprite sp = Sprite.Create(SampleTexture, new Rect(0, 0, SampleTexture.width, SampleTexture.height),
                                  new Vector2(0f, 0f));

            adImage.sprite = sp;

            adImage.gameObject.SetActive(true);

            // z moves past the ad just shown, so the next call shows the following one.
            z = z + 1;

            if (z == PlayerPrefs.GetInt("totalcount", 0))
            {
                z = 0;
            }

            // Stores the index to try next, not the one just shown.
            PlayerPrefs.SetInt("App_ID", z);
        }

    }

    /// <summary>
    /// Hides the ad image and returns Escape to the start-screen exit panel.
    /// </summary>
    public void ClickonCloseOfflineAds()
    {

        SoundMAnager.instance.BtnSoundPlay();

        BackButtonEvent = ExitScreenEnable;

        adImage.gameObject.SetActive(false);

    }

    /// <summary>
    /// Uses currentindex because z already points at the next ad; "0" is the value read when no
    /// link is stored for that index.
    /// </summary>
    public void ClickonDownloadButton()
    {
        Application.OpenURL(PlayerPrefs.GetString("Applink" + currentindex, "0"));
    }

    /// <summary>
    /// A mode whose stored best score is 0, including an unset key since 0 is the default, shows
    /// "---" instead of a number.
    /// </summary>
    public void setHighScoreTextOnModeSelection()
    {

        if (PlayerPrefs.GetFloat("Score_One_Way", 0) != 0)
        {
            OneWay_highScoreText.text = PlayerPrefs.GetFloat("Score_One_Way", 0).ToString();
        }
        else
        {
            OneWay_highScoreText.text = "---";
        }


        if (PlayerPrefs.GetFloat("Score_Two_Way", 0) != 0)
        {
            TwoWay_highScoreText.text = PlayerPrefs.GetFloat("Score_Two_Way", 0).ToString();
        }
        else
        {
            TwoWay_highScoreText.text = "---";
        }


        if (PlayerPrefs.GetFloat("Score_TimeAttack", 0) != 0)
        {
            TimeAttack_highScoreText.text = PlayerPrefs.GetFloat("Score_TimeAttack", 0).ToString();
        }
        else
        {
            TimeAttack_highScoreText.text = "---";
        }
    }

    /// <summary>
    /// Brings the settings controls in line with the saved values when the screen starts.
    /// </summary>
    public void SetSettingScreen()
    {

        // The value is set before the listener is added, so loading the saved scheme does not fire
        // DropdownValueChanged or its click sound. Each call adds one more listener.
        Controle_DropDown.GetComponent<Dropdown>().value = Constant.Controle;
        Controle_DropDown.GetComponent<Dropdown>().onValueChanged.AddListener(delegate { DropdownValueChanged(Controle_DropDown.GetComponent<Dropdown>()); });

        // "Music" 0 means on: the button shows sprite 5 and the showroom track starts; 1 means off
        // and shows sprite 6.
        if (PlayerPrefs.GetInt("Music", 0) == 0)
        {
            MusicOnOff_btn.GetComponent<Image>().sprite = BtnSprite[5];
            // If the sound manager does not exist yet, the track is not started here.
            if (SoundMAnager.instance != null)
            {
                SoundMAnager.instance.ShowRoomBackGround.Play();
            }

        }
        else
        {
            MusicOnOff_btn.GetComponent<Image>().sprite = BtnSprite[6];
        }


        // "Sound" uses the same encoding: 0 is on with sprite 5, and 1 is off with sprite 6.
        if (PlayerPrefs.GetInt("Sound", 0) == 0)
        {
            SoundOnOff_btn.GetComponent<Image>().sprite = BtnSprite[5];
        }
        else
        {
            SoundOnOff_btn.GetComponent<Image>().sprite = BtnSprite[6];
        }
    }

    /// <summary>
    /// Repaints the showroom bike on show with its saved colour, discarding any unbought
    /// colour-picker preview.
    /// </summary>
    public void SetBikeBodyColor()
    {
        for (int i = 0; i < AllBike[bikeIndex].BodyParts.Length; i++)
        {

            AllBike[bikeIndex].BodyParts[i].SendMessage("OnSetColor", AllBike[bikeIndex].Default_BodyColor, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Loads each bike's saved stats, step counts, lock state and colour, using the inspector
    /// values when a key is missing. It then paints the start-screen models and activates only the
    /// saved bike's showroom model.
    /// </summary>
    public void SetAllBike()
    {

        for (int i = 0; i < AllBike.Length; i++)
        {
            // The default passed in is truncated by the int cast, so an inspector default of 62.5
            // with no saved value loads as 62.
            AllBike[i].Bike_Accelaration_Upgraded = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_Acce", (int)AllBike[i].Bike_Accelaration_Default);
            AllBike[i].Bike_MaxSpeed_Upgraded = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_MaxSpeed", (int)AllBike[i].Bike_MaxSpeed_Default);
            AllBike[i].Bike_Handling_Upgraded = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_Handling", (int)AllBike[i].Bike_Handling_Default);
            AllBike[i].Bike_Braking_Upgraded = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_Braking", (int)AllBike[i].Bike_Braking_Default);

            // The default is the inspector count, so a fresh install starts at whatever step the
            // inspector holds.
            AllBike[i].Bike_MaxSpeed_upgrade_count = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_MaxSpeed_upgrade", AllBike[i].Bike_MaxSpeed_upgrade_count);
            AllBike[i].Bike_Accelaration_upgrade_count = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_Acce_upgrade", AllBike[i].Bike_Accelaration_upgrade_count);
            AllBike[i].Bike_Handling_upgrade_count = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_Handling_upgrade", AllBike[i].Bike_Handling_upgrade_count);
            AllBike[i].Bike_Braking_upgrade_count = PlayerPrefs.GetInt("Bike_" + AllBike[i].Bike_id + "_Braking_upgrade", AllBike[i].Bike_Braking_upgrade_count);

            // Keyed by array position, unlike the stat keys above, which use Bike_id.
            AllBike[i].Lock = PlayerPrefs.GetInt("Bike_Lock_" + i, AllBike[i].Lock);
            // "0" marks an unsaved colour, which LoadBodyColor maps back to the inspector colour.
            AllBike[i].Default_BodyColor = LoadBodyColor(PlayerPrefs.GetString("Bike_" + AllBike[i].Bike_id + "_Body_Color", "0"), i);


            // The loop bound comes from AllBike[i] but writes to startBike[i], so both arrays must
            // match in length and part count.
            for (int j = 0; j < AllBike[i].BodyParts.Length; j++)
            {

                startBike[i].BodyParts[j].SendMessage("OnSetColor", AllBike[i].Default_BodyColor, SendMessageOptions.DontRequireReceiver);
            }

            // The showroom starts on the saved bike; every other showroom model is switched off.
            if (i == SelectedBikeIndex)
            {
                AllBike[i].BikeObj.SetActive(true);
            }
            else
            {
                AllBike[i].BikeObj.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Redraws the gloves shop. Every entry's buyFlag is cleared, entries after 0 reload their
    /// bought state and show "DONE" or their price, and only the entry at obj gets an outline.
    /// </summary>
    public void SetGloves(int obj)
    {
        for (int i = 0; i < AllGloves.Length; i++)
        {

            AllGloves[i].buyFlag = false;

            // Glove 0 keeps its inspector lock state and texts.
            if (i != 0)
            {
                AllGloves[i].LockOrUnLock = PlayerPrefs.GetInt("Gloves_Unlock_" + i, AllGloves[i].LockOrUnLock);

                if (AllGloves[i].LockOrUnLock == 1)
                {
                    AllGloves[i].Lock.SetActive(false);

                    AllGloves[i].CoinText.text = "DONE";

                    AllGloves[i].BuyText.gameObject.SetActive(false);

                }
                else
                {
                    AllGloves[i].Lock.SetActive(true);

                    AllGloves[i].CoinText.text = AllGloves[i].RequireCoin.ToString();

                }
            }


            // Only the selected row is outlined; an out-of-range obj leaves every outline off.
            if (i == obj)
            {
                AllGloves[i].OutLine.SetActive(true);
            }
            else
            {
                AllGloves[i].OutLine.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Binds Play to ClickOnPlay, matching city 0, the starting selection, and loads each city's
    /// bought state. Runtime listeners are removed first so repeated calls do not stack handlers.
    /// </summary>
    public void SetCityPanel()
    {

        // Play assumes city 0 is playable; CitySlection rebinds it on the first tap.
        PlayBtnOnCitySelection.GetComponent<Button>().onClick.RemoveAllListeners();
        PlayBtnOnCitySelection.GetComponent<Button>().onClick.AddListener(ClickOnPlay);

        for (int i = 0; i < AllCity.Length; i++)
        {

            // A missing key keeps the inspector value.
            AllCity[i].Lock = PlayerPrefs.GetInt("City_" + i, AllCity[i].Lock);

            // City 0's lock icon and level label are left as the scene sets them.
            if (i != 0)
            {
                if (AllCity[i].Lock == 1)
                {
                    AllCity[i].LockObj.SetActive(false);
                    AllCity[i].RequireLevelObj.SetActive(false);

                }
                else
                {
                    AllCity[i].LockObj.SetActive(true);
                    AllCity[i].RequireLevelObj.SetActive(true);

                }
            }
        }
    }

    /// <summary>
    /// Turns the saved "r g b a" string back into a colour, for example "1 0.5 0 1" gives orange at
    /// full alpha. "0" returns the inspector colour. A string with fewer than four space-separated
    /// parts throws IndexOutOfRangeException, and a non-number throws FormatException.
    /// </summary>
    private Color LoadBodyColor(string str, int index)
    {

        // "0" is the default SetAllBike passes for a bike with no saved colour.
        if (str == "0")
        {

            return AllBike[index].Default_BodyColor;

        }
        else
        {
            // Parsing uses the current culture, matching how the writers format the floats when
            // they concatenate them.
            string[] parts = str.Split(' ');

            float r = float.Parse(parts[0]);
            float g = float.Parse(parts[1]);
            float b = float.Parse(parts[2]);
            float a = float.Parse(parts[3]);

            Color bikeBodyColor = new Color(r, g, b, a);

            return bikeBodyColor;
        }
    }

    /// <summary>
    /// Fills the stat labels and, for each stat not yet maxed, the next step's price, gain and
    /// required level. A maxed stat shows "DONE" and hides its level and gain panels. Start and
    /// ClickOnBikeUpgrade follow it with the four Set*Progress calls, which also set the bars and
    /// re-show the panels.
    /// </summary>
    public void SetAllText(int index)
    {

        MaxSpeedText.text = AllBike[index].Bike_MaxSpeed_Upgraded.ToString();
        MaxSpeedText_upgrade.text = AllBike[index].Bike_MaxSpeed_Upgraded.ToString();

        AccelarationText.text = (AllBike[index].Bike_Accelaration_Upgraded) + "%";
        AccelarationText_upgrade.text = (AllBike[index].Bike_Accelaration_Upgraded) + "%";

        HandlingText.text = (AllBike[index].Bike_Handling_Upgraded) + "%";
        HandlingText_upgrade.text = (AllBike[index].Bike_Handling_Upgraded) + "%";

        BrakingText.text = (AllBike[index].Bike_Braking_Upgraded) + "%";
        BrakingText_upgrade.text = (AllBike[index].Bike_Braking_Upgraded) + "%";


        // Only an exact match with the max count counts as maxed; a saved count above the max goes
        // to the else branch and indexes past the step arrays.
        if (AllBike[index].Bike_MaxSpeed_upgrade_count == AllBike[index].Bike_MaxSpeed_upgrade_Max_count)
        {

            Maxspeed_Coin_text.text = "DONE";
            Maxspeed_upgradedCount_text.text = string.Empty;
            MaxSpeed_Require_Level_panel.SetActive(false);
            MaxSpeed_Updraded_panel.SetActive(false);

        }
        else
        {
            // Example: count 1 with prices [500, 800, 1200] shows 800 as the next price.
            Maxspeed_Coin_text.text = AllBike[index].MaxSpeed_UpgradeValue_Coin[AllBike[index].Bike_MaxSpeed_upgrade_count].ToString();
            Maxspeed_upgradedCount_text.text = "+" + AllBike[index].MaxSpeed_UpgradeValue[AllBike[index].Bike_MaxSpeed_upgrade_count];
            Maxspeed_Require_text.text = AllBike[index].MaxSpeed_Require_Level[AllBike[index].Bike_MaxSpeed_upgrade_count].ToString();
       
        }

        if (AllBike[index].Bike_Accelaration_upgrade_count == AllBike[index].Bike_Accelaration_upgrade_Max_count)
        {

            Accelaration_Coin_text.text = "DONE";
            Accelaration_upgradedCount_text.text = string.Empty;

            Accelaration_Require_Level_panel.SetActive(false);
            Accelaration_Updraded_panel.SetActive(false);

        }
        else
        {

            Accelaration_Coin_text.text = AllBike[index].Accelaration_UpgradeValue_Coin[AllBike[index].Bike_Accelaration_upgrade_count].ToString();
            Accelaration_upgradedCount_text.text = "+" + AllBike[index].Accelaration_UpgradeValue[AllBike[index].Bike_Accelaration_upgrade_count];
            Accelaration_Require_text.text = AllBike[index].Accelaration_Require_Level[AllBike[index].Bike_Accelaration_upgrade_count].ToString();

        }

        if (AllBike[index].Bike_Handling_upgrade_count == AllBike[index].Bike_Handling_upgrade_Max_count)
        {

            Handling_Coin_text.text = "DONE";
            Handling_upgradedCount_text.text = string.Empty;

            Handling_Require_Level_panel.SetActive(false);
            Handling_Updraded_panel.SetActive(false);

        }
        else
        {

            Handling_Coin_text.text = AllBike[index].Handling_UpgradeValue_Coin[AllBike[index].Bike_Handling_upgrade_count].ToString();
            Handling_upgradedCount_text.text = "+" + AllBike[index].Handling_UpgradeValue[AllBike[index].Bike_Handling_upgrade_count];
            Handling_Require_text.text = AllBike[index].Handling_Require_Level[AllBike[index].Bike_Handling_upgrade_count].ToString();

        }

        if (AllBike[index].Bike_Braking_upgrade_count == AllBike[index].Bike_Braking_upgrade_Max_count)
        {

            Braking_Coin_text.text = "DONE";
            Braking_upgradedCount_text.text = string.Empty;

            Braking_Require_Level_panel.SetActive(false);
            Braking_Updraded_panel.SetActive(false);

        }
        else
        {
            Braking_Coin_text.text = AllBike[index].Braking_UpgradeValue_Coin[AllBike[index].Bike_Braking_upgrade_count].ToString();
            Braking_upgradedCount_text.text = "+" + AllBike[index].Braking_UpgradeValue[AllBike[index].Bike_Braking_upgrade_count];
            Braking_Require_text.text = AllBike[index].Braking_Require_Level[AllBike[index].Bike_Braking_upgrade_count].ToString();


        }
    }

    /// <summary>
    /// Both fills are relative to LastBikeMaxSpeed. The upgraded fill equals Upgraded /
    /// LastBikeMaxSpeed, written as the default share plus the bought share. For example, default
    /// 120, upgraded 150 and LastBikeMaxSpeed 300 give 0.4 for the lower bar and 0.5 for the total.
    /// </summary>
    public void SetMaxSpeedProgress(int index)
    {

        // LastBikeMaxSpeed of 0 yields infinity or NaN here; Image.fillAmount clamps the stored
        // value to 0–1.
        float defaultFill =  AllBike[index].Bike_MaxSpeed_Default/ LastBikeMaxSpeed;
        float upgradedFill = ( defaultFill)+
            ((AllBike[index].Bike_MaxSpeed_Upgraded - AllBike[index].Bike_MaxSpeed_Default) / LastBikeMaxSpeed);

        MaxSpeed_DefaultProgress_upgrade.fillAmount = defaultFill;
        MaxSpeed_UpdatedProgress_upgrade.fillAmount = upgradedFill;

        // The labels are repeated here so this method is enough on its own after an upgrade.
        MaxSpeedText.text = AllBike[index].Bike_MaxSpeed_Upgraded.ToString();
        MaxSpeedText_upgrade.text = AllBike[index].Bike_MaxSpeed_Upgraded.ToString();

        if (AllBike[index].Bike_MaxSpeed_upgrade_count == AllBike[index].Bike_MaxSpeed_upgrade_Max_count)
        {

            Maxspeed_Coin_text.text = "DONE";
            Maxspeed_upgradedCount_text.text = string.Empty;
            MaxSpeed_Require_Level_panel.SetActive(false);
            MaxSpeed_Updraded_panel.SetActive(false);

        }
        else
        {
            // Re-shown because a maxed bike viewed earlier, or SetAllText, may have hidden these
            // panels.
            MaxSpeed_Require_Level_panel.SetActive(true);
            MaxSpeed_Updraded_panel.SetActive(true);

            Maxspeed_Coin_text.text = AllBike[index].MaxSpeed_UpgradeValue_Coin[AllBike[index].Bike_MaxSpeed_upgrade_count].ToString();
            Maxspeed_upgradedCount_text.text = "+" + AllBike[index].MaxSpeed_UpgradeValue[AllBike[index].Bike_MaxSpeed_upgrade_count];
            Maxspeed_Require_text.text = AllBike[index].MaxSpeed_Require_Level[AllBike[index].Bike_MaxSpeed_upgrade_count].ToString();
        }

    }

    /// <summary>
    /// Same as the max-speed bar, but acceleration is a percentage scaled by 100: default 40 and
    /// upgraded 55 give fills of 0.4 and 0.55. Anything over 100 shows a full bar because
    /// fillAmount clamps.
    /// </summary>
    public void SetAccelarationProgress(int index)
    {

        // Dividing the float field by the int 100 stays a float division, so 45 gives 0.45, not 0.
        float defaultFill = AllBike[index].Bike_Accelaration_Default / 100;
        float upgradedFill = (defaultFill) + 
            ((AllBike[index].Bike_Accelaration_Upgraded - AllBike[index].Bike_Accelaration_Default) / 100);




        Accelaration_DefaultProgress_upgrade.fillAmount = defaultFill;
        Accelaration_UpdatedProgress_upgrade.fillAmount = upgradedFill;

        AccelarationText.text = (AllBike[index].Bike_Accelaration_Upgraded) + "%";
        AccelarationText_upgrade.text = (AllBike[index].Bike_Accelaration_Upgraded) + "%";

        if (AllBike[index].Bike_Accelaration_upgrade_count == AllBike[index].Bike_Accelaration_upgrade_Max_count)
        {

            Accelaration_Coin_text.text = "DONE";
            Accelaration_upgradedCount_text.text = string.Empty;
            Accelaration_Require_Level_panel.SetActive(false);
            Accelaration_Updraded_panel.SetActive(false);

        }
        else
        {
            Accelaration_Require_Level_panel.SetActive(true);
            Accelaration_Updraded_panel.SetActive(true);

            Accelaration_Coin_text.text = AllBike[index].Accelaration_UpgradeValue_Coin[AllBike[index].Bike_Accelaration_upgrade_count].ToString();
            Accelaration_upgradedCount_text.text = "+" + AllBike[index].Accelaration_UpgradeValue[AllBike[index].Bike_Accelaration_upgrade_count];
            Accelaration_Require_text.text = AllBike[index].Accelaration_Require_Level[AllBike[index].Bike_Accelaration_upgrade_count].ToString();

        }



    }

    /// <summary>
    /// Percent bar like acceleration; handling 30 upgraded to 70 fills 0.3 and 0.7.
    /// </summary>
    public void SetHandlingProgress(int index)
    {
        float defaultFill = AllBike[index].Bike_Handling_Default / 100;
        float upgradedFill = (defaultFill) + 
            ((AllBike[index].Bike_Handling_Upgraded - AllBike[index].Bike_Handling_Default) / 100);


        Handling_DefaultProgress_upgrade.fillAmount = defaultFill;
        Handling_UpdatedProgress_upgrade.fillAmount = upgradedFill;

        HandlingText.text = (AllBike[index].Bike_Handling_Upgraded) + "%";
        HandlingText_upgrade.text = (AllBike[index].Bike_Handling_Upgraded) + "%";


        if (AllBike[index].Bike_Handling_upgrade_count == AllBike[index].Bike_Handling_upgrade_Max_count)
        {

            Handling_Coin_text.text = "DONE";
            Handling_upgradedCount_text.text = string.Empty;
            Handling_Require_Level_panel.SetActive(false);
            Handling_Updraded_panel.SetActive(false);

        }
        else
        {
            Handling_Require_Level_panel.SetActive(true);
            Handling_Updraded_panel.SetActive(true);

            Handling_Coin_text.text = AllBike[index].Handling_UpgradeValue_Coin[AllBike[index].Bike_Handling_upgrade_count].ToString();
            // This label reads, for example, "5%", where the other three stats show "+5".
            Handling_upgradedCount_text.text = (AllBike[index].Handling_UpgradeValue[AllBike[index].Bike_Handling_upgrade_count])+"%";
            Handling_Require_text.text = AllBike[index].Handling_Require_Level[AllBike[index].Bike_Handling_upgrade_count].ToString();

        }


    }

    /// <summary>
    /// Percent bar for braking, computed the same way as acceleration and handling.
    /// </summary>
    public void SetBreakingProgress(int index)
    {
        float defaultFill = AllBike[index].Bike_Braking_Default / 100;
        float upgradedFill = (defaultFill) + 
            ((AllBike[index].Bike_Braking_Upgraded - AllBike[index].Bike_Braking_Default) / 100);


        Braking_DefaultProgress_upgrade.fillAmount = defaultFill;
        Braking_UpdatedProgress_upgrade.fillAmount = upgradedFill;

        BrakingText.text = (AllBike[index].Bike_Braking_Upgraded) + "%";
        BrakingText_upgrade.text = (AllBike[index].Bike_Braking_Upgraded) + "%";


        if (AllBike[index].Bike_Braking_upgrade_count == AllBike[index].Bike_Braking_upgrade_Max_count)
        {

            Braking_Coin_text.text = "DONE";
            Braking_upgradedCount_text.text = string.Empty;

            Braking_Require_Level_panel.SetActive(false);
            Braking_Updraded_panel.SetActive(false);

        }
        else
        {
            Braking_Require_Level_panel.SetActive(true);
            Braking_Updraded_panel.SetActive(true);

            Braking_Coin_text.text = AllBike[index].Braking_UpgradeValue_Coin[AllBike[index].Bike_Braking_upgrade_count].ToString();
            Braking_upgradedCount_text.text = "+" + (AllBike[index].Braking_UpgradeValue[AllBike[index].Bike_Braking_upgrade_count]);
            Braking_Require_text.text = AllBike[index].Braking_Require_Level[AllBike[index].Bike_Braking_upgrade_count].ToString();

        }
    }

    /// <summary>
    /// Buys the next max-speed step for the bike on show. It checks steps left, then level, then
    /// coins, so a player short of both sees the level message. Example: count 1, gains [10, 15,
    /// 20], prices [500, 800, 1200] and 1000 coins → pays 800 leaving 200, speed +15, count 2, both
    /// saved under the Bike_id keys.
    /// </summary>
    public void MaxSpeedUpgrade()
    {
        SoundMAnager.instance.BtnSoundPlay();

        // A maxed stat does nothing beyond the click sound.
        if (AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count < AllBike[bikeIndex].Bike_MaxSpeed_upgrade_Max_count)
        {


            // The float level is compared, so a level of 4.9 does not meet a requirement of 5.
            if (PlayerPrefs.GetFloat("level", 1) >= AllBike[bikeIndex].MaxSpeed_Require_Level[AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count])
            {

                // The balance must cover the full price; equal is enough.
                if (PlayerPrefs.GetInt("Coin_", 0) >= AllBike[bikeIndex].MaxSpeed_UpgradeValue_Coin[AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count])
                {

                    SoundMAnager.instance.BikeCustomizeSound_play();

                    // The balance is re-read rather than reusing the value checked above; nothing
                    // between the two reads changes it.
                    int value = PlayerPrefs.GetInt("Coin_", 0);
                    value = value - AllBike[bikeIndex].MaxSpeed_UpgradeValue_Coin[AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count];

                    PlayerPrefs.SetInt("Coin_", value);

                    CoinText.text = value.ToString();

                    // The gain for the current step is added before the count moves on, so step n
                    // uses gain[n].
                    AllBike[bikeIndex].Bike_MaxSpeed_Upgraded = AllBike[bikeIndex].Bike_MaxSpeed_Upgraded + AllBike[bikeIndex].MaxSpeed_UpgradeValue[AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count];

                    AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count = AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count + 1;

                    // Saved as an int, so a fractional total is cut on save.
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_MaxSpeed", (int)AllBike[bikeIndex].Bike_MaxSpeed_Upgraded);
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_MaxSpeed_upgrade", AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count);

                    // Refreshes the bar and the next-step labels; after the last step the row
                    // switches to DONE.
                    SetMaxSpeedProgress(bikeIndex);


                }
                else
                {
                    OpenNotEnoughCoinPanel();
                }
            }
            else
            {
                // Shows the required level of the step that was attempted.
                OpenNotEnoughLevelPanel(AllBike[bikeIndex].MaxSpeed_Require_Level[AllBike[bikeIndex].Bike_MaxSpeed_upgrade_count]);

            }

        }
    }

    /// <summary>
    /// Same flow as MaxSpeedUpgrade for acceleration, with the coin and level checks in the same
    /// order.
    /// </summary>
    public void AccelarationUpgrade()
    {
        SoundMAnager.instance.BtnSoundPlay();

        if (AllBike[bikeIndex].Bike_Accelaration_upgrade_count < AllBike[bikeIndex].Bike_Accelaration_upgrade_Max_count)
        {


            if (PlayerPrefs.GetFloat("level", 1) >= AllBike[bikeIndex].Accelaration_Require_Level[AllBike[bikeIndex].Bike_Accelaration_upgrade_count])
            {

                if (PlayerPrefs.GetInt("Coin_", 0) >= AllBike[bikeIndex].Accelaration_UpgradeValue_Coin[AllBike[bikeIndex].Bike_Accelaration_upgrade_count])
                {

                    SoundMAnager.instance.BikeCustomizeSound_play();

                    int value = PlayerPrefs.GetInt("Coin_", 0);
                    value = value - AllBike[bikeIndex].Accelaration_UpgradeValue_Coin[AllBike[bikeIndex].Bike_Accelaration_upgrade_count];

                    PlayerPrefs.SetInt("Coin_", value);

                    CoinText.text = value.ToString();

                    AllBike[bikeIndex].Bike_Accelaration_Upgraded = AllBike[bikeIndex].Bike_Accelaration_Upgraded + AllBike[bikeIndex].Accelaration_UpgradeValue[AllBike[bikeIndex].Bike_Accelaration_upgrade_count];

                    AllBike[bikeIndex].Bike_Accelaration_upgrade_count = AllBike[bikeIndex].Bike_Accelaration_upgrade_count + 1;

                    // Saved under the "_Acce" keys that SetAllBike reads back.
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_Acce", (int)AllBike[bikeIndex].Bike_Accelaration_Upgraded);
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_Acce_upgrade", AllBike[bikeIndex].Bike_Accelaration_upgrade_count);

                    SetAccelarationProgress(bikeIndex);


                }
                else
                {
                    OpenNotEnoughCoinPanel();
                }
            }
            else
            {

                OpenNotEnoughLevelPanel(AllBike[bikeIndex].Accelaration_Require_Level[AllBike[bikeIndex].Bike_Accelaration_upgrade_count]);

            }

        }
    }

    /// <summary>
    /// Same flow as MaxSpeedUpgrade for handling.
    /// </summary>
    public void HandlingSpeedUpgrade()
    {
        SoundMAnager.instance.BtnSoundPlay();

        if (AllBike[bikeIndex].Bike_Handling_upgrade_count < AllBike[bikeIndex].Bike_Handling_upgrade_Max_count)
        {


            if (PlayerPrefs.GetFloat("level", 1) >= AllBike[bikeIndex].Handling_Require_Level[AllBike[bikeIndex].Bike_Handling_upgrade_count])
            {

                if (PlayerPrefs.GetInt("Coin_", 0) >= AllBike[bikeIndex].Handling_UpgradeValue_Coin[AllBike[bikeIndex].Bike_Handling_upgrade_count])
                {

                    SoundMAnager.instance.BikeCustomizeSound_play();

                    int value = PlayerPrefs.GetInt("Coin_", 0);
                    value = value - AllBike[bikeIndex].Handling_UpgradeValue_Coin[AllBike[bikeIndex].Bike_Handling_upgrade_count];

                    PlayerPrefs.SetInt("Coin_", value);

                    CoinText.text = value.ToString();

                    AllBike[bikeIndex].Bike_Handling_Upgraded = AllBike[bikeIndex].Bike_Handling_Upgraded + AllBike[bikeIndex].Handling_UpgradeValue[AllBike[bikeIndex].Bike_Handling_upgrade_count];

                    AllBike[bikeIndex].Bike_Handling_upgrade_count = AllBike[bikeIndex].Bike_Handling_upgrade_count + 1;

                    // Saved under the "_Handling" keys that SetAllBike reads back.
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_Handling", (int)AllBike[bikeIndex].Bike_Handling_Upgraded);
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_Handling_upgrade", AllBike[bikeIndex].Bike_Handling_upgrade_count);

                    SetHandlingProgress(bikeIndex);


                }
                else
                {
                    OpenNotEnoughCoinPanel();
                }
            }
            else
            {

                OpenNotEnoughLevelPanel(AllBike[bikeIndex].Handling_Require_Level[AllBike[bikeIndex].Bike_Handling_upgrade_count]);

            }

        }

    }

    /// <summary>
    /// Same flow as MaxSpeedUpgrade for braking.
    /// </summary>
    public void BrakingUpgrade()
    {
        SoundMAnager.instance.BtnSoundPlay();

        if (AllBike[bikeIndex].Bike_Braking_upgrade_count < AllBike[bikeIndex].Bike_Braking_upgrade_Max_count)
        {


            if (PlayerPrefs.GetFloat("level", 1) >= AllBike[bikeIndex].Braking_Require_Level[AllBike[bikeIndex].Bike_Braking_upgrade_count])
            {

                if (PlayerPrefs.GetInt("Coin_", 0) >= AllBike[bikeIndex].Braking_UpgradeValue_Coin[AllBike[bikeIndex].Bike_Braking_upgrade_count])
                {

                    SoundMAnager.instance.BikeCustomizeSound_play();

                    int value = PlayerPrefs.GetInt("Coin_", 0);
                    value = value - AllBike[bikeIndex].Braking_UpgradeValue_Coin[AllBike[bikeIndex].Bike_Braking_upgrade_count];

                    PlayerPrefs.SetInt("Coin_", value);

                    CoinText.text = value.ToString();

                    AllBike[bikeIndex].Bike_Braking_Upgraded = AllBike[bikeIndex].Bike_Braking_Upgraded + AllBike[bikeIndex].Braking_UpgradeValue[AllBike[bikeIndex].Bike_Braking_upgrade_count];

                    AllBike[bikeIndex].Bike_Braking_upgrade_count = AllBike[bikeIndex].Bike_Braking_upgrade_count + 1;

                    // Saved under the "_Braking" keys that SetAllBike reads back.
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_Braking", (int)AllBike[bikeIndex].Bike_Braking_Upgraded);
                    PlayerPrefs.SetInt("Bike_" + AllBike[bikeIndex].Bike_id + "_Braking_upgrade", AllBike[bikeIndex].Bike_Braking_upgrade_count);

                    SetBreakingProgress(bikeIndex);


                }
                else
                {
                    OpenNotEnoughCoinPanel();
                }
            }
            else
            {

                OpenNotEnoughLevelPanel(AllBike[bikeIndex].Braking_Require_Level[AllBike[bikeIndex].Bike_Braking_upgrade_count]);
            }

        }

    }

    /// <summary>
    /// Shows the next bike, wrapping from the last back to 0, and rebinds the showroom action
    /// button. A locked bike gets its level and price and the buy handler. An owned bike becomes
    /// the saved selection at once and gets the start handler.
    /// </summary>
    public void NextBike()
    {

        if (backBtn_flag)
        {

            SoundMAnager.instance.BtnSoundPlay();

            AllBike[bikeIndex].BikeObj.SetActive(false);

            // With 4 bikes, index 3 wraps to 0.
            bikeIndex = bikeIndex + 1;

            if (bikeIndex == AllBike.Length)
            {

                bikeIndex = 0;

            }

            AllBike[bikeIndex].BikeObj.SetActive(true);
            // The newly shown bike appears in its saved colour.
            SetBikeBodyColor();

            // Lock 0 means the bike is not owned.
            if (AllBike[bikeIndex].Lock == 0)
            {

                // Landing on a locked bike closes an open gloves tab; the upgrade and colour tabs
                // are left as they are.
                if (!flag_Gloves)
                {

                    // With gloves closed, Escape goes back to leaving the showroom.
                    BackButtonEvent = CliconBack;

                    SelectedBtnImg[2].color = new Color(1, 1, 1, 0);
                    GlovesPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                    flag_Gloves = true;
                }

                print("Unlock.......");

                Bike_require_Level_text.text = AllBike[bikeIndex].Require_Level.ToString();
                Bike_require_Coin_text.text = AllBike[bikeIndex].Require_Coin.ToString();

                BtnPanel_ShowRoom.SetActive(false);
                RequireCoinPanel_ShowRoom.SetActive(true);

                NextBtnOn_ShowRoom.transform.GetChild(0).GetComponent<Image>().sprite = BtnSprite[1];
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.RemoveAllListeners();
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.AddListener(ClickOnBikeBuy);

            }
            else
            {
                // This branch handles owned bikes.
                print("lock.......");

                // Only owned bikes are saved, so CliconBack can fall back to this value when a
                // locked bike is on show.
                PlayerPrefs.SetInt("SelectedBike", bikeIndex);

                BtnPanel_ShowRoom.SetActive(true);
                RequireCoinPanel_ShowRoom.SetActive(false);
                NextBtnOn_ShowRoom.transform.GetChild(0).GetComponent<Image>().sprite = BtnSprite[2];
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.RemoveAllListeners();
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.AddListener(delegate { ClickOnStart(1); });

            }
        }

    }

    /// <summary>
    /// Mirror of NextBike stepping backwards: with 5 bikes, index 0 goes to 4.
    /// </summary>
    public void PreviousBike()
    {

        if (backBtn_flag)
        {

            SoundMAnager.instance.BtnSoundPlay();

            AllBike[bikeIndex].BikeObj.SetActive(false);

            // Below zero wraps to the last bike.
            bikeIndex = bikeIndex - 1;

            if (bikeIndex < 0)
            {

                bikeIndex = AllBike.Length - 1;

            }

            AllBike[bikeIndex].BikeObj.SetActive(true);
            SetBikeBodyColor();

            // Locked bike: show its price and bind the buy handler; owned: save it and bind start.
            if (AllBike[bikeIndex].Lock == 0)
            {

                Bike_require_Level_text.text = AllBike[bikeIndex].Require_Level.ToString();
                Bike_require_Coin_text.text = AllBike[bikeIndex].Require_Coin.ToString();


                BtnPanel_ShowRoom.SetActive(false);
                RequireCoinPanel_ShowRoom.SetActive(true);
                NextBtnOn_ShowRoom.transform.GetChild(0).GetComponent<Image>().sprite = BtnSprite[1];
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.RemoveAllListeners();
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.AddListener(ClickOnBikeBuy);

            }
            else
            {

                PlayerPrefs.SetInt("SelectedBike", bikeIndex);

                BtnPanel_ShowRoom.SetActive(true);
                RequireCoinPanel_ShowRoom.SetActive(false);
                NextBtnOn_ShowRoom.transform.GetChild(0).GetComponent<Image>().sprite = BtnSprite[2];
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.RemoveAllListeners();
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.AddListener(delegate { ClickOnStart(1); });

            }
        }
    }

    /// <summary>
    /// Toggles the upgrade tab. Opening refreshes all four stat rows, closes the colour tab or
    /// otherwise hides the arrows, closes gloves, and makes this method the Escape handler so
    /// Escape closes the tab. Closing shows the arrows again and hands Escape back to CliconBack.
    /// </summary>
    public void ClickOnBikeUpgrade()
    {

        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            if (flag_upgradePanel)
            {

                // Escape now calls this method again, which takes the closing branch.
                BackButtonEvent = ClickOnBikeUpgrade;

                SetAllText(bikeIndex);
                SetMaxSpeedProgress(bikeIndex);
                SetAccelarationProgress(bikeIndex);
                SetHandlingProgress(bikeIndex);
                SetBreakingProgress(bikeIndex);

                // When the colour tab was open the arrows are already hidden, so only the picker
                // animates out, after the saved colour is restored.
                if (!flag_BodyColor)
                {

                    flag_BodyColor = true;

                    SetBikeBodyColor();
                    ColorPickeForBody.gameObject.GetComponent<Animator>().Play("ColorPickerDisableAnim");

                }
                else
                {

                    // The animator is enabled before playing, since panels may start with it off.
                    NextPreviousBtnPanel.GetComponent<Animator>().enabled = true;
                    NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnDisableAnim");

                }


                if (!flag_Gloves)
                {

                    flag_Gloves = true;
                    GlovesPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                }

                // Marks the upgrade tab as the selected one.
                SelectedBtnImg[0].color = new Color(1, 1, 1, 1);
                SelectedBtnImg[1].color = new Color(1, 1, 1, 0);
                SelectedBtnImg[2].color = new Color(1, 1, 1, 0);

                // The animator is enabled before activating, so the enable clip plays from the
                // start.
                BikeUpgradedPanel.GetComponent<Animator>().enabled = true;
                BikeUpgradedPanel.GetComponent<Animator>().Play("BikeUpgradePanelEnableAnim");
                BikeUpgradedPanel.SetActive(true);

                flag_upgradePanel = false;

            }
            else
            {
                // Closing only hides this panel; the stats stay as last drawn.
                BackButtonEvent = CliconBack;

                SelectedBtnImg[0].color = new Color(1, 1, 1, 0);
                NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");

                BikeUpgradedPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                flag_upgradePanel = true;
            }

        }
    }

    /// <summary>
    /// Toggles the body-colour tab. Opening disables Purchase until the picker reports a change and
    /// seeds the picker with the saved colour. Closing repaints the saved colour, dropping any
    /// unbought preview.
    /// </summary>
    public void ClickOnBodyColor()
    {
        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            if (flag_BodyColor)
            {

                // Escape closes the colour tab through this method's closing branch.
                BackButtonEvent = ClickOnBodyColor;

                // Coming from the upgrade tab, the arrows are already hidden, so only that panel
                // animates out.
                if (!flag_upgradePanel)
                {

                    flag_upgradePanel = true;
                    BikeUpgradedPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                }
                else
                {

                    NextPreviousBtnPanel.GetComponent<Animator>().enabled = true;
                    NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnDisableAnim");

                }


                if (!flag_Gloves)
                {

                    flag_Gloves = true;
                    GlovesPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                }

                // Stays disabled until the picker callback in Start reports a change.
                PurchaseColor_btn.interactable = false;

                SelectedBtnImg[0].color = new Color(1, 1, 1, 0);
                SelectedBtnImg[1].color = new Color(1, 1, 1, 1);
                SelectedBtnImg[2].color = new Color(1, 1, 1, 0);

                flag_BodyColor = false;

                ColorPickeForBody.gameObject.SetActive(true);
                ColorPickeForBody.gameObject.GetComponent<Animator>().enabled = true;
                ColorPickeForBody.gameObject.GetComponent<Animator>().Play("ColorPickerEnableAnim");
                // Starts the picker at the bike's saved colour.
                ColorPickeForBody.Setup(AllBike[bikeIndex].Default_BodyColor);

            }
            else
            {

                // Closing reverts the preview; only CLickOnColorPurchase_Yes keeps a new colour.
                BackButtonEvent = CliconBack;

                SetBikeBodyColor();
                SelectedBtnImg[1].color = new Color(1, 1, 1, 0);
                NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");

                flag_BodyColor = true;

                ColorPickeForBody.gameObject.GetComponent<Animator>().Play("ColorPickerDisableAnim");

            }
        }

    }

    /// <summary>
    /// Toggles the gloves tab. Opening retracts a pending buy button, reloads the saved glove
    /// choice, closes the upgrade and colour tabs, and makes this method the Escape handler.
    /// </summary>
    public void ClickOnGloves()
    {
        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            if (flag_Gloves)
            {

                BackButtonEvent = ClickOnGloves;

                // The panel's first child three levels down is moved to (0, −25) on each opening.
                GlovesPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -25);
                // A buy button left open by an earlier preview is animated out before the saved
                // choice is restored.
                if (AllGloves[SelectedGlovesIndex].buyFlag)
                {

                    AllGloves[SelectedGlovesIndex].buyFlag = false;
                    AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().enabled = true;
                    AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().Play("GlovesBuyBtnDisable");

                }


                // Re-read from PlayerPrefs so a glove previewed but not bought is replaced by the
                // last owned choice.
                SelectedGlovesIndex = PlayerPrefs.GetInt("GlovesIndex", 0);

                SetGloves(SelectedGlovesIndex);


                // Closing the upgrade or colour tab here also plays the arrows' enable animation.
                if (!flag_upgradePanel)
                {

                    flag_upgradePanel = true;
                    NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");
                    BikeUpgradedPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");
                }


                if (!flag_BodyColor)
                {
                    flag_BodyColor = true;
                    NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");
                    ColorPickeForBody.gameObject.GetComponent<Animator>().Play("ColorPickerDisableAnim");
                }

                SelectedBtnImg[0].color = new Color(1, 1, 1, 0);
                SelectedBtnImg[1].color = new Color(1, 1, 1, 0);
                SelectedBtnImg[2].color = new Color(1, 1, 1, 1);

                GlovesPanel.GetComponent<Animator>().enabled = true;
                GlovesPanel.GetComponent<Animator>().Play("BikeUpgradePanelEnableAnim");

                flag_Gloves = false;
            }
            else
            {

                BackButtonEvent = CliconBack;

                SelectedBtnImg[2].color = new Color(1, 1, 1, 0);
                GlovesPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");
                flag_Gloves = true;
            }
        }
    }

    /// <summary>
    /// Escape also receives the Android back key in Unity.
    /// </summary>
    void Update()
    {

        // BackButtonEvent is assigned in Start before Update first runs, and no assignment in this
        // class sets it to null.
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            BackButtonEvent();
        }


    }

    /// <summary>
    /// Opens way selection from the start screen (obj 0) or the showroom (any other value), after
    /// closing the Play Games panel and any open tab. A colour tab left open is closed with the
    /// saved colour restored.
    /// </summary>
    public void ClickOnStart(int obj)
    {

        if (backBtn_flag)
        {

            // Saves the bike on show as the selection. The showroom button is bound to this method
            // only while an owned bike is shown.
            PlayerPrefs.SetInt("SelectedBike", bikeIndex);

            SoundMAnager.instance.BtnSoundPlay();

            // The Play Games panel is closed first so it is not left open behind way selection.
            if (!playGames_flag)
            {

                playGames_flag = true;
                PlayGames_Panel.GetComponent<Animator>().Play("PlayGamesPanelDisable");
            }


            if (!flag_upgradePanel)
            {

                NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");
                BikeUpgradedPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                flag_upgradePanel = true;

            }


            if (!flag_BodyColor)
            {

                SetBikeBodyColor();
                NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");


                flag_BodyColor = true;
                ColorPickeForBody.gameObject.GetComponent<Animator>().Play("ColorPickerDisableAnim");

            }


            if (!flag_Gloves)
            {

                GlovesPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                flag_Gloves = true;

            }

            SelectedBtnImg[0].color = new Color(1, 1, 1, 0);
            SelectedBtnImg[1].color = new Color(1, 1, 1, 0);
            SelectedBtnImg[2].color = new Color(1, 1, 1, 0);


            // The showroom view is marked inactive while way and city selection are shown.
            ShowRoomCamera_flag = false;

            // The origin tag decides where back from way selection returns: the start screen for
            // 0, the showroom otherwise.
            if (obj == 0)
            {

                BackBtnEvent = "WaySelectionFromStart";
                selectPlay = 0;

            }
            else
            {
                BackBtnEvent = "WaySelection";
                selectPlay = 1;
            }

            // From here on Escape runs CliconBack, which reads BackBtnEvent.
            BackButtonEvent = CliconBack;

            // The fade background and the way panel animate in over the current screen, which
            // stays in place behind them.
            SelectionBG.GetComponent<Animator>().enabled = true;
            SelectionBG.GetComponent<Animator>().Play("CitySelectionFadeEnable");

            WaySelectionPanel.GetComponent<Animator>().enabled = true;
            WaySelectionPanel.GetComponent<Animator>().Play("CitySelectionPanelEnable");

            if (!flag_BodyColor)
            {

                flag_BodyColor = true;

                ColorPickeForBody.transform.parent.gameObject.SetActive(false);
                Color col = AllBike[bikeIndex].BodyParts[0].GetComponent<Renderer>().sharedMaterial.color;


                AllBike[bikeIndex].Default_BodyColor = col;
                PlayerPrefs.SetString("Bike_" + AllBike[bikeIndex].Bike_id + "_Body_Color", col.r + " " + col.g + " " + col.b + " " + col.a);


            }

        }

    }

    /// <summary>
    /// Loads the given build index asynchronously and updates the percent label. Yielding the
    /// isDone bool waits one frame per pass. Unity reports progress up to about 0.9 while loading,
    /// so the label typically stops near 90% before the switch.
    /// </summary>
    IEnumerator LoadALevel(int buildIndex)
    {
        // Scene activation is left at its default, so the scene switches as soon as loading ends.
        async = SceneManager.LoadSceneAsync(buildIndex);



        // The label updates once per frame.
        while (!async.isDone)
        {

            LoadingText.text = ((async.progress * 100).ToString("0")) + "%";

            yield return async.isDone;
        }

    }

    /// <summary>
    /// Measures frames per real-time second over each frequency-second window and stores the text
    /// in fps. For example, 58 frames in 1.02 s gives "FPS: 57".
    /// </summary>
    private IEnumerator FPS()
    {
        for (; ; )
        {


            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // realtimeSinceStartup ignores timeScale, so a paused game still gets a true rate.
            fps = string.Format("FPS: {0}", Mathf.RoundToInt(frameCount / timeSpan));





        }
    }

    /// <summary>
    /// Moves the mode outline from the previous choice to obj; obj must be a valid AllWay index.
    /// </summary>
    public void WaySelection(int obj)
    {

        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            AllWay[WaySlectionIndex].OutLine.SetActive(false);

            WaySlectionIndex = obj;

            AllWay[WaySlectionIndex].OutLine.SetActive(true);
        }

    }

    /// <summary>
    /// Commits the chosen mode and slides from way selection to city selection.
    /// </summary>
    public void ClickOnWaySelectionNExtBtn()
    {

        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            BackBtnEvent = "CitySelection";
            BackButtonEvent = CliconBack;

            // Constant.GameMode holds the index of the outlined mode button.
            Constant.GameMode = WaySlectionIndex;

            WaySelectionPanel.GetComponent<Animator>().Play("CitySelectionPanelDisable");
            CitySelectionPanel.GetComponent<Animator>().enabled = true;
            CitySelectionPanel.GetComponent<Animator>().Play("CitySelectionPanelEnable");
        }

    }

    /// <summary>
    /// Copies the bike on show into Constant and starts loading. Derived values, for example:
    /// acceleration 60 gives a limit of 19.8 and a boost of 29.7; braking 40 gives 100; handling 50
    /// gives 20; BoosLimit grows 20 per bike index, so index 2 gets 60.
    /// </summary>
    public void ClickOnPlay()
    {

        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();
            
			print("game mode............................................................................."+Constant.GameMode);
			
            Constant.CitySelection = CitySlectionIndex;

            // Boost is fixed at 1.5 times the acceleration limit.
            Constant.AccelarationLimit = AllBike[bikeIndex].Bike_Accelaration_Upgraded * 0.33f;
            Constant.BoostSpeed = Constant.AccelarationLimit * 1.5f;


            // Braking and handling use fixed factors of 2.5 and 0.4.
            Constant.BreakLimit = AllBike[bikeIndex].Bike_Braking_Upgraded * 2.5f;
            Constant.HandlingLimit = AllBike[bikeIndex].Bike_Handling_Upgraded*0.4f;
            Constant.maxBikeSpeed = AllBike[bikeIndex].Bike_MaxSpeed_Upgraded;

            // Depends on the bike's position in AllBike, not on its stats.
            Constant.BoosLimit = (bikeIndex + 1) * 20;

            Constant.bikeIndex = bikeIndex;


            Constant.Camera_Height = AllBike[bikeIndex].Camera_Height;
            Constant.Camera_Offset = AllBike[bikeIndex].Camera_Offset;
            Constant.Camera_Distance = AllBike[bikeIndex].Camera_Distance;
            Constant.Camera_x_angle = AllBike[bikeIndex].Camera_x_angle;


            // Uses the saved glove index, not SelectedGlovesIndex, so a glove only previewed in
            // the shop is not taken into the game.
            Constant.GlovesSprite = AllGloves[PlayerPrefs.GetInt("GlovesIndex", 0)].gloves;


            Constant.BikeBodyColor = AllBike[bikeIndex].Default_BodyColor;


            // Example: a combo multiplier of 3 gives 450 + 450 = 900.
            Constant.MaxComboVal = 450 + (AllBike[bikeIndex].ComboMultiplier * 150);

            // The loading screen covers the menu while the ad and scene load run.
            LoadingScreen.SetActive(true);

            SoundMAnager.instance.ShowRoomBackGround.Stop();

            // Escape does nothing from here on, so it cannot reopen menus mid-load.
            BackButtonEvent = () => { };

            StartCoroutine(waitforSceneLoad());
        }
    }

    /// <summary>
    /// After 0.1 s: with ads on and an interstitial loaded, shows it and loads at once. With no
    /// interstitial ready, starts a connectivity check, requests one when allowed and hands over to
    /// waitForInterstitial. With ads removed, loads directly. Build index 2 is loaded on every
    /// path.
    /// </summary>
    IEnumerator waitforSceneLoad()
    {

        yield return new WaitForSeconds(0.1f);

        // "Ads" 0 means ads have not been removed.
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {


            if (GoogleMobileAdsDemoScript.instance.interstitial.IsLoaded())
            {

                GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                StartCoroutine(LoadALevel(2));
            }
            else
            {
                // Starts the ad script's connectivity check, whose result waitForInterstitial
                // reads through check_internetConnection.
                StartCoroutine(GoogleMobileAdsDemoScript.instance.CheckInternetConnection());

                if (GoogleMobileAdsDemoScript.instance.interstitial_flag)
                {
                    GoogleMobileAdsDemoScript.instance.RequestInterstitial();
                }

                StartCoroutine(waitForInterstitial());
            }
        }
        else
        {

            StartCoroutine(LoadALevel(2));

        }





    }

    /// <summary>
    /// Polls once a second. It shows the ad and loads as soon as one is ready, or loads without it
    /// after the fourth failed poll or when the ad script reports no connection. With a connection
    /// and no ad, the scene loads after about 4 s.
    /// </summary>
    IEnumerator waitForInterstitial()
    {
        int failedCounter = 0;

        while (true)

        {
            yield return new WaitForSeconds(1);

            if (!GoogleMobileAdsDemoScript.instance.interstitial.IsLoaded())
            {
                failedCounter++;
            }
            else
            {
                GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                StartCoroutine(LoadALevel(2));
                break;
            }


            // failedCounter reaches 4 on the fourth poll; a false connection flag can end the wait
            // after the first poll.
            if (failedCounter > 3 || !GoogleMobileAdsDemoScript.instance.check_internetConnection)
            {
                StartCoroutine(LoadALevel(2));
                break;
            }




        }

    }

    /// <summary>
    /// Buys the selected city: level check first, then coins. On success the city is saved under
    /// "City_" plus its index and Play switches to the play handler at once.
    /// </summary>
    public void ClickOnCityBuy()
    {

        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            // Compared against the float level, as in the upgrades.
            if (PlayerPrefs.GetFloat("level", 1) >= AllCity[CitySlectionIndex].RequireLevel)
            {

                if (PlayerPrefs.GetInt("Coin_", 0) >= AllCity[CitySlectionIndex].RequireCoin)
                {

                    // Updated in memory and in PlayerPrefs, so CitySlection treats the city as
                    // owned without a reload.
                    AllCity[CitySlectionIndex].Lock = 1;

                    PlayerPrefs.SetInt("City_" + CitySlectionIndex, 1);

                    int value = PlayerPrefs.GetInt("Coin_", 0);

                    value = value - AllCity[CitySlectionIndex].RequireCoin;

                    PlayerPrefs.SetInt("Coin_", value);

                    CoinText.text = value.ToString();

                    // Play now starts a game with this city, which needs no second tap on the
                    // city.
                    PlayBtnOnCitySelection.GetComponent<Image>().sprite = BtnSprite[0];
                    PlayBtnOnCitySelection.GetComponent<Button>().onClick.RemoveAllListeners();
                    PlayBtnOnCitySelection.GetComponent<Button>().onClick.AddListener(ClickOnPlay);

                    AllCity[CitySlectionIndex].LockObj.SetActive(false);
                    AllCity[CitySlectionIndex].RequireLevelObj.SetActive(false);

                }
                else
                {
                    OpenNotEnoughCoinPanel();
                }
            }
            else
            {

                OpenNotEnoughLevelPanel(AllCity[CitySlectionIndex].RequireLevel);

            }
        }

    }

    /// <summary>
    /// Buys the bike on show: level check, then coins. On success it is marked owned under
    /// "Bike_Lock_" plus its index, and the action button becomes start. The bike is saved as the
    /// selection later, by ClickOnStart or by browsing.
    /// </summary>
    public void ClickOnBikeBuy()
    {
        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            // Compared against the float level.
            if (PlayerPrefs.GetFloat("level", 1) >= AllBike[bikeIndex].Require_Level)
            {

                if (PlayerPrefs.GetInt("Coin_", 0) >= AllBike[bikeIndex].Require_Coin)
                {

                    AllBike[bikeIndex].Lock = 1;

                    // Keyed by array index, the same key SetAllBike reads.
                    PlayerPrefs.SetInt("Bike_Lock_" + bikeIndex, 1);

                    int value = PlayerPrefs.GetInt("Coin_", 0);

                    value = value - AllBike[bikeIndex].Require_Coin;

                    PlayerPrefs.SetInt("Coin_", value);

                    CoinText.text = value.ToString();


                    BtnPanel_ShowRoom.SetActive(true);
                    RequireCoinPanel_ShowRoom.SetActive(false);
                    NextBtnOn_ShowRoom.transform.GetChild(0).GetComponent<Image>().sprite = BtnSprite[2];
                    NextBtnOn_ShowRoom.GetComponent<Button>().onClick.RemoveAllListeners();
                    NextBtnOn_ShowRoom.GetComponent<Button>().onClick.AddListener(delegate { ClickOnStart(1); });


                    // Reads 1 when unset, so the first purchase makes it 2.
                    int totalBikeBuy = PlayerPrefs.GetInt("TotalBikeBuy", 1);

                    totalBikeBuy = totalBikeBuy + 1;

                    PlayerPrefs.SetInt("TotalBikeBuy", totalBikeBuy);

                    // Achievements unlock when the count reaches exactly 3, 4 and 5; later
                    // purchases unlock nothing here.
                    switch (totalBikeBuy)
                    {

                        case 3:
                            PlayGamesHandler.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_1");
                            break;
                        case 4:
                            PlayGamesHandler.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_2");
                            break;

                        case 5:
                            PlayGamesHandler.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID_3");
                            break;

                    }

                }
                else
                {
                    OpenNotEnoughCoinPanel();
                }
            }
            else
            {

                OpenNotEnoughLevelPanel(AllBike[bikeIndex].Require_Level);
            }
        }

    }


    /// <summary>
    /// Moves the city outline to obj and binds Play to buying for a locked city or to playing for
    /// an owned one, swapping the button sprite to match.
    /// </summary>
    public void CitySlection(int obj)
    {
        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            AllCity[CitySlectionIndex].OutLine.SetActive(false);

            CitySlectionIndex = obj;

            AllCity[CitySlectionIndex].OutLine.SetActive(true);


            // Lock 0 means the city is not bought.
            if (AllCity[CitySlectionIndex].Lock == 0)
            {
                PlayBtnOnCitySelection.GetComponent<Image>().sprite = BtnSprite[1];
                PlayBtnOnCitySelection.GetComponent<Button>().onClick.RemoveAllListeners();
                PlayBtnOnCitySelection.GetComponent<Button>().onClick.AddListener(ClickOnCityBuy);
            }
            else
            {

                PlayBtnOnCitySelection.GetComponent<Image>().sprite = BtnSprite[0];
                PlayBtnOnCitySelection.GetComponent<Button>().onClick.RemoveAllListeners();
                PlayBtnOnCitySelection.GetComponent<Button>().onClick.AddListener(ClickOnPlay);

            }
        }
    }

    /// <summary>
    /// Opens the showroom from the start screen: closes the Play Games panel, repaints the saved
    /// colour, turns off the second camera, shows the arrows and swaps the bottom panels.
    /// </summary>
    public void ClickOnShowRoom()
    {

        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            BackButtonEvent = CliconBack;


            if (!playGames_flag)
            {

                playGames_flag = true;
                PlayGames_Panel.GetComponent<Animator>().Play("PlayGamesPanelDisable");
            }

            SelectedBtnImg[0].color = new Color(1, 1, 1, 0);
            SelectedBtnImg[1].color = new Color(1, 1, 1, 0);
            SelectedBtnImg[2].color = new Color(1, 1, 1, 0);

            SetBikeBodyColor();

            // Marks the showroom view active; ClickOnStart and CliconBack clear it again.
            ShowRoomCamera_flag = true;

            // Turned back on by CliconBack when the showroom closes.
            SecondCamera.SetActive(false);

            NextPreviousBtnPanel.GetComponent<Animator>().enabled = true;
            NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");


            // Tells CliconBack and CloseStore that the showroom is the current layer.
            BackBtnEvent = "ShowRoomOpen";

            BottomPanel_StartScreen.GetComponent<Animator>().enabled = true;
            BottomPanel_StartScreen.GetComponent<Animator>().Play("BottomPanelDisAbleAnim");

            BottomPanel_ShowRoom.GetComponent<Animator>().enabled = true;
            BottomPanel_ShowRoom.GetComponent<Animator>().Play("BottomPanelEnAbleAnim");
        }
    }

    /// <summary>
    /// Re-enables taps 0.2 s after a back action, once the transition animations have started.
    /// </summary>
    IEnumerator WaitForBackFlagtrue()
    {
        yield return new WaitForSeconds(0.2f);
        backBtn_flag = true;
    }

    /// <summary>
    /// Handles back for the layer named in BackBtnEvent. From the showroom it restores the saved
    /// bike if a locked one is on show, closes tabs, resets the showroom camera and shows the
    /// start-screen model. From city selection it returns to way selection, and from way selection
    /// to its origin. From the exit panel it calls ClickOnNo_Exit. Otherwise it closes the Play
    /// Games panel or opens the exit panel.
    /// </summary>
    public void CliconBack()
    {

        SoundMAnager.instance.BtnSoundPlay();

        // Blocks taps on the gated buttons until WaitForBackFlagtrue runs.
        backBtn_flag = false;

        StartCoroutine(WaitForBackFlagtrue());

        if (BackBtnEvent == "ShowRoomOpen")
        {

            BackButtonEvent = ExitScreenEnable;

            // A locked bike on show is swapped for the saved one; an owned bike on show is already
            // saved by NextBike or PreviousBike and stays.
            if (AllBike[bikeIndex].Lock == 0)
            {

                bikeIndex = PlayerPrefs.GetInt("SelectedBike", 0);

                for (int i = 0; i < AllBike.Length; i++)
                {
                    if (i == bikeIndex)
                    {

                        AllBike[i].BikeObj.SetActive(true);

                    }
                    else
                    {
                        AllBike[i].BikeObj.SetActive(false);
                    }


                }

                // The restored bike is owned, so the action button is bound to start again.
                BtnPanel_ShowRoom.SetActive(true);
                RequireCoinPanel_ShowRoom.SetActive(false);
                NextBtnOn_ShowRoom.transform.GetChild(0).GetComponent<Image>().sprite = BtnSprite[2];
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.RemoveAllListeners();
                NextBtnOn_ShowRoom.GetComponent<Button>().onClick.AddListener(delegate { ClickOnStart(1); });

            }


            // Each open tab is animated out before the showroom closes.
            if (!flag_upgradePanel)
            {

                BikeUpgradedPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                flag_upgradePanel = true;

            }


            if (!flag_BodyColor)
            {


                flag_BodyColor = true;
                ColorPickeForBody.gameObject.GetComponent<Animator>().Play("ColorPickerDisableAnim");

            }


            if (!flag_Gloves)
            {

                GlovesPanel.GetComponent<Animator>().Play("BikeUpgradePanelDisableAnim");

                flag_Gloves = true;

            }


            // Leaving the showroom: the camera rotation is reset to identity and the layer tag
            // cleared.
            ShowRoomCamera_flag = false;

            // The start screen then opens from a neutral camera angle.
            ShowRoomCamera.transform.rotation = Quaternion.Euler(0, 0, 0);

            BackBtnEvent = string.Empty;

            SecondCamera.SetActive(true);

            NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnDisableAnim");

            // Plays the start-screen bike animation each time the showroom closes.
            StartBike.GetComponent<Animator>().Play("startBikeAnim");

            BottomPanel_ShowRoom.GetComponent<Animator>().enabled = true;
            BottomPanel_ShowRoom.GetComponent<Animator>().Play("BottomPanelDisAbleAnim");

            BottomPanel_StartScreen.GetComponent<Animator>().enabled = true;
            BottomPanel_StartScreen.GetComponent<Animator>().Play("BottomPanelEnAbleAnim");

            print("bikeIndex.............." + bikeIndex);

            // startBike and AllBike share indices; only the start model for bikeIndex is shown,
            // painted with that bike's saved colour.
            for (int k = 0; k < startBike.Length; k++)
            {
                if (k == bikeIndex)
                {

                    startBike[k].Bike.SetActive(true);

                    for (int i = 0; i < startBike[bikeIndex].BodyParts.Length; i++)
                    {

                        startBike[k].BodyParts[i].SendMessage("OnSetColor", AllBike[k].Default_BodyColor, SendMessageOptions.DontRequireReceiver);
                    }

                }
                else
                {
                    startBike[k].Bike.SetActive(false);
                }


            }


        }

        else if (BackBtnEvent == "CitySelection")
        {


            // Restores the origin tag that ClickOnStart set, so the next back from way selection
            // returns to the right screen.
            if (selectPlay == 0)
            {

                BackBtnEvent = "WaySelectionFromStart";

            }
            else
            {

                BackBtnEvent = "WaySelection";

            }

            CitySelectionPanel.GetComponent<Animator>().Play("CitySelectionPanelDisable");
            WaySelectionPanel.GetComponent<Animator>().Play("CitySelectionPanelEnable");

        }

        else if (BackBtnEvent == "WaySelection")
        {

            // Way selection opened from the showroom returns to it; the showroom UI stayed in
            // place behind the panel.
            ShowRoomCamera_flag = true;
            BackBtnEvent = "ShowRoomOpen";
            WaySelectionPanel.GetComponent<Animator>().Play("CitySelectionPanelDisable");
            SelectionBG.GetComponent<Animator>().Play("CitySelectionFadeDisable");

        }

        else if (BackBtnEvent == "WaySelectionFromStart")
        {

            // Way selection opened from the start screen returns there, and Escape opens the exit
            // panel again.
            BackBtnEvent = string.Empty;
            BackButtonEvent = ExitScreenEnable;

            WaySelectionPanel.GetComponent<Animator>().Play("CitySelectionPanelDisable");
            SelectionBG.GetComponent<Animator>().Play("CitySelectionFadeDisable");

        }

        else if (BackBtnEvent == "ExitScreenOpen")
        {

            // Back while the exit panel is open calls ClickOnNo_Exit, which quits the application.
            BackBtnEvent = string.Empty;

            BackButtonEvent = ExitScreenEnable;

            ClickOnNo_Exit();

        }
        else if (!playGames_flag)
        {

            // With no layer tag and the Play Games panel open, back closes that panel only.
            BackBtnEvent = string.Empty;
            BackButtonEvent = ExitScreenEnable;
            playGames_flag = true;

            PlayGames_Panel.GetComponent<Animator>().Play("PlayGamesPanelDisable");

        }
        else
        {

            // Nothing is open, so back opens the exit panel. ExitScreenEnable then replaces the
            // handler set on the next line with ClickOnRateUsDisable.
            BackBtnEvent = "ExitScreenOpen";
            BackButtonEvent = ClickOnNo_Exit;
            ExitScreenEnable();
        }
    }

    /// <summary>
    /// Closes the exit panel and forwards go to ClickOnMoreBtn, which disables it until a
    /// connectivity check finishes and then opens a store URL if online.
    /// </summary>
    public void ClickOnYes_Exit(GameObject go)
    {
        SoundMAnager.instance.BtnSoundPlay();

        BackButtonEvent = ExitScreenEnable;
        BackBtnEvent = string.Empty;

        ExitPanelBack.GetComponent<Animator>().enabled = true;
        ExitPanelBack.GetComponent<Animator>().Play("BackImageFadeDisable");
        ExitPanel.GetComponent<Animator>().enabled = true;
        ExitPanel.GetComponent<Animator>().Play("ExitPanelDisable");

        // go must carry a Button, since ClickOnMoreBtn toggles its interactable state.
        ClickOnMoreBtn(go);

    }

    /// <summary>
    /// Opens the exit panel with the rate-us row reset. The previously chosen emoji label goes back
    /// to grey at y 10, the highlight is hidden, and the next pick counts as the first. Escape then
    /// closes the panel through ClickOnRateUsDisable.
    /// </summary>
    public void ExitScreenEnable()
    {

        // Uses SelectedEmoji_index from the previous opening, which is 0 before any pick.
        EmojiText[SelectedEmoji_index].GetComponent<Text>().color = new Color32(118, 118, 118, 255);
        EmojiText[SelectedEmoji_index].GetComponent<RectTransform>().anchoredPosition = new Vector2(EmojiText[SelectedEmoji_index].GetComponent<RectTransform>().anchoredPosition.x, 10);

        SelectedEmoji.enabled = false;
        SelectEmoji_flag = true;



        // Assigned after any handler the caller set, so this is what Escape runs while the panel
        // is open.
        BackButtonEvent = ClickOnRateUsDisable;


        BackBtnEvent = "ExitScreenOpen";

        // The backdrop button is live only while the panel is shown; ClickOnRateUsDisable turns it
        // off.
        ExitPanelBack.GetComponent<Button>().interactable = true;
        ExitPanelBack.GetComponent<Animator>().enabled = true;
        ExitPanelBack.GetComponent<Animator>().Play("BackImageFadeEnable");

        ExitPanel.GetComponent<Animator>().enabled = true;
        ExitPanel.GetComponent<Animator>().Play("ExitPanelEnable");


    }

    /// <summary>
    /// Quits after the click sound; Application.Quit has no effect in the editor.
    /// </summary>
    public void ClickOnNo_Exit()
    {

        SoundMAnager.instance.BtnSoundPlay();
        Application.Quit();
    }

    /// <summary>
    /// Closes the exit panel without quitting and returns Escape to reopening it.
    /// </summary>
    public void ClickOnRateUsDisable()
    {


        // Turns off the backdrop button that ExitScreenEnable turned on.
        ExitPanelBack.GetComponent<Button>().interactable = false;

        BackButtonEvent = ExitScreenEnable;

        BackBtnEvent = string.Empty;

        ExitPanelBack.GetComponent<Animator>().enabled = true;
        ExitPanelBack.GetComponent<Animator>().Play("BackImageFadeDisable");
        ExitPanel.GetComponent<Animator>().enabled = true;
        ExitPanel.GetComponent<Animator>().Play("ExitPanelDisable");
    }

    /// <summary>
    /// Handles a tap on glove OBJ. A locked glove becomes a preview: the outline moves, its buy
    /// button animates in and buyFlag marks it, but nothing is saved. An owned glove is saved as
    /// GlovesIndex at once. Any previous pending buy button is retracted first. Tapping the current
    /// selection does nothing.
    /// </summary>
    public void GlovesSelection(int OBJ)
    {

        if (backBtn_flag)
        {
            // Re-tapping the current glove is ignored, including a previewed one whose buy button
            // is already showing.
            if (SelectedGlovesIndex != OBJ)
            {

                SoundMAnager.instance.BtnSoundPlay();

                // 0 means not bought.
                if (AllGloves[OBJ].LockOrUnLock == 0)
                {

                    AllGloves[SelectedGlovesIndex].OutLine.SetActive(false);

                    // Only one buy button is shown at a time.
                    if (AllGloves[SelectedGlovesIndex].buyFlag)
                    {

                        AllGloves[SelectedGlovesIndex].buyFlag = false;
                        AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().enabled = true;
                        AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().Play("GlovesBuyBtnDisable");

                    }

                    SelectedGlovesIndex = OBJ;

                    AllGloves[SelectedGlovesIndex].buyFlag = true;

                    AllGloves[SelectedGlovesIndex].OutLine.SetActive(true);
                    AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().enabled = true;
                    AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().Play("GlovesBuyBtnEnable");
                }
                else
                {
                    // Owned glove: no buy button, and the choice takes effect immediately.
                    AllGloves[SelectedGlovesIndex].OutLine.SetActive(false);

                    if (AllGloves[SelectedGlovesIndex].buyFlag)
                    {

                        AllGloves[SelectedGlovesIndex].buyFlag = false;
                        AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().enabled = true;
                        AllGloves[SelectedGlovesIndex].BuyBtn.GetComponent<Animator>().Play("GlovesBuyBtnDisable");

                    }

                    SelectedGlovesIndex = OBJ;

                    AllGloves[SelectedGlovesIndex].OutLine.SetActive(true);

                    // Saved at once, so ClickOnPlay and ClickOnGloves use this glove.
                    PlayerPrefs.SetInt("GlovesIndex", SelectedGlovesIndex);

                }
            }
        }

    }

    /// <summary>
    /// Buys glove OBJ when the balance covers its price (equal is enough). It saves the glove as
    /// unlocked and as the selection, marks its row "DONE" and retracts its buy button. Unlike most
    /// handlers here it does not check backBtn_flag or play the click sound before the check.
    /// </summary>
    public void CLickOn_Buy_Gloves(int OBJ)
    {
        if (AllGloves[OBJ].RequireCoin <= PlayerPrefs.GetInt("Coin_", 0))
        {
            SoundMAnager.instance.BikeCustomizeSound_play();

            // Updated in memory and in PlayerPrefs so GlovesSelection treats it as owned right
            // away.
            AllGloves[OBJ].LockOrUnLock = 1;

            PlayerPrefs.SetInt("Gloves_Unlock_" + OBJ, 1);

            int value = PlayerPrefs.GetInt("Coin_", 0);

            value = value - AllGloves[OBJ].RequireCoin;

            PlayerPrefs.SetInt("Coin_", value);

            CoinText.text = value.ToString();

            AllGloves[OBJ].CoinText.text = "DONE";

            AllGloves[OBJ].BuyText.gameObject.SetActive(false);

            AllGloves[OBJ].Lock.SetActive(false);
            // The bought glove becomes the one ClickOnPlay uses.
            PlayerPrefs.SetInt("GlovesIndex", OBJ);
            AllGloves[OBJ].buyFlag = false;
            AllGloves[OBJ].BuyBtn.GetComponent<Animator>().enabled = true;
            AllGloves[OBJ].BuyBtn.GetComponent<Animator>().Play("GlovesBuyBtnDisable");
        }
        else
        {
            OpenNotEnoughCoinPanel();
        }

    }

    /// <summary>
    /// Shows the shared popup in its coin form. Yes leads to the store, and No is anchored and
    /// pivoted at the bottom-left corner, then placed at (80, 20). Escape runs
    /// ClickOnNo_EnoughCoin.
    /// </summary>
    public void OpenNotEnoughCoinPanel()
    {

        BackButtonEvent = ClickOnNo_EnoughCoin;

        NotEnoughCoinPanel_Text.text = "Sorry, you don't have enough coin for this item. Would you like to visit coin store?";

        NotEnoughCoinPAnel_Yes_Btn.gameObject.SetActive(true);
        NotEnoughCoinPAnel_No_Btn.gameObject.SetActive(true);

        // Sprite 3 marks the No button in the coin variant.
        NotEnoughCoinPAnel_No_Btn.GetComponent<Image>().sprite = BtnSprite[3];


        // Anchor, pivot and position are all set each time because the level variant moves the
        // same button to the centre.
        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().pivot = new Vector2(0, 0);

        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, 20);

        PopUpBackImage.GetComponent<Animator>().enabled = true;
        PopUpBackImage.GetComponent<Animator>().Play("BackImageFadeEnable");
        NotEnoughCoinPanel.GetComponent<Animator>().enabled = true;
        NotEnoughCoinPanel.GetComponent<Animator>().Play("PopUpEnableAnim");

    }

    /// <summary>
    /// Reuses the same popup for a level shortfall: Yes is hidden and No is centred at the bottom.
    /// For example, obj 12 reads "Minimum require level 12 for this upgrade." Bike and city
    /// purchases use this message as well.
    /// </summary>
    public void OpenNotEnoughLevelPanel(int obj)
    {

        BackButtonEvent = ClickOnNo_EnoughCoin;

        NotEnoughCoinPanel_Text.text = "Minimum require level " + obj + " for this upgrade.";

        NotEnoughCoinPAnel_Yes_Btn.gameObject.SetActive(false);
        NotEnoughCoinPAnel_No_Btn.gameObject.SetActive(true);
        NotEnoughCoinPAnel_No_Btn.GetComponent<Image>().sprite = BtnSprite[4];

        // Anchors and pivot at (0.5, 0) centre the button horizontally, 20 units above the bottom
        // edge.
        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0);
        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);

        NotEnoughCoinPAnel_No_Btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 20);

        PopUpBackImage.GetComponent<Animator>().enabled = true;
        PopUpBackImage.GetComponent<Animator>().Play("BackImageFadeEnable");
        NotEnoughCoinPanel.GetComponent<Animator>().enabled = true;
        NotEnoughCoinPanel.GetComponent<Animator>().Play("PopUpEnableAnim");

    }

    /// <summary>
    /// Closes the popup and hands Escape back to whichever tab is open, checked in the order
    /// upgrade, colour, gloves, or to CliconBack when none is.
    /// </summary>
    public void ClickOnNo_EnoughCoin()
    {
        SoundMAnager.instance.BtnSoundPlay();

        // The tab flags are false while that tab is open.
        if (!flag_upgradePanel)
        {

            BackButtonEvent = ClickOnBikeUpgrade;


        }
        else if (!flag_BodyColor)
        {

            BackButtonEvent = ClickOnBodyColor;


        }
        else if (!flag_Gloves)
        {

            BackButtonEvent = ClickOnGloves;


        }
        else
        {

            BackButtonEvent = CliconBack;
        }

        // Both animators are re-enabled in case a panel turned them off.
        PopUpBackImage.GetComponent<Animator>().enabled = true;
        PopUpBackImage.GetComponent<Animator>().Play("BackImageFadeDisable");
        NotEnoughCoinPanel.GetComponent<Animator>().enabled = true;
        NotEnoughCoinPanel.GetComponent<Animator>().Play("PopUpDisableAnim");

    }

    /// <summary>
    /// Closes the popup and opens the store. CloseStore later picks the Escape handler from
    /// BackBtnEvent and the tab flags.
    /// </summary>
    public void ClickOnYes_EnoughCoin()
    {
        SoundMAnager.instance.BtnSoundPlay();
        PopUpBackImage.GetComponent<Animator>().Play("BackImageFadeDisable");
        NotEnoughCoinPanel.GetComponent<Animator>().Play("PopUpDisableAnim");

        // OpenStore sets Escape to CloseStore.
        OpenStore();
    }

    /// <summary>
    /// Close button of the colour tab. It has the same effect as the closing branch of
    /// ClickOnBodyColor: the saved colour is restored and the arrows come back.
    /// </summary>
    public void ClickOnClose_ColorPicker()
    {

        if (backBtn_flag)
        {

            BackButtonEvent = CliconBack;

            SoundMAnager.instance.BtnSoundPlay();

            SetBikeBodyColor();
            SelectedBtnImg[1].color = new Color(1, 1, 1, 0);
            NextPreviousBtnPanel.GetComponent<Animator>().Play("NextPreviousBtnEnableAnim");

            flag_BodyColor = true;

            ColorPickeForBody.gameObject.GetComponent<Animator>().Play("ColorPickerDisableAnim");

        }


    }

    /// <summary>
    /// Opens the colour purchase confirmation; Escape declines through CLickOnColorPurchase_No.
    /// </summary>
    public void ClickOnPurcase_Color()
    {

        if (backBtn_flag)
        {

            BackButtonEvent = CLickOnColorPurchase_No;

            PurchaseColor_Panel_Back.GetComponent<Animator>().enabled = true;
            PurchaseColor_Panel_Back.GetComponent<Animator>().Play("BackImageFadeEnable");
            PurchaseColor_Panel.GetComponent<Animator>().enabled = true;
            PurchaseColor_Panel.GetComponent<Animator>().Play("PopUpEnableAnim");
        }

    }

    /// <summary>
    /// Closes the confirmation, then charges a flat 250 coins and saves the colour now on the first
    /// body part as the bike's colour. For example, 1000 coins leave 750. With fewer than 250 coins
    /// the coin popup opens instead.
    /// </summary>
    public void CLickOnColorPurchase_Yes()
    {
        SoundMAnager.instance.BtnSoundPlay();

        PurchaseColor_Panel_Back.GetComponent<Animator>().Play("BackImageFadeDisable");
        PurchaseColor_Panel.GetComponent<Animator>().Play("PopUpDisableAnim");

        // The price is fixed at 250 for any colour and any bike.
        if (PlayerPrefs.GetInt("Coin_", 0) >= 250)
        {


            SoundMAnager.instance.BikeCustomizeSound_play();

            // The colour tab is still open, so Escape returns to closing it.
            BackButtonEvent = ClickOnBodyColor;

            // Disabled until the picker reports another change.
            PurchaseColor_btn.interactable = false;

            int value = PlayerPrefs.GetInt("Coin_", 0);

            value = value - 250;

            PlayerPrefs.SetInt("Coin_", value);

            CoinText.text = value.ToString();


            // The colour is read from the first body part only, so every part is assumed to carry
            // the same preview.
            Renderer rend = AllBike[bikeIndex].BodyParts[0].GetComponent<Renderer>();
            // Accessing .material gives this renderer its own material instance, and the
            // "_BaseColor" property is read from it.
            Color col = rend.material.GetColor("_BaseColor");


            print("AllBike [bikeIndex].Default_BodyColor ......." + AllBike[bikeIndex].Default_BodyColor);
            print("rend.material.color ......." + col);

            AllBike[bikeIndex].Default_BodyColor = col;
            // Saved as "r g b a", the format LoadBodyColor parses on the next start.
            PlayerPrefs.SetString("Bike_" + AllBike[bikeIndex].Bike_id + "_Body_Color", col.r + " " + col.g + " " + col.b + " " + col.a);


        }
        else
        {
            OpenNotEnoughCoinPanel();
        }
    }

    /// <summary>
    /// Declines the purchase and keeps the colour tab and its preview open.
    /// </summary>
    public void CLickOnColorPurchase_No()
    {

        BackButtonEvent = ClickOnBodyColor;

        PurchaseColor_Panel_Back.GetComponent<Animator>().Play("BackImageFadeDisable");
        PurchaseColor_Panel.GetComponent<Animator>().Play("PopUpDisableAnim");

    }

    /// <summary>
    /// Opens settings after closing the Play Games panel; Escape then closes settings.
    /// </summary>
    public void ClickOnSettingsBtn()
    {

        if (backBtn_flag)
        {
            SoundMAnager.instance.BtnSoundPlay();

            // CloseSettingPanel returns Escape to the exit panel.
            BackButtonEvent = CloseSettingPanel;

            if (!playGames_flag)
            {

                playGames_flag = true;
                PlayGames_Panel.GetComponent<Animator>().Play("PlayGamesPanelDisable");
            }


            settingPanelBack.GetComponent<Animator>().enabled = true;
            settingPanelBack.GetComponent<Animator>().Play("BackImageFadeEnable");
            SettingPanel.GetComponent<Animator>().enabled = true;
            SettingPanel.GetComponent<Animator>().Play("PopUpEnableAnim");
        }

    }

    /// <summary>
    /// Toggles "Sound" between 0 (on) and 1 (off). The click plays only when switching on, so
    /// turning sound off is silent.
    /// </summary>
    public void ClickOnSoundBtn()
    {


        // 0 is read as on, so an unset key means sound is on.
        if (PlayerPrefs.GetInt("Sound", 0) == 0)
        {
            PlayerPrefs.SetInt("Sound", 1);
            SoundOnOff_btn.GetComponent<Image>().sprite = BtnSprite[6];
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
            SoundOnOff_btn.GetComponent<Image>().sprite = BtnSprite[5];
            // Plays after the value is set back to 0.
            SoundMAnager.instance.BtnSoundPlay();
        }


    }

    /// <summary>
    /// Toggles "Music" between 0 (on, track playing) and 1 (off, track stopped); the click sound
    /// plays before the toggle either way.
    /// </summary>
    public void ClickOnMusicBtn()
    {
        SoundMAnager.instance.BtnSoundPlay();

        // 0, the default for an unset key, means the music is currently on.
        if (PlayerPrefs.GetInt("Music", 0) == 0)
        {

            SoundMAnager.instance.ShowRoomBackGround.Stop();
            PlayerPrefs.SetInt("Music", 1);
            MusicOnOff_btn.GetComponent<Image>().sprite = BtnSprite[6];
        }
        else
        {
            SoundMAnager.instance.ShowRoomBackGround.Play();
            PlayerPrefs.SetInt("Music", 0);
            MusicOnOff_btn.GetComponent<Image>().sprite = BtnSprite[5];
        }

    }

    /// <summary>
    /// Coin button: closes the Play Games panel, then opens the store.
    /// </summary>
    public void ClickOn_CoinBtn()
    {

        if (backBtn_flag)
        {

            SoundMAnager.instance.BtnSoundPlay();


            if (!playGames_flag)
            {

                playGames_flag = true;
                PlayGames_Panel.GetComponent<Animator>().Play("PlayGamesPanelDisable");
            }

            OpenStore();
        }
    }

    /// <summary>
    /// Opens the store; Escape closes it, and CloseStore decides what Escape does after that.
    /// </summary>
    public void OpenStore()
    {

        BackButtonEvent = CloseStore;

        Store_Panel_Back.GetComponent<Animator>().enabled = true;
        Store_Panel_Back.GetComponent<Animator>().Play("BackImageFadeEnable");
        Store_Panel.GetComponent<Animator>().enabled = true;
        Store_Panel.GetComponent<Animator>().Play("PopUpEnableAnim");
    }

    /// <summary>
    /// Closes the store and picks the next Escape handler by layer. In the showroom it is the open
    /// tab's toggle, or CliconBack when no tab is open. In way or city selection it is CliconBack,
    /// and anywhere else the exit panel.
    /// </summary>
    public void CloseStore()
    {

        // The same tab order as ClickOnNo_EnoughCoin: upgrade, colour, gloves.
        if (BackBtnEvent == "ShowRoomOpen")
        {

            if (!flag_upgradePanel)
            {

                BackButtonEvent = ClickOnBikeUpgrade;
            }
            else if (!flag_BodyColor)
            {

                BackButtonEvent = ClickOnBodyColor;
            }
            else if (!flag_Gloves)
            {

                BackButtonEvent = ClickOnGloves;
            }
            else
            {

                BackButtonEvent = CliconBack;
            }
        }
        else if (BackBtnEvent == "WaySelection" || BackBtnEvent == "WaySelectionFromStart" || BackBtnEvent == "CitySelection")
        {

            // Back from selection screens continues through CliconBack's layer handling.
            BackButtonEvent = CliconBack;

        }
        else
        {

            // Any other layer, including the start screen, returns Escape to the exit panel.
            BackButtonEvent = ExitScreenEnable;
        }



        Store_Panel_Back.GetComponent<Animator>().Play("BackImageFadeDisable");
        Store_Panel.GetComponent<Animator>().Play("PopUpDisableAnim");


    }

    /// <summary>
    /// Saves the control scheme from the settings dropdown; any option other than 0 is stored as 1.
    /// </summary>
    void DropdownValueChanged(Dropdown change)
    {
        SoundMAnager.instance.BtnSoundPlay();

        // A third option, if added, would also map to 1.
        if (change.value == 0)
        {

            Constant.Controle = 0;

            PlayerPrefs.SetInt("Controle", Constant.Controle);

        }
        else
        {

            Constant.Controle = 1;

            PlayerPrefs.SetInt("Controle", Constant.Controle);

        }

    }

    /// <summary>
    /// Closes settings and returns Escape to opening the exit panel.
    /// </summary>
    public void CloseSettingPanel()
    {

        SoundMAnager.instance.BtnSoundPlay();

        BackButtonEvent = ExitScreenEnable;

        settingPanelBack.GetComponent<Animator>().Play("BackImageFadeDisable");
        SettingPanel.GetComponent<Animator>().Play("PopUpDisableAnim");

    }

    /// <summary>
    /// Close button of the store: adds the click sound, then follows the same CloseStore path as
    /// Escape.
    /// </summary>
    public void DisableStorePanel()
    {
        SoundMAnager.instance.BtnSoundPlay();

        CloseStore();
    }

    /// <summary>
    /// Toggles the Play Games panel. While it is open, Escape calls this method again to close it.
    /// </summary>
    public void ClickOn_PlayGames()
    {

        if (backBtn_flag)
        {

            SoundMAnager.instance.BtnSoundPlay();

            // playGames_flag is true while the panel is closed.
            if (playGames_flag)
            {

                BackButtonEvent = ClickOn_PlayGames;

                playGames_flag = false;

                PlayGames_Panel.GetComponent<Animator>().enabled = true;
                PlayGames_Panel.GetComponent<Animator>().Play("PlayGamesPanelEnable");
            }
            else
            {

                BackButtonEvent = ExitScreenEnable;

                playGames_flag = true;
                PlayGames_Panel.GetComponent<Animator>().Play("PlayGamesPanelDisable");
            }

        }
    }

    /// <summary>
    /// Signs in or out of Play Games. Taps are ignored while authentication is already in progress.
    /// Signed in: signs out and relabels the button. Signed out: runs connectivity mode 2, which
    /// shows the HUD overlay and then either starts sign-in or shows a connection error.
    /// </summary>
    public void ClickOn_PlayGames_SignIN()
    {
        if (backBtn_flag)
        {

            // Returns before the click sound, so taps during authentication are silent.
            if (PlayGamesHandler.Instance.Authenticating)
            {
                return;
            }

            SoundMAnager.instance.BtnSoundPlay();

            if (PlayGamesHandler.Instance.Authenticated)
            {

                PlayGamesHandler.Instance.SignOut();

                playGames_Sign_inOut_BTntext.text = "SIGN IN";
            }
            else
            {

                // Sign-in starts only after the connectivity probe finishes without an error.
                StartCoroutine(checkInternetConnection(2));


            }
        }
    }

    /// <summary>
    /// Signed out: starts sign-in and does not open the board; the player taps again afterwards.
    /// Signed in: with ads on, an interstitial is requested before the leaderboard UI.
    /// </summary>
    public void ClickOn_LeaderBoard()
    {
        if (backBtn_flag)
        {

            // Uses Unity's Social local user for the signed-in check.
            if (!Social.localUser.authenticated)
            {

                PlayGamesHandler.Instance.Authenticate();
            }
            else
            {

                // "Ads" 0 means ads have not been removed.
                if (PlayerPrefs.GetInt("Ads", 0) == 0)
                {

                    GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                }

                SoundMAnager.instance.BtnSoundPlay();

                PlayGamesHandler.Instance.ShowLeaderboardUI();
            }
        }

    }

    /// <summary>
    /// Same flow as ClickOn_LeaderBoard, opening the achievements UI instead.
    /// </summary>
    public void ClickOn_Achievement()
    {
        if (backBtn_flag)
        {

            if (!Social.localUser.authenticated)
            {

                PlayGamesHandler.Instance.Authenticate();
            }
            else
            {
                if (PlayerPrefs.GetInt("Ads", 0) == 0)
                {

                    GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                }

                SoundMAnager.instance.BtnSoundPlay();

                PlayGamesHandler.Instance.ShowAchievementsUI();
            }


        }
    }

    /// <summary>
    /// Store buttons play the click sound and forward to the purchaser singleton. Coins and ad
    /// removal are granted there, not in this class.
    /// </summary>
    public void BuyNonConsumable_RemoveAds()
    {


        SoundMAnager.instance.BtnSoundPlay();

        CompleteProject.Purchaser.instance.BuyNonConsumable_RemoveAds();
    }

    public void BuyConsumable_coin5000()
    {

        SoundMAnager.instance.BtnSoundPlay();

        CompleteProject.Purchaser.instance.BuyConsumable_coin5000();
    }

    public void BuyConsumable_coin10000()
    {

        SoundMAnager.instance.BtnSoundPlay();

        CompleteProject.Purchaser.instance.BuyConsumable_coin10000();
    }

    public void BuyConsumable_coin30000()
    {

        SoundMAnager.instance.BtnSoundPlay();

        CompleteProject.Purchaser.instance.BuyConsumable_coin30000();
    }

    public void BuyConsumable_coin50000()
    {

        SoundMAnager.instance.BtnSoundPlay();

        CompleteProject.Purchaser.instance.BuyConsumable_coin50000();
    }

    public void BuyConsumable_coin100000()
    {

        SoundMAnager.instance.BtnSoundPlay();

        CompleteProject.Purchaser.instance.BuyConsumable_coin100000();
    }


    public void BuyConsumable_nose10()
    {

        SoundMAnager.instance.BtnSoundPlay();

        CompleteProject.Purchaser.instance.BuyConsumable_nose10();
    }

    /// <summary>
    /// Dismisses the connectivity overlay early. rewardedPanel_Flag tells a pending mode-0 check to
    /// skip the free-coin panel when it finishes.
    /// </summary>
    public void CloseHudPanel()
    {

        HUD_panel.SetActive(false);
        BackButtonEvent = CloseStore;
        // Cleared again by checkInternetConnection or ClickOnGetCoin.
        rewardedPanel_Flag = true;

    }

    /// <summary>
    /// Free-coin button: shows a rewarded video at once if one is loaded; otherwise probes
    /// connectivity and opens the free-coin panel with the result.
    /// </summary>
    public void ClickOnGetCoin()
    {

        SoundMAnager.instance.BtnSoundPlay();
        // Cleared so the panel appears unless the overlay is closed before the probe returns.
        rewardedPanel_Flag = false;
        // Asks the ad script whether a rewarded video is already loaded.
        if (GoogleMobileAdsDemoScript.instance.rewardBasedVideo.IsLoaded())
        {

            GoogleMobileAdsDemoScript.instance.ShowRewardBasedVideo(0);
        }
        else
        {
            StartCoroutine(checkInternetConnection(0));
        }

    }

    /// <summary>
    /// Disables obj until the connectivity check re-enables it, so repeated taps do not open the
    /// page more than once.
    /// </summary>
    public void ClickOnMoreBtn(GameObject obj)
    {

        SoundMAnager.instance.BtnSoundPlay();

        // obj must carry a Button; mode 1 of checkInternetConnection re-enables it.
        obj.GetComponent<Button>().interactable = false;


        StartCoroutine(WaitForMoreGame(obj));

    }

    /// <summary>
    /// Waits 0.254 s so the click sound plays before the check and page open.
    /// </summary>
    IEnumerator WaitForMoreGame(GameObject go)
    {
        yield return new WaitForSeconds(0.254f);
        StartCoroutine(checkInternetConnection(1, go));

    }

    /// <summary>
    /// Probes connectivity with a web request and acts by mode: 0 opens the free-coin panel, 1
    /// re-enables GO and opens a store page, 2 starts Play Games sign-in. Modes 0 and 2 show a HUD
    /// overlay during the wait, which Escape can close.
    /// </summary>
    IEnumerator checkInternetConnection(int obj, GameObject GO = null)
    {

        WWW www = new WWW("https://www.google.com");

        // Only the rewarded-video and sign-in flows show the waiting overlay.
        if (obj == 0 || obj == 2)
        {
            HUD_panel.gameObject.SetActive(true);

            BackButtonEvent = CloseHudPanel;
        }



        // Waits until the request completes or fails.
        yield return www;

        if (obj == 0)
        {


            // rewardedPanel_Flag true means the overlay was dismissed meanwhile, so the panel is
            // skipped once and the flag cleared.
            if (!rewardedPanel_Flag)
            {

                // Escape closes the free-coin panel and then returns to the store
                // (CloseRewardedVideoPanel 0).
                BackButtonEvent = () => { CloseRewardedVideoPanel(0); };

                HUD_panel.gameObject.SetActive(false);

                // Offline: the panel opens with a connection message and no watch button.
                if (www.error != null)
                {

                    RewardedVideoAdsPanel_TOP_text.text = "FREE COIN";

                    BackRewardedVideoAdsPAnel.GetComponent<Animator>().enabled = true;
                    BackRewardedVideoAdsPAnel.GetComponent<Animator>().Play("BackImageFadeEnable");
                    RewardedVideoAdsPanel.GetComponent<Animator>().enabled = true;
                    RewardedVideoAdsPanel.GetComponent<Animator>().Play("PopUpEnableAnim");

                    RewardeVideoAvailableText.gameObject.transform.GetChild(0).GetComponent<Text>().text = string.Empty;

                    RewardeVideoAvailableText.text = "Check your internet connection and try again.\n";

                    // Zero scale hides the button while leaving it active in the hierarchy.
                    WatchRewardedAdsBtn.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);

                }
                else
                {

                    RewardedVideoAdsPanel_TOP_text.text = "FREE COIN";


                    BackRewardedVideoAdsPAnel.GetComponent<Animator>().enabled = true;
                    BackRewardedVideoAdsPAnel.GetComponent<Animator>().Play("BackImageFadeEnable");
                    RewardedVideoAdsPanel.GetComponent<Animator>().enabled = true;
                    RewardedVideoAdsPanel.GetComponent<Animator>().Play("PopUpEnableAnim");

                    // When RewardedAds_flag is true the watch offer is shown. Otherwise the button
                    // stays hidden and WaitForVideo keeps requesting a video until the flag turns
                    // true.
                    if (GoogleMobileAdsDemoScript.instance.RewardedAds_flag)
                    {

                        RewardeVideoAvailableText.gameObject.transform.GetChild(0).GetComponent<Text>().text = string.Empty;

                        RewardeVideoAvailableText.text = "Watch full video to get 500 coin.\n";

                        WatchRewardedAdsBtn.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);


                    }
                    else
                    {
                        RewardeVideoAvailableText.text = "No video ads available right now!\n";

                        WatchRewardedAdsBtn.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);


                        // Started on each such opening; each instance loops until the flag turns
                        // true.
                        StartCoroutine(WaitForVideo());

                    }
                }


            }
            else
            {
                // Resets the skip so the next free-coin tap shows its panel again.
                rewardedPanel_Flag = false;
            }
        }
        else if (obj == 1)
        {

            // GO is required in mode 1, and it is re-enabled whether or not the page opens.
            GO.GetComponent<Button>().interactable = true;

            // The page opens only without a request error; offline, the tap has no visible effect.
            if (www.error == null)
            {
                Application.OpenURL("https://play.google.com/store/apps/developer?id=Brisavio%20Game%20Studios&hl=en");

            }

        }
        else if (obj == 2)
        {

            // The overlay hides once the probe returns in mode 2.
            HUD_panel.gameObject.SetActive(false);

            if (www.error != null)
            {
                // Escape closes the connection message and returns to the Play Games toggle
                // (CloseRewardedVideoPanel 1).
                BackButtonEvent = () => { CloseRewardedVideoPanel(1); };


                RewardedVideoAdsPanel_TOP_text.text = "CONNECTION";

                BackRewardedVideoAdsPAnel.GetComponent<Animator>().enabled = true;
                BackRewardedVideoAdsPAnel.GetComponent<Animator>().Play("BackImageFadeEnable");
                RewardedVideoAdsPanel.GetComponent<Animator>().enabled = true;
                RewardedVideoAdsPanel.GetComponent<Animator>().Play("PopUpEnableAnim");

                RewardeVideoAvailableText.gameObject.transform.GetChild(0).GetComponent<Text>().text = string.Empty;

                RewardeVideoAvailableText.text = "Check your internet connection and try again.\n";

                WatchRewardedAdsBtn.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);


            }
            else
            {

                // Online: sign-in starts, and Escape toggles the Play Games panel.
                PlayGamesHandler.Instance.Authenticate();

                BackButtonEvent = ClickOn_PlayGames;
            }
        }



    }

    /// <summary>
    /// Loops until the ad script's RewardedAds_flag turns true. Each 1.5 s pass requests a rewarded
    /// video and cycles the "please wait" dots. Once the flag is true it shows the watch offer and
    /// ends.
    /// </summary>
    IEnumerator WaitForVideo()
    {
        while (true)
        {
            // Checked at the top of each pass, so the offer appears within about 1.5 s of the flag
            // changing.
            if (GoogleMobileAdsDemoScript.instance.RewardedAds_flag)
            {

                RewardeVideoAvailableText.gameObject.transform.GetChild(0).GetComponent<Text>().text = string.Empty;

                RewardeVideoAvailableText.text = "Watch full video to get 500 coin.\n";

                WatchRewardedAdsBtn.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                break;

            }
            else
            {
                if (!GoogleMobileAdsDemoScript.instance.RewardedAds_flag)
                {
                    GoogleMobileAdsDemoScript.instance.RequestRewardBasedVideo();
                }


                // The child label cycles one, two and three dots at 0.5 s each.
                RewardeVideoAvailableText.gameObject.transform.GetChild(0).GetComponent<Text>().text = "please wait.";

                yield return new WaitForSeconds(0.5f);

                RewardeVideoAvailableText.gameObject.transform.GetChild(0).GetComponent<Text>().text = "please wait..";
                yield return new WaitForSeconds(0.5f);
                RewardeVideoAvailableText.gameObject.transform.GetChild(0).GetComponent<Text>().text = "please wait...";
                yield return new WaitForSeconds(0.5f);

            }
        }
    }

    /// <summary>
    /// Closes the free-coin or connection panel. obj 0 came from the store flow, so Escape returns
    /// to closing the store. obj 1 came from sign-in, so Escape returns to the Play Games toggle.
    /// Any other value leaves Escape unchanged.
    /// </summary>
    public void CloseRewardedVideoPanel(int obj)
    {
        SoundMAnager.instance.BtnSoundPlay();

        // The mode numbers match those in checkInternetConnection's lambdas.
        if (obj == 0)
        {

            BackButtonEvent = CloseStore;

        }
        else if (obj == 1)
        {

            BackButtonEvent = ClickOn_PlayGames;

        }


        BackRewardedVideoAdsPAnel.GetComponent<Animator>().Play("BackImageFadeDisable");
        RewardedVideoAdsPanel.GetComponent<Animator>().Play("PopUpDisableAnim");


    }

    /// <summary>
    /// Closes the offer panel and shows the rewarded video 0.3 s later, after the close animations
    /// have begun.
    /// </summary>
    public void WatchRewardedAds()
    {

        SoundMAnager.instance.BtnSoundPlay();

        BackRewardedVideoAdsPAnel.GetComponent<Animator>().Play("BackImageFadeDisable");
        RewardedVideoAdsPanel.GetComponent<Animator>().Play("PopUpDisableAnim");

        StartCoroutine(waitforLoadVideo());



    }

    /// <summary>
    /// Uses the same reward argument, 0, as ClickOnGetCoin.
    /// </summary>
    IEnumerator waitforLoadVideo()
    {

        yield return new WaitForSeconds(0.3f);

        GoogleMobileAdsDemoScript.instance.ShowRewardBasedVideo(0);

    }

    /// <summary>
    /// Runs when the app is resumed, not when it is paused.
    /// </summary>
    void OnApplicationPause(bool paused)
    {

        if (!paused)
        {

            print("UnpAuse............................................................................................................................");

            // Rebuilds icon ads on every resume, regardless of HaveAd_icon, and appends to the
            // icon lists again.
            ShowIconAds();


            // Fires a web request; this class does not read its result.
            StartCoroutine(checkInternetConnection_For_Ads());

        }
    }


    IEnumerator checkInternetConnection_For_Ads()
    {
        WWW www = new WWW("http://www.google.com");

        yield return www;

    }

    /// <summary>
    /// Asks the Android package manager for a launch intent for bundleID. null means the package is
    /// not installed or has no launcher entry. An exception from that call is logged and treated as
    /// not installed.
    /// </summary>
    public static bool IsAppInstalled(string bundleID)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;
        try
        {
            // getLaunchIntentForPackage returns null for an unknown package rather than throwing.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
        }
        catch (Exception e)
        {
            Debug.Log("exception" + e.Message);
        }
        // Either outcome, a null return or a caught exception, yields false.
        if (launchIntent == null)
            return false;
        return true;

    }

    /// <summary>
    /// Handles an emoji tap on the exit panel. The tapped object's name must be its index as an
    /// integer, since it picks the sprite, the label and the rating. The first pick places the
    /// highlight and rates at once; later picks slide the highlight and rate when it arrives.
    /// Ratings 3 and 4 open the store page, and others show the thanks panel.
    /// </summary>
    public void ClickOnRateUsEmoji(GameObject obj)
    {

        SoundMAnager.instance.BtnSoundPlay();


        // A name that is not an integer throws FormatException here, before any state changes.
        SelectedEmoji.sprite = OriginalEmoji[int.Parse(obj.name)];

        // SelectEmoji_flag is true only for the first pick after ExitScreenEnable.
        if (SelectEmoji_flag)
        {


            SelectEmoji_flag = false;

            SelectedEmoji.gameObject.GetComponent<RectTransform>().anchoredPosition = obj.GetComponent<RectTransform>().anchoredPosition;

            SelectedEmoji.enabled = true;

            // The first pick lowers the tapped label; there is no previous label to raise.
            StartCoroutine(EmojiTextMoveDown(EmojiText[int.Parse(obj.name)]));

            OpenRateUsUrl(int.Parse(obj.name));



        }
        else
        {


            // The previous label rises while the new one lowers and the highlight slides to the
            // tapped emoji.
            StartCoroutine(EmojiTextMoveUP(EmojiText[SelectedEmoji_index]));
            StartCoroutine(EmojiTextMoveDown(EmojiText[int.Parse(obj.name)]));

            StartCoroutine(EmojiMove(obj.transform.position.x, int.Parse(obj.name)));
        }

        // Recorded last, so the raise above uses the previous index.
        SelectedEmoji_index = int.Parse(obj.name);
    }

    /// <summary>
    /// Slides the label down 50 units per second until y 3, then turns it white; starting from y 10
    /// this takes about 0.14 s.
    /// </summary>
    IEnumerator EmojiTextMoveDown(GameObject obj)
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            // Time.deltaTime makes the speed frame-rate independent.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(obj.GetComponent<RectTransform>().anchoredPosition.x, obj.GetComponent<RectTransform>().anchoredPosition.y - (Time.deltaTime * 50));

            // Snaps to exactly 3 so overshoot on a long frame is removed.
            if (obj.GetComponent<RectTransform>().anchoredPosition.y <= 3)
            {
                obj.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
                obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(obj.GetComponent<RectTransform>().anchoredPosition.x, 3);
                break;
            }

        }

    }

    /// <summary>
    /// Reverse of EmojiTextMoveDown: up at 50 units per second to y 10, then grey.
    /// </summary>
    IEnumerator EmojiTextMoveUP(GameObject obj)
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(obj.GetComponent<RectTransform>().anchoredPosition.x, obj.GetComponent<RectTransform>().anchoredPosition.y + (Time.deltaTime * 50));

            if (obj.GetComponent<RectTransform>().anchoredPosition.y >= 10)
            {
                obj.GetComponent<Text>().color = new Color32(118, 118, 118, 255);

                obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(obj.GetComponent<RectTransform>().anchoredPosition.x, 10);
                break;
            }

        }


    }

    /// <summary>
    /// Slides the highlight horizontally at 1000 world units per second to second_x, then rates
    /// obj.
    /// </summary>
    IEnumerator EmojiMove(float second_x, int obj)
    {

        while (true)
        {
            yield return new WaitForEndOfFrame();
            // Only x changes; y and z are kept from the current position.
            SelectedEmoji.gameObject.transform.position = Vector3.MoveTowards(SelectedEmoji.gameObject.transform.position,
                                                               new Vector3(second_x, SelectedEmoji.gameObject.transform.position.y, SelectedEmoji.gameObject.transform.position.z), Time.deltaTime * 1000);

            // MoveTowards returns the target exactly once within range, so this equality ends the
            // loop.
            if (SelectedEmoji.gameObject.transform.position.x == second_x)
            {
                break;
            }

        }

        OpenRateUsUrl(obj);

    }

    /// <summary>
    /// Ratings 3 and 4 open the store listing after a short delay; any other value plays the thanks
    /// animation.
    /// </summary>
    public void OpenRateUsUrl(int obj)
    {

        // obj is the emoji index parsed from the tapped object's name.
        if (obj == 3 || obj == 4)
        {
            StartCoroutine(WaitForOpenRateUs());
        }
        else
        {
            print("ThanksForReviewPanel.....");
            ThanksForReviewPanel.GetComponent<Animator>().enabled = true;
            ThanksForReviewPanel.GetComponent<Animator>().Play("ThanksForReview");
        }


    }

    /// <summary>
    /// Hides the thanks panel after 2 s.
    /// </summary>
    IEnumerator DisableThanksForReview()
    {
        yield return new WaitForSeconds(2f);

        ThanksForReviewPanel.SetActive(false);

    }

    /// <summary>
    /// Opens the store listing for this app's own identifier 0.254 s after the tap.
    /// </summary>
    IEnumerator WaitForOpenRateUs()
    {
        yield return new WaitForSeconds(0.254f);
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);

    }

    /// <summary>
    /// Plays the gift icon's destroy animation, then after 0.3 s hides it and shows an
    /// interstitial.
    /// </summary>
    public void ClickOnGiftIcon()
    {

        Gift_Icon.gameObject.GetComponent<Animator>().Play("GiftIconDestroyAnim");

        StartCoroutine(WaitForLoadAdFromGift());
    }

    /// <summary>
    /// The 0.3 s wait lets the destroy animation play before the icon is deactivated.
    /// </summary>
    IEnumerator WaitForLoadAdFromGift()
    {

        yield return new WaitForSeconds(0.3f);

        Gift_Icon.gameObject.SetActive(false);

        GoogleMobileAdsDemoScript.instance.ShowInterstitial();
    }
}
