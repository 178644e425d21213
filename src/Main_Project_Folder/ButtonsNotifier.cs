/*
 * Drives the menu scene of a car game: it shows and hides UI panels by setting their alpha, lets
 * the player cycle cars and paint colors, spends the shared currency on car, color, level and
 * stat-upgrade unlocks, and passes in-app purchases to AppStore. Saved state lives in the
 * Shared.Instance singleton (currency, lock prices, upgrade stats) and in PlayerPrefs (settings,
 * selected car, level locks, launch count). Awake reads the settings and starts the music. Start
 * must then load the shared data, because every lock check and carPowerUps read Shared.Instance
 * arrays and carsStructure. Each purchase or upgrade changes the currency, saves it, rewrites the
 * three cash labels and reruns the lock and bar logic.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Panels are shown with alpha 1 and hidden with alpha 0. Buttons are switched through
/// UIButton.enabled, so which screen is active is held only in these values.
/// </summary>
public class ButtonsNotifier : MonoBehaviour
{
    /// <summary>
    /// Top-level screens. Handlers hide one and show another, so a new screen must be hidden and
    /// shown on both the forward and the back path.
    /// </summary>
    public UIPanel MainMenu;
    public UIPanel Settings;
    public UIPanel CarSelection;
    public UIPanel LevelSelection;
    public UIPanel BuyCashSelection;
    public UIPanel ratePopup;


    /// <summary>
    /// Filled in Start from scene objects found by name when they exist. Every interstitial call
    /// checks admobInter for null, so the menu still works when the object is absent.
    /// </summary>
    public AdmobVNTIS admobBanner;
    public AdmobVNTIS_Interstitial admobInter;

    /// <summary>
    /// True while the main menu is the visible screen, and Update quits on Escape only when it is
    /// set. OnRaceClick clears it and OnCarSelectionBackClick sets it again.
    /// </summary>
    private bool ismainmenu;
    /// <summary>
    /// Count of launches since the last rating prompt, read from the gameLaunch preference in
    /// Start.
    /// </summary>
    private int rateCount;

    public UIPanel Background;
    /// <summary>
    /// Duration in seconds of the animated open and close in OnMoreButtonsClick. The first collapse
    /// in ScaleMoreButtons uses 0, so it happens at once.
    /// </summary>
    public float MoreButtonsTransitionTime = 0.2f;

    #region Toggle

    public UI2DSprite Facebook;
    public UI2DSprite Rating;
    public UI2DSprite NoAds;
    public UI2DSprite Restore;
    /// <summary>
    /// Layout positions captured by SaveMoreButtonsPositions before the buttons are collapsed. They
    /// are the targets when the group opens.
    /// </summary>
    public Vector3 FacbookPosition;
    public Vector3 RatingsPosition;
    public Vector3 NoAdsPosition;
    public Vector3 RestorePosition;

    /// <summary>
    /// Two-state flag shared by several toggles. Open means expanded for the extra-buttons group,
    /// on for sound and music, and tilt steering for the controller setting.
    /// </summary>
    enum ToggleButtonStates
    {
        Closed,
        Open
    }

    ToggleButtonStates morebuttonstate = ToggleButtonStates.Closed;
    /// <summary>
    /// SetPreferences loads these from PlayerPrefs, and only OnSettingsBackClick writes them back,
    /// so changes in the settings panel are not saved until the player leaves it.
    /// </summary>
    ToggleButtonStates soundstate;
    ToggleButtonStates musicstate;
    ToggleButtonStates tiltcontrolstate;

    /// <summary>
    /// Indicator sprites are shown at scale one and hidden at scale zero rather than through alpha.
    /// control01 and control02 are always set opposite to each other, one for each controller mode.
    /// </summary>
    public UI2DSprite sound;
    public UI2DSprite music;
    public UI2DSprite control01;
    public UI2DSprite control02;

    public UI2DSprite MoreButtons;

    #endregion

    public UI2DSprite selectedCar;
    /// <summary>
    /// Holds every color sprite for the current car, loaded from the Resources folder named after
    /// it. currentColor indexes this array and Shared.Instance.carColor in parallel.
    /// </summary>
    public Sprite[] carTextures;
    public int currentColor;
    /// <summary>
    /// 1 means speed, 2 handling and 3 braking. The upgrade methods set it, and popup2YesClicked
    /// uses it and resets it to 0 after a tier is bought.
    /// </summary>
    public int powerUpSelected;
    /// <summary>
    /// 1-based car number; every array lookup uses currentCar - 1.
    /// </summary>
    public int currentCar;

    /// <summary>
    /// One preview sprite per car, filled in Start. Its Length sets how many cars the selection
    /// cycles through, and Start writes seven slots.
    /// </summary>
    public Sprite[] cars;

    public UIPanel loadingPanel;
    public UILabel cashAmount;
    public UILabel cashAmtLevel;
    public UILabel cashAmtShop;

    /// <summary>
    /// Overlay shown over a locked car or color, with the price in carLockLabel. nextBt is disabled
    /// whenever it is shown and enabled whenever it is hidden.
    /// </summary>
    public UIPanel carLock;
    public UIButton nextBt;
    public UILabel carLockLabel;

    /// <summary>
    /// Three sprites per stat, indexes 0 to 2. carPowerUps sets their fillAmount from the car's
    /// base values and the upgrade tiers already bought.
    /// </summary>
    public UISprite[] speedBar;
    public UISprite[] handlingBar;
    public UISprite[] brakingBar;
    public UILabel powerUpLabel1;
    public UILabel powerUpLabel2;
    public UILabel powerUpLabel3;
    public UIButton powerUp1Bt;
    public UIButton powerUp2Bt;
    public UIButton powerUp3Bt;

    /// <summary>
    /// One entry per car at index currentCar - 1, filled by Shared.Instance.loadPowerUps. Each
    /// entry maps powerup1 (speed), powerup2 (handling) and powerup3 (braking) to three tier prices
    /// stored as strings. A tier counts as bought once its price is "0", and the methods here buy
    /// tiers in order 0, 1, 2.
    /// </summary>
    public List<Dictionary<string, List<string>>> carsStructure = new List<Dictionary<string, List<string>>>();
    public List<string> powerUps = new List<string>();
    public Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();

    public UIPanel popupInapp;
    public UIButton inAppYes;
    public UIButton inAppNo;
    /// <summary>
    /// Index into products chosen by the buy handlers: 1 to 3 are cash packs, 4 unlock all, 5 no
    /// ads, 6 restore. A value of 0 makes onPurchase do nothing.
    /// </summary>
    private int purchaseType;
    public UI2DSprite unlockAll;
    public UIButton adsButton;
    public UIButton unlockBt;
    public UI2DSprite level2Locked;
    public UI2DSprite level3Locked;
    public AudioSource[] audio;

    private AudioSource audioS;

    public UI2DSprite bg;
    public Sprite bgiphone;
    public Sprite bgipad;
    public Sprite bhiphone5;

    public UIPanel popupLevel;


    /// <summary>
    /// Level waiting for confirmation, 2 or 3. OnLevelSelectionNextClick2 or 3 sets it, and
    /// onLevelPopupYes reads it to pick the price and the preference key.
    /// </summary>
    private int levelNum;

    /// <summary>
    /// Records that the cash shop was opened from level selection, so OnBuyCashBackClick returns
    /// there instead of to car selection.
    /// </summary>
    private bool isFromLevelSelection;
    public UIPanel popup;
    public UIPanel popup2;

    
    public string leaderboardName = "Numeric Leaderboard";

    /// <summary>
    /// Opens the developer's store page through the platform's URL handler.
    /// </summary>
    public void onMoreGamesClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Games&hl=en");
    }

    /// <summary>
    /// The buy handlers only record which product was chosen and then call onPurchase, which does
    /// the rest.
    /// </summary>
    public void on25000Click()
    {
        purchaseType = 1;
        onPurchase();
    }

    public void on100000Click()
    {
        purchaseType = 2;
        onPurchase();
    }

    public void on250000Click()
    {
        purchaseType = 3;
        onPurchase();
    }

    public void onUnlockAllClick()
    {
        purchaseType = 4;
        onPurchase();
    }

    public void onAdsPurchase()
    {
        purchaseType = 5;
        onPurchase();
    }

    /// <summary>
    /// Only hides the popup. purchaseType keeps its last value.
    /// </summary>
    public void onPurchaseClose()
    {
        popupInapp.alpha = 0;
    }

    public void onRestore()
    {
        purchaseType = 6;
        onPurchase();
    }

    /// <summary>
    /// Shows the in-app popup first. For restore it asks AppStore only about products 4 and 5,
    /// unlock all and no ads, which grantPurchase records as lasting flags; cash packs are never
    /// restored. Any other type goes through AppStore.Purchase and is granted only when that
    /// returns true, so a false result leaves all state unchanged.
    /// </summary>
    public void onPurchase()
    {
        if (purchaseType != 0)
        {
            popupInapp.alpha = 1;
            if (purchaseType == 6)
            {
                if (AppStore.IsOwned(products[4]))
                    grantPurchase(4);
                if (AppStore.IsOwned(products[5]))
                    grantPurchase(5);
            }
            else if (AppStore.Purchase(products[purchaseType]))
            {
                grantPurchase(purchaseType);
            }
        }
    }

    /// <summary>
    /// Product ids indexed by purchaseType. Slot 0 is empty so that indexes 1 to 5 line up with the
    /// purchase types.
    /// </summary>
    internal static readonly string[] products = { "", "cash25000", "cash100000", "cash250000", "unlockall", "noads" };

    /// <summary>
    /// Applies a completed purchase. Types 1 to 3 add cash from a table aligned with products. For
    /// example, type 2 adds 100000 to currency, which is saved before the three cash labels are
    /// refreshed from one string.
    /// </summary>
    private void grantPurchase(int type)
    {
        if (type <= 3)
        {
            Shared.Instance.currency += new[] { 0, 25000, 100000, 250000 }[type];
            Shared.Instance.SaveScore();
            string lab;
            cashAmount.text = lab = Shared.Instance.currency.ToString();
            cashAmtShop.text = lab;
            cashAmtLevel.text = lab;
        }
        else if (type == 4)
        {
            // Walks cars 1 to carLocked.Length and zeroes each car's lock price. carColor holds
            // only one car's colors at a time, so each car's color prices are loaded, zeroed and
            // stored in turn.
            for (int car = 1; car <= Shared.Instance.carLocked.Length; car++)
            {
                Shared.Instance.carLocked[car - 1] = "0";
                Shared.Instance.loadCarColor(car.ToString());
                for (int color = 0; color < Shared.Instance.carColor.Length; color++)
                    Shared.Instance.carColor[color] = "0";
                Shared.Instance.storeCarColor(car.ToString());
            }
            Shared.Instance.StoreData();
            // The loop left carColor holding the last car's colors, so the current car's colors
            // are reloaded before any later lock check indexes them.
            Shared.Instance.loadCarColor(currentCar.ToString());
            // The level preferences use yes for locked, so setting no unlocks both paid levels.
            PlayerPrefs.SetString("level2", "no");
            PlayerPrefs.SetString("level3", "no");
            level2Locked.alpha = 0;
            level3Locked.alpha = 0;
            carLock.alpha = 0;
            nextBt.enabled = true;
            // Rebuilds the bars and re-enables the upgrade buttons now that the current car is
            // owned.
            carPowerUps();
            // Start reads this flag on later launches to hide the unlock-all button.
            Shared.Instance.setUnlockDone();
            unlockAll.alpha = 0;
            unlockBt.enabled = false;
        }
        else if (type == 5)
        {
            // Start reads this flag on later launches to disable the no-ads button.
            Shared.Instance.setRemoveAdsDone();
            adsButton.enabled = false;
        }
    }

    /// <summary>
    /// SetPreferences must run first because the volume checks below read the states it loads.
    /// </summary>
    void Awake()
    {
        SetPreferences();

        audio = GetComponents<AudioSource>();
        // The first AudioSource on this object is the music track, and it is the one the music
        // toggle controls.
        audioS = audio[0];
        audioS.Play();
        // Exempts the music from AudioListener.volume. The sound toggle sets that global listener
        // volume, so it does not silence the music, which is muted only through this source's own
        // volume.
        audioS.ignoreListenerVolume = true;
        if (musicstate == ToggleButtonStates.Closed)
            audioS.volume = 0;

        if (soundstate == ToggleButtonStates.Closed)
            AudioListener.volume = 0;

        // Starts sign-in through Unity's Social API. ProcessAuthentication receives the result and
        // only logs it.
        Social.Active.localUser.Authenticate(ProcessAuthentication);
    }

    void Start()
    {
        ismainmenu = true;
        // The interstitial components are looked up by object name and stay null when those
        // objects are missing.
        if (GameObject.Find("AdmobVNTISObject") != null)
        {
            admobBanner = GameObject.Find("AdmobVNTISObject").GetComponent<AdmobVNTIS>();
        }

        if (GameObject.Find("AdmobVNTISInterstitialObject") != null)
        {
            admobInter = GameObject.Find("AdmobVNTISInterstitialObject").GetComponent<AdmobVNTIS_Interstitial>();
        }
        
        // LoadScore must run before the currency is shown, and LoadData before carLocked is
        // indexed below.
        Shared.Instance.LoadScore();
        cashAmount.text = Shared.Instance.currency.ToString();
        cashAmtLevel.text = Shared.Instance.currency.ToString();
        cashAmtShop.text = Shared.Instance.currency.ToString();
        Shared.Instance.LoadData();
        loadingPanel.alpha = 0.0f;
        
        Shared.Instance.LoadCarVelocity();
        Shared.Instance.LoadCarHandling();
        Shared.Instance.LoadCarBraking();
        // The saved car is a zero-padded string such as "01", which parses to 1. A missing key
        // gives car 1, and the same "0" prefix rebuilds the folder name on the next line.
        currentCar = int.Parse(PlayerPrefs.GetString("SelectedCar", "01"));
        // Loads every sprite in the car's Resources folder, for example folder 01 for car 1, one
        // sprite per paint color.
        carTextures = Resources.LoadAll<Sprite>("0"+currentCar);
        if (Shared.Instance.isUnlockDone() == 1)
        {
            unlockAll.alpha = 0;
            unlockBt.enabled = false;
        }
        if (Shared.Instance.isRemoveAdsDone() == 1)
        {
            adsButton.enabled = false;
        }
        // The preview always starts on color 0, not on the saved SelectedColor.
        currentColor = 0;
        Shared.Instance.loadCarColor(currentCar.ToString());
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        // carsStructure must be loaded before carPowerUps, which indexes it for the current car.
        carsStructure = Shared.Instance.loadPowerUps(carsStructure);
        // This runs before the lock check so that, for a locked car, the upgrade buttons it
        // enables are disabled again just below.
        carPowerUps();
        // Lock prices are numeric strings: a value above 0 means locked at that price, and "0"
        // means owned. The car lock is checked before the color lock, so a locked car shows its
        // own price.
        if (float.Parse(Shared.Instance.carLocked[currentCar-1]) > 0)
        {
            carLock.alpha = 1;
            nextBt.enabled = false;
            carLockLabel.text = Shared.Instance.carLocked[currentCar-1];
            powerUp1Bt.enabled = false;
            powerUp2Bt.enabled = false;
            powerUp3Bt.enabled = false;
            
            
        }
        else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
        {
            carLock.alpha = 1;
            nextBt.enabled = false;
            carLockLabel.text = Shared.Instance.carColor[currentColor];
            
        }
        else
        {
            carLock.alpha = 0;
            nextBt.enabled = true;
            
        }
        
        // The positions must be saved while the buttons are still in their layout spots.
        // ScaleMoreButtons then moves them, so reversing these calls would save the collapsed
        // positions.
        SaveMoreButtonsPositions();
        ScaleMoreButtons();
        // Takes the sprite named 01 from each car folder as that car's preview, filling slots 0 to
        // 6 of cars.
        cars[0] = Resources.Load<Sprite>("01/01");
        cars[1] = Resources.Load<Sprite>("02/01");
        cars[2] = Resources.Load<Sprite>("03/01");
        cars[3] = Resources.Load<Sprite>("04/01");
        cars[4] = Resources.Load<Sprite>("05/01");
        cars[5] = Resources.Load<Sprite>("06/01");
        cars[6] = Resources.Load<Sprite>("07/01");
        
        
        // Replaces the preview with color 0 of the current car.
        selectedCar.sprite2D = carTextures[currentColor];
        
        // Example: the first launch reads 0 and stores 1. The second reads 1, reaches 2, resets
        // the counter to 0 and shows the popup, so the rating popup appears every second launch.
        rateCount = PlayerPrefs.GetInt("gameLaunch", 0);
        rateCount++;
        if (rateCount >= 2)
        {
            PlayerPrefs.SetInt("gameLaunch", 0);
            ratePopup.alpha = 1;
        }
        else
        {
            PlayerPrefs.SetInt("gameLaunch", rateCount);
        }

        // A missing key defaults to yes, so levels 2 and 3 start locked until they are bought with
        // cash or through unlock all.
        if (PlayerPrefs.GetString("level2", "yes")=="yes")
        {
            level2Locked.alpha = 1;
        }
        else
        {
            level2Locked.alpha = 0;
        }
        if (PlayerPrefs.GetString("level3", "yes") == "yes")
        {
            level3Locked.alpha = 1;
        }
        else
        {
            level3Locked.alpha = 0;
        }
    }

    /// <summary>
    /// Has an event-handler signature; it logs the load and reads the no-ads flag without acting on
    /// it.
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("Google Ad Loaded");
        if (Shared.Instance.isRemoveAdsDone() == 0)
        {
        }
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Callback passed to Authenticate in Awake. Success and failure are only logged.
    /// </summary>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }
    void OnEnable()
    {
        
    }

    void OnDisable()
    {
        
    }

    public void onLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public void showRewardVideo()
    {
    }


    void OnApplicationPause(bool pauseStatus)
    {
    }

    /// <summary>
    /// Hides the popup and opens the store listing. The launch counter was already reset in Start
    /// when the popup was shown.
    /// </summary>
    public void rateYes()
    {
        ratePopup.alpha = 0;
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.traffic.racer.road.car");
    }
    public void rateNo()
    {
        ratePopup.alpha = 0;
    }
    /// <summary>
    /// In Unity, the Android back key arrives as Escape. It quits only from the main menu and does
    /// nothing on other screens.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (ismainmenu)
            {
                Application.Quit();
            }
        }
    }
    /// <summary>
    /// Rebuilds the nine stat bars and the three upgrade buttons for currentCar. Each stat's three
    /// bars start at 0.2, 0.1 and 0.0, then a per-car amount is added to all three; for car 1,
    /// speed becomes 0.3, 0.2 and 0.1. A car number outside 1 to 7 matches no case and leaves the
    /// bars as they were before the upgrade pass.
    /// </summary>
    public void carPowerUps()
    {
        switch(currentCar)
        {
            case 1:
                for (int i = 0; i < 3; i++)
                {
                        if (i == 1)
                        {
                            speedBar[i].fillAmount = 0.1f;
                            brakingBar[i].fillAmount = 0.1f;
                            handlingBar[i].fillAmount = 0.1f;
                        }
                        else if (i == 0)
                        {
                            speedBar[i].fillAmount = 0.2f;
                            brakingBar[i].fillAmount = 0.2f;
                            handlingBar[i].fillAmount = 0.2f;
                        }
                        else if (i == 2)
                        {
                            speedBar[i].fillAmount = 0.0f;
                            brakingBar[i].fillAmount = 0.0f;
                            handlingBar[i].fillAmount = 0.0f;
                        }
                        // Car 1's offsets: 0.1 speed, 0.2 braking and 0.4 handling. The other
                        // cases differ only in these three amounts.
                        speedBar[i].fillAmount += 0.1f;
                        brakingBar[i].fillAmount += 0.2f;
                        handlingBar[i].fillAmount += 0.4f;
                }
                break;
            case 2:
                for (int i = 0; i < 3; i++)
                {
                        if (i == 1)
                        {
                            speedBar[i].fillAmount = 0.1f;
                            brakingBar[i].fillAmount = 0.1f;
                            handlingBar[i].fillAmount = 0.1f;
                        }
                        else if (i == 0)
                        {
                            speedBar[i].fillAmount = 0.2f;
                            brakingBar[i].fillAmount = 0.2f;
                            handlingBar[i].fillAmount = 0.2f;
                        }
                        else if (i == 2)
                        {
                            speedBar[i].fillAmount = 0.0f;
                            brakingBar[i].fillAmount = 0.0f;
                            handlingBar[i].fillAmount = 0.0f;
                        }
                        speedBar[i].fillAmount += 0.3f;
                        brakingBar[i].fillAmount += 0.4f;
                        handlingBar[i].fillAmount += 0.6f;
                }
                break;
            case 3:
                for (int i = 0; i < 3; i++)
                {
                        if (i == 1)
                        {
                            speedBar[i].fillAmount = 0.1f;
                            brakingBar[i].fillAmount = 0.1f;
                            handlingBar[i].fillAmount = 0.1f;
                        }
                        else if (i == 0)
                        {
                            speedBar[i].fillAmount = 0.2f;
                            brakingBar[i].fillAmount = 0.2f;
                            handlingBar[i].fillAmount = 0.2f;
                        }
                        else if (i == 2)
                        {
                            speedBar[i].fillAmount = 0.0f;
                            brakingBar[i].fillAmount = 0.0f;
                            handlingBar[i].fillAmount = 0.0f;
                        }
                        speedBar[i].fillAmount += 0.5f;
                        brakingBar[i].fillAmount += 0.4f;
                        handlingBar[i].fillAmount += 0.4f;
                }
                break;
            case 4:
                for (int i = 0; i < 3; i++)
                {
                        if (i == 1)
                        {
                            speedBar[i].fillAmount = 0.1f;
                            brakingBar[i].fillAmount = 0.1f;
                            handlingBar[i].fillAmount = 0.1f;
                        }
                        else if (i == 0)
                        {
                            speedBar[i].fillAmount = 0.2f;
                            brakingBar[i].fillAmount = 0.2f;
                            handlingBar[i].fillAmount = 0.2f;
                        }
                        else if (i == 2)
                        {
                            speedBar[i].fillAmount = 0.0f;
                            brakingBar[i].fillAmount = 0.0f;
                            handlingBar[i].fillAmount = 0.0f;
                        }
                        speedBar[i].fillAmount += 0.5f;
                        brakingBar[i].fillAmount += 0.3f;
                        handlingBar[i].fillAmount += 0.4f;
                }
                break;
            case 5:
                for (int i = 0; i < 3; i++)
                {
                        if (i == 1)
                        {
                            speedBar[i].fillAmount = 0.1f;
                            brakingBar[i].fillAmount = 0.1f;
                            handlingBar[i].fillAmount = 0.1f;
                        }
                        else if (i == 0)
                        {
                            speedBar[i].fillAmount = 0.2f;
                            brakingBar[i].fillAmount = 0.2f;
                            handlingBar[i].fillAmount = 0.2f;
                        }
                        else if (i == 2)
                        {
                            speedBar[i].fillAmount = 0.0f;
                            brakingBar[i].fillAmount = 0.0f;
                            handlingBar[i].fillAmount = 0.0f;
                        }
                        speedBar[i].fillAmount += 0.4f;
                        brakingBar[i].fillAmount += 0.3f;
                        handlingBar[i].fillAmount += 0.5f;
                }
                break;
            case 6:
                for (int i = 0; i < 3; i++)
                {
                        if (i == 1)
                        {
                            speedBar[i].fillAmount = 0.1f;
                            brakingBar[i].fillAmount = 0.1f;
                            handlingBar[i].fillAmount = 0.1f;
                        }
                        else if (i == 0)
                        {
                            speedBar[i].fillAmount = 0.2f;
                            brakingBar[i].fillAmount = 0.2f;
                            handlingBar[i].fillAmount = 0.2f;
                        }
                        else if (i == 2)
                        {
                            speedBar[i].fillAmount = 0.0f;
                            brakingBar[i].fillAmount = 0.0f;
                            handlingBar[i].fillAmount = 0.0f;
                        }
                        speedBar[i].fillAmount += 0.4f;
                        brakingBar[i].fillAmount += 0.5f;
                        handlingBar[i].fillAmount += 0.5f;
                }
                break;
            case 7:
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    {
                        speedBar[i].fillAmount = 0.1f;
                        brakingBar[i].fillAmount = 0.1f;
                        handlingBar[i].fillAmount = 0.1f;
                    }
                    else if (i == 0)
                    {
                        speedBar[i].fillAmount = 0.2f;
                        brakingBar[i].fillAmount = 0.2f;
                        handlingBar[i].fillAmount = 0.2f;
                    }
                    else if (i == 2)
                    {
                        speedBar[i].fillAmount = 0.0f;
                        brakingBar[i].fillAmount = 0.0f;
                        handlingBar[i].fillAmount = 0.0f;
                    }
                    speedBar[i].fillAmount += 0.5f;
                    brakingBar[i].fillAmount += 0.5f;
                    handlingBar[i].fillAmount += 0.4f;
                }
                break;
            
        }

        // Upgrade pass: for each stat, the first tier with a nonzero price sets the label and
        // bars. If tier 0 is unpaid nothing is added. With tier 0 bought, all three bars gain 0.2.
        // With tiers 0 and 1 bought, bars 1 and 2 gain 0.3 and 0.2. With all bought, bar 2 gains
        // 0.4 and the button is disabled. Example for car 1 speed with tier 0 bought: 0.3, 0.2,
        // 0.1 become 0.5, 0.4, 0.3.
        if (float.Parse((carsStructure[currentCar - 1])["powerup1"][0]) > 0)
        {
            powerUp1Bt.enabled = true;
            // The label always shows the price of the next tier to buy.
            powerUpLabel1.text = (carsStructure[currentCar - 1])["powerup1"][0];
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup1"][1]) > 0)
        {
            powerUpLabel1.text = (carsStructure[currentCar - 1])["powerup1"][1];
            powerUp1Bt.enabled = true;
            speedBar[0].fillAmount += 0.2f;
            speedBar[1].fillAmount += 0.2f;
            speedBar[2].fillAmount += 0.2f;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup1"][2]) > 0)
        {
            powerUpLabel1.text = (carsStructure[currentCar - 1])["powerup1"][2];
            powerUp1Bt.enabled = true;
            speedBar[1].fillAmount += 0.3f;
            speedBar[2].fillAmount += 0.2f;
        }
        else
        {
            // All three tiers are bought, so the label is blanked and the button switched off.
            powerUpLabel1.text = " ";
            speedBar[2].fillAmount += 0.4f;
            powerUp1Bt.enabled = false;
            
        }
        // Same tier logic for handling, stored under powerup2.
        if (float.Parse((carsStructure[currentCar - 1])["powerup2"][0]) > 0)
        {
            powerUp2Bt.enabled = true;
            powerUpLabel2.text = (carsStructure[currentCar - 1])["powerup2"][0];
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup2"][1]) > 0)
        {
            powerUpLabel2.text = (carsStructure[currentCar - 1])["powerup2"][1];
            powerUp2Bt.enabled = true;
            handlingBar[0].fillAmount += 0.2f;
            handlingBar[1].fillAmount += 0.2f;
            handlingBar[2].fillAmount += 0.2f;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup2"][2]) > 0)
        {
            powerUpLabel2.text = (carsStructure[currentCar - 1])["powerup2"][2];
            powerUp2Bt.enabled = true;
            handlingBar[1].fillAmount += 0.3f;
            handlingBar[2].fillAmount += 0.2f;
        }
        else
        {
            powerUpLabel2.text = " ";
            handlingBar[2].fillAmount += 0.4f;
            powerUp2Bt.enabled = false;

        }
        // Same tier logic for braking, stored under powerup3.
        if (float.Parse((carsStructure[currentCar - 1])["powerup3"][0]) > 0)
        {
            powerUp3Bt.enabled = true;
            powerUpLabel3.text = (carsStructure[currentCar - 1])["powerup3"][0];
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup3"][1]) > 0)
        {
            powerUpLabel3.text = (carsStructure[currentCar - 1])["powerup3"][1];
            powerUp3Bt.enabled = true;
            brakingBar[0].fillAmount += 0.2f;
            brakingBar[1].fillAmount += 0.2f;
            brakingBar[2].fillAmount += 0.2f;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup3"][2]) > 0)
        {
            powerUpLabel3.text = (carsStructure[currentCar - 1])["powerup3"][2];
            powerUp3Bt.enabled = true;
            brakingBar[1].fillAmount += 0.3f;
            brakingBar[2].fillAmount += 0.2f;
        }
        else
        {
            powerUpLabel3.text = " ";
            brakingBar[2].fillAmount += 0.4f;
            powerUp3Bt.enabled = false;

        }
    }
    #region General
    /// <summary>
    /// Facebook's position is recorded too, but only Rating, NoAds and Restore are moved by the
    /// toggle.
    /// </summary>
    public void SaveMoreButtonsPositions()
    {
        FacbookPosition = Facebook.transform.localPosition;
        RatingsPosition = Rating.transform.localPosition;
        NoAdsPosition = NoAds.transform.localPosition;
        RestorePosition = Restore.transform.localPosition;
    }
    #endregion

    #region Settings

    /// <summary>
    /// Defaults make a first launch start with sound and music on and tilt steering. Any other
    /// stored value counts as off or as analog. The zero-duration tweens set the indicator scales
    /// at once.
    /// </summary>
    public void SetPreferences()
    {
        soundstate = (PlayerPrefs.GetString("Sound", "ON").Equals("ON")) ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        musicstate = (PlayerPrefs.GetString("Music", "ON").Equals("ON")) ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        tiltcontrolstate = (PlayerPrefs.GetString("Controller", "isTilt").Equals("isTilt")) ? ToggleButtonStates.Open : ToggleButtonStates.Closed;

        if (soundstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.one);
        }
        if (musicstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.one);
        }

        if (tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);
        }
    }

    #endregion

    #region Transitions

    /// <summary>
    /// Collapses the three extra buttons instantly onto the toggle button's position at scale zero.
    /// This matches the Closed value that morebuttonstate starts with.
    /// </summary>
    public void ScaleMoreButtons()
    {
        TweenScale.Begin(Rating.gameObject, 0, Vector3.zero);
        TweenScale.Begin(NoAds.gameObject, 0, Vector3.zero);
        TweenScale.Begin(Restore.gameObject, 0, Vector3.zero);
        TweenPosition.Begin(Rating.gameObject, 0, MoreButtons.transform.localPosition);
        TweenPosition.Begin(NoAds.gameObject, 0, MoreButtons.transform.localPosition);
        TweenPosition.Begin(Restore.gameObject, 0, MoreButtons.transform.localPosition);
    }
    #endregion


    #region OnClick

    /// <summary>
    /// Re-syncs the two indicators with the current states each time the panel opens.
    /// </summary>
    public void OnSettingsClick()
    {
        MainMenu.alpha = 0.0f;
        Settings.alpha = 1.0f;

        if (soundstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.one);
        }
        if (musicstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.one);
        }
    }

    /// <summary>
    /// Writes all three settings together, so this is the only place where changes made in the
    /// panel are saved.
    /// </summary>
    public void OnSettingsBackClick()
    {
        Settings.alpha = 0.0f;
        MainMenu.alpha = 1.0f;

        PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
        PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
        PlayerPrefs.SetString("Controller", tiltcontrolstate == ToggleButtonStates.Open ? "isTilt" : "isAnalog");
        
        if (admobInter != null)
        {
            admobInter.showInterstitial();
        }       
        

    }

    /// <summary>
    /// Toggles the extra-button group with animated scale and position. The toggle icon turns to
    /// 180 degrees when the group opens and to 360 when it closes.
    /// </summary>
    public void OnMoreButtonsClick()
    {
        if (morebuttonstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(Rating.gameObject, MoreButtonsTransitionTime, Vector3.zero);
            TweenScale.Begin(NoAds.gameObject, MoreButtonsTransitionTime, Vector3.zero);
            TweenScale.Begin(Restore.gameObject, MoreButtonsTransitionTime, Vector3.zero);
            TweenPosition.Begin(Rating.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
            TweenPosition.Begin(NoAds.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
            TweenPosition.Begin(Restore.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
            TweenRotation.Begin(MoreButtons.gameObject, MoreButtonsTransitionTime, Quaternion.Euler(0, 0, 360));
            morebuttonstate = ToggleButtonStates.Closed;
        }
        else
        {
            TweenScale.Begin(Rating.gameObject, MoreButtonsTransitionTime, Vector3.one);
            TweenScale.Begin(NoAds.gameObject, MoreButtonsTransitionTime, Vector3.one);
            TweenScale.Begin(Restore.gameObject, MoreButtonsTransitionTime, Vector3.one);
            TweenPosition.Begin(Rating.gameObject, MoreButtonsTransitionTime, RatingsPosition);
            TweenPosition.Begin(NoAds.gameObject, MoreButtonsTransitionTime, NoAdsPosition);
            TweenPosition.Begin(Restore.gameObject, MoreButtonsTransitionTime, RestorePosition);
            TweenRotation.Begin(MoreButtons.gameObject, MoreButtonsTransitionTime, Quaternion.Euler(0, 0, 180));
            morebuttonstate = ToggleButtonStates.Open;
        }
    }

    /// <summary>
    /// AudioListener.volume is global, so this mutes every sound except the music, which ignores
    /// the listener volume.
    /// </summary>
    public void OnSettingsSoundClick()
    {
        if (soundstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.zero);
            soundstate = ToggleButtonStates.Closed;
            AudioListener.volume = 0;
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.one);
            soundstate = ToggleButtonStates.Open;
            AudioListener.volume = 1;
        }
    }

    /// <summary>
    /// Music is muted through the music source's own volume, not through the listener.
    /// </summary>
    public void OnSettingsMusicClick()
    {
        if (musicstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.zero);
            musicstate = ToggleButtonStates.Closed;
            audioS.volume = 0;
        }
        else
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.one);
            musicstate = ToggleButtonStates.Open;
            audioS.volume = 1;
        }
    }

    /// <summary>
    /// Selects tilt steering. A click while tilt is already selected does nothing, so the two
    /// controls act as a radio pair.
    /// </summary>
    public void OnSettingsControl01Click()
    {
        if (tiltcontrolstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);
            tiltcontrolstate = ToggleButtonStates.Open;
        }
    }

    public void OnSettingsControl02Click()
    {
        if (tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);
            tiltcontrolstate = ToggleButtonStates.Closed;
        }
    }

    /// <summary>
    /// The player is leaving the main menu, so Escape stops quitting the game.
    /// </summary>
    public void OnRaceClick()
    {
        ismainmenu = false;
        
        MainMenu.alpha = 0.0f;
        CarSelection.alpha = 1.0f;
        if (admobInter != null)
        {
            admobInter.showInterstitial();
        }
        
    }

    public void OnCarSelectionBackClick()
    {
        MainMenu.alpha = 1.0f;
        CarSelection.alpha = 0.0f;
        Background.alpha = 1.0f;
        ismainmenu = true;
        if (admobInter != null)
        {
            admobInter.showInterstitial();
        }
    }

    /// <summary>
    /// Only swaps panels. The lock checks elsewhere disable nextBt while a locked car or color is
    /// shown.
    /// </summary>
    public void OnCarSelectionNextClick()
    {
        CarSelection.alpha = 0.0f;
        LevelSelection.alpha = 1;
    }

    public void OnLevelSelectionBackClick()
    {
        LevelSelection.alpha = 0.0f;
        CarSelection.alpha = 1.0f;
        if (admobInter != null)
        {
            admobInter.showInterstitial();
        }        
    }

    /// <summary>
    /// Sets Shared.Instance.env to "01" and loads scene index 1 asynchronously behind the loading
    /// panel, with timeScale set back to 1. Levels 2 and 3 load the same scene with "02" and "03".
    /// </summary>
    public void OnLevelSelectionNextClick()
    {

        Background.alpha = 0.0f;
        LevelSelection.alpha = 0;
        Time.timeScale = 1;
        loadingPanel.alpha = 1;
        Shared.Instance.env = "01";
        Application.LoadLevelAsync(1);
    }

    /// <summary>
    /// Deducts the price chosen by levelNum, 5000 for level 2 or 10000 for level 3, saves it and
    /// marks that level unlocked. The balance was checked when the popup was opened.
    /// </summary>
    public void onLevelPopupYes()
    {
        if (levelNum==2)
        {
            Shared.Instance.currency -= 5000;
            Shared.Instance.SaveScore();
            string lab;
            cashAmount.text = lab = Shared.Instance.currency.ToString();
            cashAmtShop.text = lab;
            cashAmtLevel.text = lab;
            level2Locked.alpha = 0;
            PlayerPrefs.SetString("level2", "no");
        }
        else if (levelNum == 3)
        {
            Shared.Instance.currency -= 10000;
            Shared.Instance.SaveScore();
            string lab;
            cashAmount.text = lab = Shared.Instance.currency.ToString();
            cashAmtShop.text = lab;
            cashAmtLevel.text = lab;
            level3Locked.alpha = 0;
            PlayerPrefs.SetString("level3", "no");
        }
        popupLevel.alpha = 0;
    }

    public void onLevelPopupNo()
    {
        popupLevel.alpha = 0;
    }

    /// <summary>
    /// Level 2 costs 5000. If it is locked and affordable, the confirm popup opens. If it is locked
    /// and too costly, the cash shop opens and remembers to come back here. Once it is unlocked,
    /// the scene loads with env "02".
    /// </summary>
    public void OnLevelSelectionNextClick2()
    {
        
        if (PlayerPrefs.GetString("level2", "yes") == "yes")
        {
            levelNum = 2;
            if (Shared.Instance.currency >= 5000)
            {
                popupLevel.alpha = 1;
            }
            else
            {
                BuyCashSelection.alpha = 1;
                LevelSelection.alpha = 0;
                isFromLevelSelection = true;
            }
        }
        else
        {
            Background.alpha = 0.0f;
            LevelSelection.alpha = 0;
            Time.timeScale = 1;
            loadingPanel.alpha = 1;
            Shared.Instance.env = "02";
            Application.LoadLevelAsync(1);
        }
    }

    /// <summary>
    /// Same flow for level 3 at a price of 10000 and env "03".
    /// </summary>
    public void OnLevelSelectionNextClick3()
    {
        
        if (PlayerPrefs.GetString("level3", "yes") == "yes")
        {
            levelNum = 3;
            if (Shared.Instance.currency >= 10000)
            {
                popupLevel.alpha = 1;
            }
            else
            {
                BuyCashSelection.alpha = 1;
                LevelSelection.alpha = 0;
                isFromLevelSelection = true;
            }
        }
        else
        {
            Background.alpha = 0.0f;
            LevelSelection.alpha = 0;
            Time.timeScale = 1;
            loadingPanel.alpha = 1;
            Shared.Instance.env = "03";
            Application.LoadLevelAsync(1);
        }
    }

    /// <summary>
    /// Returns to whichever panel opened the shop. The flag is cleared so that a later visit from
    /// car selection returns there.
    /// </summary>
    public void OnBuyCashBackClick()
    {
        if (isFromLevelSelection)
        {
            BuyCashSelection.alpha = 0.0f;
            LevelSelection.alpha = 1;
            isFromLevelSelection = false;
        }
        else
        {
            BuyCashSelection.alpha = 0.0f;
            CarSelection.alpha = 1;
        }

    }

    public void OnCarSelectionBuyCashClick()
    {
        BuyCashSelection.alpha = 1.0f;
        CarSelection.alpha = 0;
    }

    /// <summary>
    /// Moves to the next color and wraps past the last sprite back to 0; with four colors, 3 steps
    /// to 0. The chosen index is saved under SelectedColor.
    /// </summary>
    public void onCarPaintChangeLeft()
    {
        currentColor++;
        if (currentColor < carTextures.Length)
        {
            PlayerPrefs.SetString("SelectedColor", string.Empty + currentColor);
            selectedCar.sprite2D = carTextures[currentColor];
            // While the car itself is locked, its overlay and price stay as they are, so color
            // locks are shown only for an owned car.
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
                
            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];

            }
            else
            {
                carLock.alpha = 0;
                nextBt.enabled = true;
            }

        }
        else
        {
            currentColor = 0;
            PlayerPrefs.SetString("SelectedColor", "0");
            selectedCar.sprite2D = carTextures[currentColor];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];

            }
            else
            {
                carLock.alpha = 0;
                nextBt.enabled = true;
            }
        }
    }
    /// <summary>
    /// Moves to the previous color and wraps from 0 to the last sprite index.
    /// </summary>
    public void onCarPaintChangeRight()
    {
        currentColor--;
        if (currentColor >= 0)
        {
            PlayerPrefs.SetString("SelectedColor", string.Empty + currentColor);
            selectedCar.sprite2D = carTextures[currentColor];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];

            }
            else
            {
                carLock.alpha = 0;
                nextBt.enabled = true;
            }
        }
        else
        {
            currentColor = carTextures.Length -1;
            PlayerPrefs.SetString("SelectedColor", string.Empty + currentColor);
            selectedCar.sprite2D = carTextures[currentColor];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
            }
            else if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];

            }
            else
            {
                carLock.alpha = 0;
                nextBt.enabled = true;
            }
        }
        
    }
    /// <summary>
    /// Moves to the next car and wraps past cars.Length back to car 1. carPowerUps runs first, and
    /// a locked car then disables the upgrade buttons it enabled. Color prices are loaded only for
    /// an unlocked car, because only that branch reads carColor.
    /// </summary>
    public void onCarChangeLeft()
    {
        currentCar++;
        if (currentCar <= cars.Length)
        {
            carPowerUps();
            selectedCar.sprite2D = cars[currentCar - 1];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;
            }
            else
            {
                // Loads this car's color prices so that carColor matches currentCar before it is
                // indexed.
                Shared.Instance.loadCarColor(currentCar.ToString());
                if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
                {
                    carLock.alpha = 1;
                    nextBt.enabled = false;
                    carLockLabel.text = Shared.Instance.carColor[currentColor];
                }
                else
                {
                    carLock.alpha = 0;
                    nextBt.enabled = true;
                }

            }
            // Saved zero-padded, for example "03", the format that Start parses.
            PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
            Debug.Log("car selected " + currentCar);
            // Loads the new car's color sprites and shows the same color index as before the
            // switch.
            carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
            selectedCar.sprite2D = carTextures[currentColor];
        }
        else
        {
            currentCar = 1;
            carPowerUps();
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;
            }
            else
            {
                Shared.Instance.loadCarColor(currentCar.ToString());
                if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
                {
                    carLock.alpha = 1;
                    nextBt.enabled = false;
                    carLockLabel.text = Shared.Instance.carColor[currentColor];
                }
                else
                {
                    carLock.alpha = 0;
                    nextBt.enabled = true;
                }

            }
            carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
            selectedCar.sprite2D = cars[currentCar - 1];
            selectedCar.sprite2D = carTextures[currentColor];
            PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
            Debug.Log("car selected " + currentCar);
        }
    }

    /// <summary>
    /// Mirror of onCarChangeLeft: moves to the previous car and wraps from car 1 to cars.Length.
    /// </summary>
    public void onCarChangeRight()
    {
        currentCar--;
        if (currentCar > 0)
        {
            carPowerUps();
            selectedCar.sprite2D = cars[currentCar - 1];
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;
            }
            else
            {
                Shared.Instance.loadCarColor(currentCar.ToString());
                if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
                {
                    carLock.alpha = 1;
                    nextBt.enabled = false;
                    carLockLabel.text = Shared.Instance.carColor[currentColor];
                }
                else
                {
                    carLock.alpha = 0;
                    nextBt.enabled = true;
                }

            }
            carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
            selectedCar.sprite2D = carTextures[currentColor];
            PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
            Debug.Log("car selected " + currentCar);
        }
        else
        {
            currentCar = cars.Length;
            carPowerUps();
            if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carLocked[currentCar - 1];
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;
            }
            else
            {
                Shared.Instance.loadCarColor(currentCar.ToString());
                if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
                {
                    carLock.alpha = 1;
                    nextBt.enabled = false;
                    carLockLabel.text = Shared.Instance.carColor[currentColor];
                }
                else
                {
                    carLock.alpha = 0;
                    nextBt.enabled = true;
                }

            }
            carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
            selectedCar.sprite2D = cars[currentCar - 1];
            selectedCar.sprite2D = carTextures[currentColor];
            PlayerPrefs.SetString("SelectedCar", "0" + currentCar);
            Debug.Log("car selected " + currentCar);
        }
    }

    /// <summary>
    /// Only opens the confirm popup. popupYesClicked decides whether the car or the color is being
    /// bought.
    /// </summary>
    public void carUnlockClicked()
    {
        popup.alpha = 1;
    }

    /// <summary>
    /// Buys whatever blocks the current choice, checking the car first. If the car is locked and
    /// affordable, its price is paid; if the current color is also locked, the overlay then shows
    /// the color's price, so a second confirm buys it. Otherwise an affordable locked color is
    /// bought. If neither applies, the cash shop opens.
    /// </summary>
    public void popupYesClicked()
    {
        float carLockValue = float.Parse(Shared.Instance.carLocked[currentCar - 1]);
        // Loads the current car's color prices so that carColor matches currentCar before its
        // price is read.
        Shared.Instance.loadCarColor(currentCar.ToString());
        float carColorValue = float.Parse(Shared.Instance.carColor[currentColor]);
        if (float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0 && Shared.Instance.currency >= carLockValue)
        {
            // Marks the car owned and saves the lock table, then charges the price and saves the
            // new balance.
            Shared.Instance.carLocked[currentCar - 1] = "0";
            Shared.Instance.StoreData();
            Shared.Instance.currency -= carLockValue;
            Shared.Instance.SaveScore();
            string lab;
            cashAmount.text = lab = Shared.Instance.currency.ToString();
            cashAmtShop.text = lab;
            cashAmtLevel.text = lab;
            if (float.Parse(Shared.Instance.carColor[currentColor]) > 0)
            {
                carLock.alpha = 1;
                nextBt.enabled = false;
                carLockLabel.text = Shared.Instance.carColor[currentColor];
                popup.alpha = 0;
            }
            else
            {
                nextBt.enabled = true;
                carLock.alpha = 0;
                popup.alpha = 0;
            }
            // Rebuilds the bars and re-enables the upgrade buttons for the car that is now owned.
            carPowerUps();
        }
        else if (Shared.Instance.currency >= carColorValue && float.Parse(Shared.Instance.carColor[currentColor]) > 0)
        {
            // Only this car's entry for the current color is zeroed and stored.
            Shared.Instance.carColor[currentColor] = "0";
            Shared.Instance.storeCarColor(currentCar.ToString());
            Shared.Instance.currency -= carColorValue;
            Shared.Instance.SaveScore();
            string lab;
            cashAmount.text = lab = Shared.Instance.currency.ToString();
            cashAmtShop.text = lab;
            cashAmtLevel.text = lab;
            nextBt.enabled = true;
            carLock.alpha = 0;
            popup.alpha = 0;


        }
        else
        {
            BuyCashSelection.alpha = 1;
            CarSelection.alpha = 0;
            popup.alpha = 0;
        }
    }
     
    public void popupNoClicked()
    {
        popup.alpha = 0;
    }

    /// <summary>
    /// Buys the next unpaid tier of the upgrade chosen by powerUpSelected. It deducts that tier's
    /// own price, raises and stores the matching Shared.Instance stat, sets the tier to "0", saves
    /// carsStructure and moves the label to the next tier's price. Speed gains 0.05 per tier,
    /// handling 1 then 0.5 then 0.5, and braking 0.0015 per tier. Nothing changes when every tier
    /// is already paid.
    /// </summary>
    public void popup2YesClicked()
    {
        if (powerUpSelected == 1)
        {
            if (float.Parse((carsStructure[currentCar - 1])["powerup1"][0]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup1"][0]);
                Shared.Instance.SaveScore();
                // Stats are kept as strings, so each one is parsed, raised and written back; for
                // example, a velocity of 1.2 becomes 1.25.
                float value = float.Parse(Shared.Instance.carVelocity[currentCar - 1]);
                value += 0.05f;
                Shared.Instance.carVelocity[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarVelocity();
                (carsStructure[currentCar - 1])["powerup1"][0] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel1.text = (carsStructure[currentCar - 1])["powerup1"][1];
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
            }
            else if (float.Parse((carsStructure[currentCar - 1])["powerup1"][1]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup1"][1]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carVelocity[currentCar - 1]);
                value += 0.05f;
                Shared.Instance.carVelocity[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarVelocity();
                (carsStructure[currentCar - 1])["powerup1"][1] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel1.text = (carsStructure[currentCar - 1])["powerup1"][2];
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
            }
            else if (float.Parse((carsStructure[currentCar - 1])["powerup1"][2]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup1"][2]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carVelocity[currentCar - 1]);
                value += 0.05f;
                Shared.Instance.carVelocity[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarVelocity();
                (carsStructure[currentCar - 1])["powerup1"][2] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                // The last tier is bought, so there is no further price to show.
                powerUpLabel1.text = string.Empty;
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
                powerUp1Bt.enabled = false;
                powerUp2Bt.enabled = false;
                powerUp3Bt.enabled = false;
            }
            // carPowerUps then recomputes every bar and resets all three buttons' enabled state
            // from the tier prices.
            carPowerUps();
        }
        else if (powerUpSelected == 2)
        {
            if (float.Parse((carsStructure[currentCar - 1])["powerup2"][0]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup2"][0]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carHandling[currentCar - 1]);
                value += 1f;
                Shared.Instance.carHandling[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarHandling();
                (carsStructure[currentCar - 1])["powerup2"][0] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel2.text = (carsStructure[currentCar - 1])["powerup2"][1];
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
            }
            else if (float.Parse((carsStructure[currentCar - 1])["powerup2"][1]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup2"][1]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carHandling[currentCar - 1]);
                value += 0.5f;
                Shared.Instance.carHandling[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarHandling();
                (carsStructure[currentCar - 1])["powerup2"][1] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel2.text = (carsStructure[currentCar - 1])["powerup2"][2];
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
            }
            else if (float.Parse((carsStructure[currentCar - 1])["powerup2"][2]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup2"][2]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carHandling[currentCar - 1]);
                value += 0.5f;
                Shared.Instance.carHandling[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarHandling();
                (carsStructure[currentCar - 1])["powerup2"][2] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel2.text = string.Empty;
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
                powerUp2Bt.enabled = false;
            }
            // Recomputes the bars and buttons after a handling purchase.
            carPowerUps();
        }
        else if (powerUpSelected == 3)
        {
            if (float.Parse((carsStructure[currentCar - 1])["powerup3"][0]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup3"][0]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carBraking[currentCar - 1]);
                value += 0.0015f;
                Shared.Instance.carBraking[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarBraking();
                (carsStructure[currentCar - 1])["powerup3"][0] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel3.text = (carsStructure[currentCar - 1])["powerup3"][1];
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
            }
            else if (float.Parse((carsStructure[currentCar - 1])["powerup3"][1]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup3"][1]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carBraking[currentCar - 1]);
                value += 0.0015f;
                Shared.Instance.carBraking[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarBraking();
                (carsStructure[currentCar - 1])["powerup3"][1] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel3.text = (carsStructure[currentCar - 1])["powerup3"][2];
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
            }
            else if (float.Parse((carsStructure[currentCar - 1])["powerup3"][2]) > 0)
            {
                Shared.Instance.currency -= float.Parse((carsStructure[currentCar - 1])["powerup3"][2]);
                Shared.Instance.SaveScore();
                float value = float.Parse(Shared.Instance.carBraking[currentCar - 1]);
                value += 0.0015f;
                Shared.Instance.carBraking[currentCar - 1] = value.ToString();
                Shared.Instance.StoreCarBraking();
                (carsStructure[currentCar - 1])["powerup3"][2] = "0";
                Shared.Instance.storePowerUps(carsStructure);
                powerUpLabel3.text = string.Empty;
                popup2.alpha = 0;
                powerUpSelected = 0;
                string lab;
                cashAmount.text = lab = Shared.Instance.currency.ToString();
                cashAmtShop.text = lab;
                cashAmtLevel.text = lab;
                powerUp3Bt.enabled = false;
            }
            // Recomputes the bars and buttons after a braking purchase.
            carPowerUps();
        }
    }

    public void popup2NoClicked()
    {
        popup2.alpha = 0;
    }

    /// <summary>
    /// Opens the confirm popup only when the next unpaid tier passes a fixed threshold of 1000,
    /// 2000 or 3000 for tiers 0, 1 and 2. The amount charged later is the tier price in
    /// carsStructure, not these thresholds. In every other case, including when all tiers are
    /// bought, it opens the cash shop.
    /// </summary>
    public void upgradeSpeed()
    {
        powerUpSelected = 1;
        if (float.Parse((carsStructure[currentCar - 1])["powerup1"][0]) > 0 && Shared.Instance.currency >= 1000)
        {
            popup2.alpha = 1;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup1"][1]) > 0 && Shared.Instance.currency >= 2000)
        {
            popup2.alpha = 1;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup1"][2]) > 0 && Shared.Instance.currency >= 3000)
        {
            popup2.alpha = 1;
        }
        else
        {
            BuyCashSelection.alpha = 1;
            CarSelection.alpha = 0;
        }

    }
    /// <summary>
    /// Same gate for handling, using the tier prices under powerup2.
    /// </summary>
    public void upgradeHandling()
    {
        powerUpSelected = 2;
        if (float.Parse((carsStructure[currentCar - 1])["powerup2"][0]) > 0 && Shared.Instance.currency >= 1000)
        {
            popup2.alpha = 1;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup2"][1]) > 0 && Shared.Instance.currency >= 2000)
        {
            popup2.alpha = 1;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup2"][2]) > 0 && Shared.Instance.currency >= 3000)
        {
            popup2.alpha = 1;
        }
        else
        {
            BuyCashSelection.alpha = 1;
            CarSelection.alpha = 0;
        }

    }
    /// <summary>
    /// Same gate for braking, using the tier prices under powerup3.
    /// </summary>
    public void upgradeBraking()
    {
        powerUpSelected = 3;
        if (float.Parse((carsStructure[currentCar - 1])["powerup3"][0]) > 0 && Shared.Instance.currency >= 1000)
        {
            popup2.alpha = 1;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup3"][1]) > 0 && Shared.Instance.currency >= 2000)
        {
            popup2.alpha = 1;
        }
        else if (float.Parse((carsStructure[currentCar - 1])["powerup3"][2]) > 0 && Shared.Instance.currency >= 3000)
        {
            popup2.alpha = 1;
        }
        else
        {
            BuyCashSelection.alpha = 1;
            CarSelection.alpha = 0;
        }

    }

    /// <summary>
    /// Quits the application; in the Unity editor, Application.Quit has no effect.
    /// </summary>
    public void gamequit()
    {
        Application.Quit();
    }

    #endregion
}
