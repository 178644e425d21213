// Used in InGameUi for setting Sound, Music & Controller setting prefs
using UnityEngine;

public class InGameNotifier : MonoBehaviour
{
    /// <summary>
    /// Two-state flag shared by the sound, music and tilt-control toggles; Open means on or
    /// selected, Closed means off.
    /// </summary>
    private enum ToggleButtonStates
    {
        Closed = 0,
        Open = 1
    }

    /// <summary>
    /// Touch panel for the tilt scheme; hidden on pause and game over, shown again on resume when
    /// selectedCtrl is "isTilt".
    /// </summary>
    public GameObject controlPanelSpeedBreak;
    /// <summary>
    /// Touch panel for the analog scheme, toggled the same way when selectedCtrl is "isAnalog".
    /// </summary>
    public GameObject controlPanelAnalogSpeedBreak;
    /// <summary>
    /// Indexed by the "SelectedCar" pref in Start: "01" picks element 0, up to "07" picking element
    /// 6.
    /// </summary>
    public TransformCarController[] PlayerCars;
    /// <summary>
    /// Traffic cars scanned for overtakes every 0.7 seconds and searched by the horn for the
    /// nearest car ahead.
    /// </summary>
    public TransformCarControllerAI[] AICars;

    public UIPanel PauseScreen;

    public GameObject[] Cameras;
    /// <summary>
    /// Index into Cameras of the active camera; Start sets it to 1 and OnChangeCameraClick advances
    /// it.
    /// </summary>
    private int CurrentActiveCamera;
    private TransformCarController CurrentCar;

    public UILabel distance;
    public UILabel speed;
    public UILabel score;
    public AdmobVNTIS_Interstitial admobInter;

    public UILabel health;
    /// <summary>
    /// Displayed health, stepped down one point per frame toward the car's real health so the label
    /// counts down instead of jumping.
    /// </summary>
    int healthPer;

    //pause screen
    private ToggleButtonStates soundstate;
    private ToggleButtonStates musicstate;
    /// <summary>
    /// Mirrors selectedCtrl for the pause-screen icons: Open while tilt is selected, Closed for
    /// analog.
    /// </summary>
    private ToggleButtonStates tiltcontrolstate;

    public UI2DSprite sound;
    public UI2DSprite music;
    public UI2DSprite control01;
    public UI2DSprite control02;

    //gameover screen
    public UILabel GameOverDistance;
    public UILabel GameOverDistanceMoney;
    public UILabel totalSpeed;
    public UILabel totalSpeedMoney;
    public UILabel overtake;
    public UILabel overtakeMoney;
    public UILabel totalMoney;

    /// <summary>
    /// Lane derived from the player's x position: 1 to 4 from left to right, or 0 in a gap between
    /// lanes or off the road.
    /// </summary>
    int playerLane;

    /// <summary>
    /// AI cars passed this run; each is worth 20 currency at game over.
    /// </summary>
    int overTakeCount;
    /// <summary>
    /// True while the car is at or above MaxSpeed; drives the top-speed timer and its label.
    /// </summary>
    bool isFast;

    float timeStart;
    float timeEnd;
    /// <summary>
    /// Seconds spent at max speed, summed over completed stretches; a stretch is added only when
    /// speed drops below MaxSpeed.
    /// </summary>
    float elapsedTime;

    public UIPanel GameOverScreen;

    public VehicleRenderers carTexture;
    public ButtonsNotifier carSelected;

    public UIButton pause;

    public UIButton cameraButton;
    public UILabel topSpeedLabel;
    public UIPlayTween labelTween;
    /// <summary>
    /// Phase of the overtake label: true means the next showLabel2 call plays the tween forward,
    /// false means it plays it in reverse and stops.
    /// </summary>
    bool isActive;
    public UILabel overtakeLabel;
    public UIPlayTween labelTween2;

    /// <summary>
    /// Either "isTilt" or "isAnalog"; stored under the "Controller" pref and flipped by both
    /// pause-screen control buttons.
    /// </summary>
    public string selectedCtrl;
    /// <summary>
    /// Set when the control scheme changes while paused, so resuming reloads the level instead of
    /// just unpausing.
    /// </summary>
    private bool isControlSelected;

    public GameObject[] Ctrls;

    /// <summary>
    /// Guards the game-over branch of UpdateGUI so the payout and save happen once per run.
    /// </summary>
    private bool isGameEnd;

    public UIPanel popupAds;
    /// <summary>
    /// Index into ButtonsNotifier.products, chosen when the purchase popup opens.
    /// </summary>
    private int SelectedPurchase;

    public UIButton adsBt;

    void Awake()
    {

        // The control scheme must be known before SetSelectedControl picks which objects to
        // activate.
        selectedCtrl = PlayerPrefs.GetString("Controller", "isTilt");
        SetSelectedControl();

        // Must run before the checks below, because it loads soundstate and musicstate from prefs.
        SetPreferences();

        // The first AudioSource on this object is used as the music track.
        audio = this.GetComponents<AudioSource>();
        audioS = audio[0];
        audioS.Play();
        // Music ignores AudioListener.volume, so the sound toggle, which mutes the listener
        // globally, leaves music alone; music is muted through audioS.volume instead.
        audioS.ignoreListenerVolume = true;

        if (musicstate == ToggleButtonStates.Closed)
            audioS.volume = 0;

        if (soundstate == ToggleButtonStates.Closed)
            AudioListener.volume = 0;
    }

    public void FBShares()
    {
        Application.OpenURL("https://www.facebook.com/pelnovik/?fref=ts");
    }

    /// <summary>
    /// Freezes game time while the game is hidden and restores normal speed when it is shown again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

    }

    void SetInit()
    {
        this.enabled = true;
    }

    private System.Collections.Generic.Dictionary<string, string[]> feedProperties;

    void Start()
    {
        // When the named scene object is absent, admobInter keeps whatever value it already had,
        // and the later interstitial calls skip it if null.
        if (GameObject.Find("AdmobVNTISInterstitialObject") != null)
        {
            admobInter = GameObject.Find("AdmobVNTISInterstitialObject").GetComponent<AdmobVNTIS_Interstitial>();
        }

        // Car stats must be loaded into Shared before the switch below parses them.
        Shared.Instance.LoadCarVelocity();
        Shared.Instance.LoadCarBraking();
        Shared.Instance.LoadCarHandling();

        isGameEnd = false;
        isControlSelected = false;

        CurrentActiveCamera = 1;
        // Maps "01" through "07" to PlayerCars indices 0 to 6 and copies that car's speed,
        // steering and braking from the loaded string stats; any other value matches no case and
        // leaves CurrentCar unassigned.
        switch (PlayerPrefs.GetString("SelectedCar", "01"))
        {
            case "01":
                CurrentCar = PlayerCars[0];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[0]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[0]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[0]);
                break;
            case "02":
                CurrentCar = PlayerCars[1];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[1]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[1]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[1]);
                break;
            case "03":
                CurrentCar = PlayerCars[2];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[2]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[2]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[2]);
                break;
            case "04":
                CurrentCar = PlayerCars[3];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[3]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[3]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[3]);
                break;
            case "05":
                CurrentCar = PlayerCars[4];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[4]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[4]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[4]);
                break;
            case "06":
                CurrentCar = PlayerCars[5];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[5]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[5]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[5]);
                break;
            case "07":
                CurrentCar = PlayerCars[6];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[6]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[6]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[6]);
                break;
        }

        elapsedTime = 0;
        // Overtake detection is polled every 0.7 seconds instead of every frame, starting at once.
        InvokeRepeating("OverTakes", 0, 0.7f);

        healthPer = 100;

        // A return value of 1 means ads were already removed, so the purchase button is disabled.
        if (Shared.Instance.isRemoveAdsDone() == 1)
		    adsBt.enabled = false;
    }

    public void OverTakes()
    {
        // Lane bands along x: lane 1 from -RoadEdge to -2.2696, lane 2 from -2.0485 to -0.165,
        // lane 3 from 0.165 to 2.0485, lane 4 from 2.2696 to RoadEdge; x = -1.0 gives lane 2,
        // while x = -2.1 lies in a gap and gives 0.
        if (CurrentCar.transform.position.x > -TransformCarController.RoadEdge && CurrentCar.transform.position.x < -2.2696f)
        {
            playerLane = 1;
        }
        else if (CurrentCar.transform.position.x > -2.0485f && CurrentCar.transform.position.x < -0.165f)
        {
            playerLane = 2;
        }
        else if (CurrentCar.transform.position.x > 0.165f && CurrentCar.transform.position.x < 2.0485f)
        {
            playerLane = 3;
        }
        else if (CurrentCar.transform.position.x > 2.2696f && CurrentCar.transform.position.x < TransformCarController.RoadEdge)
        {
            playerLane = 4;
        }
        else
        {
            playerLane = 0;
        }

        for (int i = 0; i < AICars.Length; i++)
        {
            // An AI car ahead of the player becomes countable again, so a car that gets back in
            // front can be overtaken and counted a second time.
            if (AICars[i].transform.position.z > CurrentCar.transform.position.z)
                AICars[i].overtaken = false;
            // Only an AI car in the lane just right of the player counts: player x minus AI x must
            // lie between -1.8 and -1.0, and the AI must be behind by less than 5 on z. Player at
            // x -3.0, z 100 and AI at x -1.6, z 97 give -1.4 and -3, so it counts once.
            if (playerLane == 1 && AICars[i].lane == 2)
            {
                if (CurrentCar.transform.position.x - AICars[i].transform.position.x > -1.8)
                {
                    if (CurrentCar.transform.position.x - AICars[i].transform.position.x < -1.0)
                    {
                        if (AICars[i].transform.position.z - CurrentCar.transform.position.z < 0)
                        {
                            if (AICars[i].transform.position.z - CurrentCar.transform.position.z > -5 && !AICars[i].overtaken)
                            {
                                overTakeCount = overTakeCount + 1;
                                AICars[i].overtaken = true;
                                // Starts the label cycle: showLabel2 plays the tween forward now
                                // and reverses it 2.5 seconds later.
                                InvokeRepeating("showLabel2", 0, 2.5f);
                                isActive = true;
                                overtakeLabel.text = overTakeCount.ToString();
                            }
                        }
                    }
                }
            }

            else if (playerLane == 2 && AICars[i].lane == 3)
            {
                // Same offset and distance test as for lane 1, with the player in lane 2 and the
                // AI in lane 3.
                if (CurrentCar.transform.position.x - AICars[i].transform.position.x > -1.8)
                {
                    if (CurrentCar.transform.position.x - AICars[i].transform.position.x < -1.0)
                    {
                        if (AICars[i].transform.position.z - CurrentCar.transform.position.z < 0)
                        {
                            if (AICars[i].transform.position.z - CurrentCar.transform.position.z > -5 && !AICars[i].overtaken)
                            {
                                overTakeCount = overTakeCount + 1;
                                AICars[i].overtaken = true;
                                InvokeRepeating("showLabel2", 0, 2.5f);
                                isActive = true;
                                overtakeLabel.text = overTakeCount.ToString();

                            }
                        }
                    }
                }
            }

            else if (playerLane == 3 && AICars[i].lane == 4)
            {

                // Lane 3 to 4 is the last pair; a player in lane 4 or lane 0 has no pair, so no
                // overtake is counted there.
                if (CurrentCar.transform.position.x - AICars[i].transform.position.x > -1.8)
                {
                    if (CurrentCar.transform.position.x - AICars[i].transform.position.x < -1.0)
                    {
                        if (AICars[i].transform.position.z - CurrentCar.transform.position.z < 0)
                        {
                            if (AICars[i].transform.position.z - CurrentCar.transform.position.z > -5 && !AICars[i].overtaken)
                            {
                                overTakeCount = overTakeCount + 1;
                                AICars[i].overtaken = true;
                                InvokeRepeating("showLabel2", 0, 2.5f);
                                isActive = true;
                                overtakeLabel.text = overTakeCount.ToString();
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Alternates per call: plays the tween forward and clears isActive, then on the next call
    /// plays it in reverse, sets isActive again and cancels every pending showLabel2 invoke, so one
    /// overtake shows the label for about 2.5 seconds.
    /// </summary>
    void showLabel2()
    {
        labelTween2.Play(isActive);
        if (isActive == true)
        {
            isActive = false;
        }
        else
        {
            isActive = true;
            CancelInvoke("showLabel2");
        }
    }

    /// <summary>
    /// While isFast the tween keeps playing forward; once speed drops, the repeats are cancelled
    /// and the tween plays in reverse to hide the label.
    /// </summary>
    void showLabel()
    {
        if (isFast == true)
        {

        }
        else
        {
            CancelInvoke("showLabel");
        }
        labelTween.Play(isFast);
    }

    void LateUpdate()
    {
        UpdateGUI();

        //time till max speed

        if (CurrentCar.velo >= CurrentCar.MaxSpeed && isFast == false)
        {
            isFast = true;
            timeStart = Time.time;
        }
        else if (CurrentCar.velo < CurrentCar.MaxSpeed && isFast == true)
        {
            // Dropping below MaxSpeed closes the stretch: reaching max at t = 10 and dropping at t
            // = 13.5 adds 3.5 seconds to elapsedTime.
            isFast = false;
            timeEnd = Time.time;
            elapsedTime += (timeEnd - timeStart);
            Debug.Log("Invoked");
        }

        if (isFast == true)
        {
            InvokeRepeating("showLabel", 0, 2.5f);
            // The label shows only the current stretch, formatted like "03.5s", not the running
            // total.
            timeEnd = Time.time;
            topSpeedLabel.text = (timeEnd - timeStart).ToString("00.0") + "s";
        }
    }

    public void UpdateGUI()
    {
        // Distance labels stop changing once the car is destroyed, so the game-over screen reads
        // their last values.
        if (!CurrentCar.isDestroyed)
        {
            // distanceCovered is truncated to a whole number and divided by 100: 12345.6 shows
            // 123.45 as distance and 12345 as score.
            distance.text = ((float)((int)(CurrentCar.distanceCovered)) / 100).ToString();
            score.text = ((int)CurrentCar.distanceCovered).ToString();
        }

        //Car Speed (KPH)
        speed.text = ((int)(CurrentCar.velo * 209)).ToString();

        // Displayed health moves one point per frame toward the car's health and never counts up;
        // a drop from 100 to 80 takes 20 frames to show in full.
        if (healthPer > CurrentCar.health)
        {
            healthPer = healthPer - 1;
            health.text = (healthPer).ToString();
        }

        // Runs once: zeroes health, shows the game-over panel, hides the scheme's touch panel,
        // disables pause and camera, then pays out currency.
        if (CurrentCar.isDestroyed && isGameEnd == false)
        {
            isGameEnd = true;
            healthPer = 0;
            health.text = (healthPer).ToString();

            GameOverScreen.alpha = 1;

            switch (selectedCtrl)
            {
                case "isTilt":
                    controlPanelSpeedBreak.SetActive(false);
                    break;
                case "isAnalog":
                    controlPanelAnalogSpeedBreak.SetActive(false);
                    break;
            }

            pause.enabled = false;
            cameraButton.enabled = false;

            GameOverDistance.text = distance.text + " KM";
            // Distance pays 10 per km, formatted with no decimals: 12.3 km gives 123.
            GameOverDistanceMoney.text = (float.Parse(distance.text) * 10).ToString("f0");
            totalSpeed.text = elapsedTime.ToString("00.0") + " S";
            overtake.text = overTakeCount.ToString();
            // Each overtake pays 20: 4 overtakes give 80.
            overtakeMoney.text = (overTakeCount * 20).ToString();

            float topSpeedTime = 0;
            // Seconds at top speed are rounded to one decimal through the "00.0" string before
            // paying 10 per second: 7.26 becomes 7.3 and pays 73.
            if (float.TryParse(elapsedTime.ToString("00.0"), out topSpeedTime))
            {
                totalSpeedMoney.text = (topSpeedTime * 10).ToString();
            }

            float tempMoney = 0;
            // The TryParse calls only check that all three money labels parse, and tempMoney is
            // recomputed afterwards; with the examples above the total is 123 + 80 + 73 = 276,
            // added to the shared currency and saved.
            if (float.TryParse(GameOverDistanceMoney.text, out tempMoney) && float.TryParse(overtakeMoney.text, out tempMoney) && float.TryParse(totalSpeedMoney.text, out tempMoney))
            {
                tempMoney = float.Parse(GameOverDistanceMoney.text);
                tempMoney += float.Parse(overtakeMoney.text);
                tempMoney += float.Parse(totalSpeedMoney.text);

                totalMoney.text = tempMoney.ToString();

                Shared.Instance.currency += tempMoney;
                Debug.Log("brfore save currency: " + Shared.Instance.currency);
                Shared.Instance.SaveScore();
                Debug.Log("after save currency: " + Shared.Instance.currency);
            }

            // The interstitial is shown only after the payout has been saved.
            if (admobInter != null){
                admobInter.showInterstitial();
            }
        }
    }

    public void OnChangeCameraClick()
    {
        // Cycles through Cameras, wrapping to 0: with three cameras, index 2 goes to 0; exactly
        // one camera is left active.
        int tempActiveCamera = ((CurrentActiveCamera + 1) >= Cameras.Length) ? 0 : CurrentActiveCamera + 1;
        for (int i = 0; i < Cameras.Length; i++)
        {
            Cameras[i].SetActive(i == tempActiveCamera);
        }
        CurrentActiveCamera = tempActiveCamera;
    }

    /// <summary>
    /// Freezes game time, hides the touch panel for the current scheme, shows the pause panel with
    /// sound and music icons matching their states, and shows an interstitial when one was found.
    /// </summary>
    public void OnPauseClick()
    {
        switch (selectedCtrl)
        {
            case "isTilt":
                controlPanelSpeedBreak.SetActive(false);
                break;
            case "isAnalog":
                controlPanelAnalogSpeedBreak.SetActive(false);
                break;
        }

        Time.timeScale = 0;
        PauseScreen.alpha = 1;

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

        if (admobInter != null){
            admobInter.showInterstitial();
        }

    }

    public void OnPauseScreenRaceClick()
    {
        if (isControlSelected == true)
        {
            // A reload lets the new scheme from prefs take effect through Awake; timeScale is
            // global and stays 0 across the load unless reset here.
            Application.LoadLevelAsync(Application.loadedLevelName);
            isControlSelected = false;
            Time.timeScale = 1;
            SetSelectedControl();
        }
        else
        {
            // Scheme unchanged: hide the pause panel, resume time and bring back the touch panel
            // for the current scheme.
            PauseScreen.alpha = 0;
            Time.timeScale = 1;
            switch (selectedCtrl)
            {
                case "isTilt":
                    controlPanelSpeedBreak.SetActive(true);
                    controlPanelAnalogSpeedBreak.SetActive(false);
                    break;
                case "isAnalog":
                    controlPanelSpeedBreak.SetActive(false);
                    controlPanelAnalogSpeedBreak.SetActive(true);
                    break;
            }

        }


    }
    public void OnGameOverScreenRaceClick()
    {
        GameOverScreen.alpha = 0;
        // Listener volume is global and may have been zeroed by the sound toggle, so it is reset
        // before loading scene 1.
        AudioListener.volume = 1f;
        Application.LoadLevelAsync(1);
    }

    public AudioSource hornAudio;

    /// <summary>
    /// Finds the nearest AI car ahead in the player's own lane, using the same lane bands as
    /// OverTakes, and if it is under 20 units ahead asks it to decide on a lane change; tempDis
    /// starts huge so any car ahead can win.
    /// </summary>
    public void OnHornPress()
    {
        hornAudio.pitch = 1f;
        hornAudio.Play();

        TransformCarControllerAI tempAICar = null;
        float tempDis = 1000000f;//far away to find teh nearest car
        int tempLane;

        if (CurrentCar.transform.position.x > -TransformCarController.RoadEdge && CurrentCar.transform.position.x < -2.2696f)
        {
            tempLane = 1;
        }
        else if (CurrentCar.transform.position.x > -2.0485f && CurrentCar.transform.position.x < -0.165f)
        {
            tempLane = 2;
        }
        else if (CurrentCar.transform.position.x > 0.165f && CurrentCar.transform.position.x < 2.0485f)
        {
            tempLane = 3;
        }
        else if (CurrentCar.transform.position.x > 2.2696f && CurrentCar.transform.position.x < TransformCarController.RoadEdge)
        {
            tempLane = 4;
        }
        else
        {
            tempLane = 0;
        }

        for (int i = 0; i < AICars.Length; i++)
        {
            if (AICars[i].lane == tempLane)
            {
                // Only cars strictly ahead on z count, and the smallest gap wins: gaps of 30 and
                // 12 pick the 12 one, which is under 20 and gets nudged.
                if (AICars[i].transform.position.z > CurrentCar.transform.position.z && (AICars[i].transform.position.z - CurrentCar.transform.position.z) < tempDis)
                {
                    tempDis = AICars[i].transform.position.z - CurrentCar.transform.position.z;
                    tempAICar = AICars[i];
                }
            }
        }
        if (tempAICar != null && tempDis < 20f)
        {
            tempAICar.DecideLaneChanging();
        }
    }

    /// <summary>
    /// Opens the quit confirmation over the pause screen and saves the sound and music prefs;
    /// PopupYesClick leaves for scene 0 and PopupNoClick returns to the pause screen.
    /// </summary>
    public void OnPauseScreenQuitClick()
    {
        popup.alpha = 1;
        PauseScreen.alpha = 0;
        pause.enabled = false;
        cameraButton.enabled = false;
        PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
        PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");

    }

    /// <summary>
    /// Restores listener volume before loading scene 0, for the same reason as the game-over
    /// restart.
    /// </summary>
    public void OnGameOverScreenQuitClick()
    {
        AudioListener.volume = 1f;
        Application.LoadLevelAsync(0);
    }


    public UIPanel popup;

    public void PopupYesClick()
    {
        AudioListener.volume = 1f;
        Application.LoadLevelAsync(0);
    }

    public void PopupNoClick()
    {
        popup.alpha = 0;
        PauseScreen.alpha = 1;
        pause.enabled = true;
        cameraButton.enabled = true;
    }


    /// <summary>
    /// Reads the "Sound", "Music" and "Controller" prefs, defaulting to on and tilt, and sets each
    /// pause icon's scale instantly: zero hides an icon and one shows it, with control01 shown for
    /// tilt and control02 for analog.
    /// </summary>
    public void SetPreferences()
    {
        soundstate = (PlayerPrefs.GetString("Sound", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed);
        musicstate = (PlayerPrefs.GetString("Music", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed);
        tiltcontrolstate = (PlayerPrefs.GetString("Controller", "isTilt").Equals("isTilt") ? ToggleButtonStates.Open : ToggleButtonStates.Closed);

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

    /// <summary>
    /// Mutes or restores every source through AudioListener.volume except the music, which ignores
    /// the listener; the new state is saved at once.
    /// </summary>
    public void OnPauseSoundClick()
    {
        if (soundstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.zero);
            soundstate = ToggleButtonStates.Closed;
            PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
            AudioListener.volume = 0;
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0, Vector3.one);
            soundstate = ToggleButtonStates.Open;
            PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
            AudioListener.volume = 1;
        }
    }

    /// <summary>
    /// Changes only the music source's volume and saves the new state.
    /// </summary>
    public void OnPauseMusicClick()
    {
        if (musicstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(music.gameObject, 0, Vector3.zero);

            musicstate = ToggleButtonStates.Closed;
            PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
            audioS.volume = 0;
        }

        else
        {

            TweenScale.Begin(music.gameObject, 0, Vector3.one);
            musicstate = ToggleButtonStates.Open;
            PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
            audioS.volume = 1;
        }
    }

    /// <summary>
    /// Both control buttons behave alike: each flips the icons, switches selectedCtrl between tilt
    /// and analog, hides both touch panels, saves the choice and marks it so resuming reloads the
    /// level.
    /// </summary>
    public void OnPauseControl01Click()
    {
        Debug.Log("OPC1C");
        if (tiltcontrolstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);

            tiltcontrolstate = ToggleButtonStates.Open;
        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);

            tiltcontrolstate = ToggleButtonStates.Closed;
        }

        // A selectedCtrl other than "isTilt" or "isAnalog" is left unchanged.
        switch (selectedCtrl)
        {
            case "isTilt":
                selectedCtrl = "isAnalog";
                break;
            case "isAnalog":
                selectedCtrl = "isTilt";
                break;
        }

        switch (selectedCtrl)
        {
            case "isTilt":
                controlPanelSpeedBreak.SetActive(false);
                controlPanelAnalogSpeedBreak.SetActive(false);
                break;
            case "isAnalog":
                controlPanelSpeedBreak.SetActive(false);
                controlPanelAnalogSpeedBreak.SetActive(false);
                break;
        }

        PlayerPrefs.SetString("Controller", selectedCtrl);
        isControlSelected = true;
        //pressed once
    }

    public void OnPauseControl02Click()
    {
        if (tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);

            tiltcontrolstate = ToggleButtonStates.Closed;
        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);

            tiltcontrolstate = ToggleButtonStates.Open;
        }

        switch (selectedCtrl)
        {
            case "isTilt":
                selectedCtrl = "isAnalog";
                break;
            case "isAnalog":
                selectedCtrl = "isTilt";
                break;
        }

        switch (selectedCtrl)
        {
            case "isTilt":
                controlPanelSpeedBreak.SetActive(false);
                controlPanelAnalogSpeedBreak.SetActive(false);
                break;
            case "isAnalog":
                controlPanelSpeedBreak.SetActive(false);
                controlPanelAnalogSpeedBreak.SetActive(false);
                break;
        }

        PlayerPrefs.SetString("Controller", selectedCtrl);
        isControlSelected = true;
        //pressed once

    }

    /// <summary>
    /// Ctrls[0] is the tilt object and Ctrls[1] the analog one, and the matching touch panel is
    /// activated with it; an unknown scheme leaves everything as it was.
    /// </summary>
    private void SetSelectedControl()
    {
        switch (selectedCtrl)
        {
            case "isTilt":
                Ctrls[0].SetActive(true);
                Ctrls[1].SetActive(false);
                break;
            case "isAnalog":
                Ctrls[0].SetActive(false);
                Ctrls[1].SetActive(true);
                break;
        }

        switch (selectedCtrl)
        {
            case "isTilt":
                controlPanelSpeedBreak.SetActive(true);
                controlPanelAnalogSpeedBreak.SetActive(false);
                break;
            case "isAnalog":
                controlPanelSpeedBreak.SetActive(false);
                controlPanelAnalogSpeedBreak.SetActive(true);
                break;
        }

    }

    public void nothingDone()
    {

    }

    public void onAdsPurchaseClick()
    {
        // The ads purchase uses product index 5 and waits for confirmation in the popup.
        SelectedPurchase = 5;
        popupAds.alpha = 1;
    }

    public void onAdsPurchaseYes()
    {
        popupAds.alpha = 0;
        // Ads are marked removed and the button disabled only when Purchase returns true.
        if (AppStore.Purchase(ButtonsNotifier.products[SelectedPurchase]))
        {
            Shared.Instance.setRemoveAdsDone();
            adsBt.enabled = false;
        }
    }

    public void onAdsPurchaseNo()
    {
        popupAds.alpha = 0;
    }

    public void onLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public UnityEngine.AudioSource[] audio;
    private AudioSource audioS;
    public TweenPosition tweenPos1;
    public TweenPosition tweenPos2;
}
