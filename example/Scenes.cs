// The host's scenes: the objects and references that the game's Unity scenes hold, the clicks of their
// buttons, and what a player would see of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds each level's objects in code, binds button handlers by name and turns the state of the
/// loaded scene into the text that the host prints after every command.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The order sets each level's index (menu 0, race 1, items 2), which is the index that Program
    /// and LoadLevelAsync use; clearing first keeps a second call from adding the three levels
    /// again.
    /// </summary>
    public static void Register()
    {
        Engine.Levels.Clear();
        Engine.Levels.Add(new KeyValuePair<string, Action>("menu", Menu));
        Engine.Levels.Add(new KeyValuePair<string, Action>("race", Race));
        Engine.Levels.Add(new KeyValuePair<string, Action>("items", Items));
    }

    static void Menu()
    {
        new GameObject("AdmobVNTISObject").AddComponent<AdmobVNTIS>();
        new GameObject("AdmobVNTISInterstitialObject").AddComponent<AdmobVNTIS_Interstitial>();
        var ui = new GameObject("menu");
        ui.AddComponent<AudioSource>();
        var menu = ui.AddComponent<ButtonsNotifier>();
        // Fill touches only null fields, so these arrays and the bars below stay as set here; the
        // seven car sprites start null.
        menu.cars = new Sprite[7];
        menu.speedBar = Widgets<UISprite>("speedBar", 3);
        menu.handlingBar = Widgets<UISprite>("handlingBar", 3);
        menu.brakingBar = Widgets<UISprite>("brakingBar", 3);
        // Must come before the panel loop and Buttons, which read the panels and buttons that Fill
        // creates.
        Fill(menu);
        foreach (UIPanel panel in new[] { menu.Settings, menu.CarSelection, menu.LevelSelection, menu.BuyCashSelection, menu.ratePopup,
            menu.popupInapp, menu.popupLevel, menu.popup, menu.popup2 })
            panel.alpha = 0;
        menu.MoreButtons.transform.localPosition = new Vector3(400, -250, 0);
        menu.Rating.transform.localPosition = new Vector3(300, -250, 0);
        menu.NoAds.transform.localPosition = new Vector3(200, -250, 0);
        menu.Restore.transform.localPosition = new Vector3(100, -250, 0);
        menu.Facebook.transform.localPosition = new Vector3(400, -150, 0);
        // An entry such as upgradeSpeed=powerUp1Bt gives the powerUp1Bt button made by Fill the
        // handler upgradeSpeed; each bare name gets a new button.
        Buttons(menu, "OnSettingsClick OnSettingsSoundClick OnSettingsMusicClick OnSettingsControl01Click OnSettingsControl02Click " +
            "OnSettingsBackClick OnMoreButtonsClick OnRaceClick OnCarSelectionBackClick OnCarSelectionNextClick=nextBt " +
            "OnLevelSelectionBackClick OnCarSelectionBuyCashClick OnBuyCashBackClick onCarChangeLeft onCarChangeRight " +
            "onCarPaintChangeLeft onCarPaintChangeRight carUnlockClicked popupYesClicked popupNoClicked upgradeSpeed=powerUp1Bt " +
            "upgradeHandling=powerUp2Bt upgradeBraking=powerUp3Bt popup2YesClicked popup2NoClicked OnLevelSelectionNextClick " +
            "OnLevelSelectionNextClick2 OnLevelSelectionNextClick3 onLevelPopupYes onLevelPopupNo on25000Click on100000Click " +
            "on250000Click onUnlockAllClick=unlockBt onAdsPurchase=adsButton onRestore onPurchaseClose=inAppNo onLeaderBoard " +
            "onMoreGamesClick rateYes rateNo gamequit");
    }

    static void Race()
    {
        new GameObject("AdmobVNTISInterstitialObject").AddComponent<AdmobVNTIS_Interstitial>();
        var cars = new TransformCarController[7];
        for (int i = 0; i < cars.Length; i++)
        {
            // Names run from "01" to "07", and every car starts on the centre of the second lane.
            var car = new GameObject("0" + (i + 1));
            car.transform.position = new Vector3(TransformCarControllerAI.LaneCentres[1], 0, 0);
            car.AddComponent<SpriteRenderer>();
            cars[i] = car.AddComponent<TransformCarController>();
        }
        var traffic = new TransformCarControllerAI[8];
        for (int i = 0; i < traffic.Length; i++)
        {
            var car = new GameObject("traffic" + (i + 1));
            // Traffic starts 12 units apart from z 30, so traffic8 is at 30 + 12 × 7 = 114; lanes
            // cycle 2, 3, 1, 4, which gives traffic5 lane 2.
            car.transform.position = new Vector3(0, 0, 30 + 12 * i);
            traffic[i] = car.AddComponent<TransformCarControllerAI>();
            traffic[i].lane = new[] { 2, 3, 1, 4 }[i % 4];
            foreach (bool isLeft in new[] { true, false })
            {
                // Each traffic car gets a left and a right indicator, which stay off until their
                // renderer is enabled; Describe lists only the lit ones.
                var light = new GameObject(car.name + (isLeft ? " left" : " right") + " indicator");
                light.AddComponent<Renderer>().enabled = false;
                var indicator = light.AddComponent<Indicator>();
                indicator.car = traffic[i];
                indicator.isLeft = isLeft;
            }
        }
        var ui = new GameObject("race");
        ui.AddComponent<AudioSource>();
        var game = ui.AddComponent<InGameNotifier>();
        game.PlayerCars = cars;
        game.AICars = traffic;
        game.Cameras = new[] { new GameObject("front camera"), new GameObject("back camera"), new GameObject("top camera") };
        game.Cameras[0].SetActive(false);
        game.Cameras[2].SetActive(false);
        game.Ctrls = new[] { new GameObject("tilt controls"), new GameObject("analog controls") };
        game.carTexture = new GameObject("carTexture").AddComponent<VehicleRenderers>();
        game.carTexture.cars = cars;
        Fill(game);
        foreach (UIPanel panel in new[] { game.PauseScreen, game.GameOverScreen, game.popup, game.popupAds })
            panel.alpha = 0;
        game.health.text = "100";
        // Each tween is pointed at its label. The label starts at zero scale, so Describe shows it
        // as hidden, and the TweenScale that Begin adds is disabled at once so the label stays at
        // that scale.
        foreach (var (tween, label) in new[] { (game.labelTween, game.topSpeedLabel), (game.labelTween2, game.overtakeLabel) })
        {
            tween.tweenTarget = label.gameObject;
            label.transform.localScale = Vector3.zero;
            TweenScale shown = TweenScale.Begin(label.gameObject, 0.3f, Vector3.one);
            shown.enabled = false;
        }
        // As in Menu, the "=field" entries reuse buttons that Fill made, so this call must follow
        // Fill.
        Buttons(game, "OnChangeCameraClick=cameraButton OnPauseClick=pause OnPauseSoundClick OnPauseMusicClick OnPauseControl01Click " +
            "OnPauseControl02Click OnPauseScreenRaceClick OnPauseScreenQuitClick PopupYesClick PopupNoClick OnGameOverScreenRaceClick " +
            "OnGameOverScreenQuitClick OnHornPress FBShares onAdsPurchaseClick=adsBt onAdsPurchaseYes onAdsPurchaseNo onLeaderBoard");
    }

    static void Items()
    {
        var database = new GameObject("item database").AddComponent<InvDatabase>();
        database.items.Add(new InvBaseItem { id = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 1, maxItemLevel = 10 });
        database.items.Add(new InvBaseItem { id = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 5, maxItemLevel = 15 });
        database.items.Add(new InvBaseItem { id = 3, name = "Plate armour", slot = InvBaseItem.Slot.Body, minItemLevel = 10, maxItemLevel = 20 });
        database.items.Add(new InvBaseItem { id = 4, name = "Boots", slot = InvBaseItem.Slot.Boots, minItemLevel = 1, maxItemLevel = 5 });
        var character = new GameObject("character");
        var equipment = character.AddComponent<InvEquipment>();
        // ID 99 matches no kind in the database, so FindByID gives null for it.
        character.AddComponent<EquipItems>().itemIDs = new[] { 1, 3, 99 };
        var random = new GameObject("random item button").AddComponent<EquipRandomItem>();
        random.equipment = equipment;
        // Makes a button object named OnClick, so the command OnClick clicks the random item
        // button.
        Buttons(random, "OnClick");
    }

    static T[] Widgets<T>(string name, int count) where T : Component
    {
        // For ("speedBar", 3) this makes speedBar1, speedBar2 and speedBar3, each with one T.
        return Enumerable.Range(1, count).Select(i => new GameObject(name + i).AddComponent<T>()).ToArray();
    }

    // Gives each unset engine or interface reference of a script a new object named after the field.
    static void Fill(MonoBehaviour script)
    {
        // GetFields with no flags gives public fields only, so private references are left null.
        foreach (var field in script.GetType().GetFields())
        {
            Type type = field.FieldType;
            // The type test picks GameObject, AudioSource and any type whose name starts with UI
            // or Tween, such as UILabel, UIPanel or TweenScale.
            if (field.GetValue(script) == null && (type == typeof(GameObject) || type == typeof(AudioSource) || type.Name.StartsWith("UI") || type.Name.StartsWith("Tween")))
            {
                var go = new GameObject(field.Name);
                // A field named pause of type UIButton thus gets an object named pause that holds
                // a UIButton.
                field.SetValue(script, type == typeof(GameObject) ? go : go.AddComponent(type));
            }
        }
    }

    // Binds a button to each handler: "handler" makes a new button, "handler=field" binds the script's own.
    static void Buttons(MonoBehaviour script, string handlers)
    {
        foreach (string handler in handlers.Split(' '))
        {
            string[] parts = handler.Split('=');
            // The named field is read as it stands, so it must already hold a button; a new
            // button's object is named after its handler.
            UIButton button = parts.Length > 1 ? (UIButton)script.GetType().GetField(parts[1]).GetValue(script) : new GameObject(parts[0]).AddComponent<UIButton>();
            button.target = script;
            button.method = parts[0];
        }
    }

    // Clicks the button bound to the handler, as NGUI passes a click; false when the scene has none.
    public static bool Click(string handler)
    {
        // Only buttons on active objects are searched, and the first one whose handler matches is
        // clicked.
        UIButton button = UnityEngine.Object.FindObjectsOfType<UIButton>().FirstOrDefault(b => b.method == handler);
        button?.OnClick();
        return button != null;
    }

    public static string Describe()
    {
        // Each line gathers one kind of component from the active objects; a panel counts as shown
        // only when its alpha is above 0.
        var lines = new List<string> { "panels: " + string.Join(", ", All<UIPanel>().Where(p => p.alpha > 0).Select(p => p.gameObject.name)) };
        lines.Add("labels: " + string.Join(" | ", All<UILabel>().Select(l => l.gameObject.name + (l.transform.localScale.x == 0 ? " (hidden)" : "") + " = " + l.text)));
        lines.Add("sprites: " + string.Join(" | ", All<UI2DSprite>().Select(Sprite)));
        // A fill of 1/3 prints as 0.33, since F keeps at most two decimals.
        lines.Add("bars: " + string.Join(" ", All<UISprite>().Select(b => b.gameObject.name + " " + F(b.fillAmount))));
        lines.Add("disabled buttons: " + string.Join(" ", All<UIButton>().Where(b => !b.enabled).Select(b => b.method)));
        // The audio line is added only when the scene has an AudioSource, so the items scene
        // prints none.
        if (All<AudioSource>().Any())
            lines.Add("audio: " + string.Join(", ", All<AudioSource>().Select(a => a.gameObject.name + (a.isPlaying ? " playing" : " silent") + " volume " + F(a.volume)))
                + "; sound volume " + F(AudioListener.volume));
        foreach (var car in All<TransformCarController>())
            lines.Add("car " + car.gameObject.name + " paint " + car.GetComponent<SpriteRenderer>().sprite?.name + ": lane " + Lane(car.transform.position.x)
                + " x " + F(car.transform.position.x) + ", " + (int)(car.velo * 209) + " km/h, health " + F(car.health) + (car.isDestroyed ? ", destroyed" : ""));
        // Only active cars are found, so this is the z of the first active player car, or 0 when
        // there is none; a negative ahead means behind.
        float playerZ = All<TransformCarController>().Select(c => c.transform.position.z).FirstOrDefault();
        foreach (var car in All<TransformCarControllerAI>())
        {
            float ahead = car.transform.position.z - playerZ;
            var lights = All<Indicator>().Where(i => i.car == car && i.renderer.enabled).Select(i => i.isLeft ? "left" : "right");
            lines.Add(car.gameObject.name + ": lane " + car.lane + (car.ChangingLane != 0 ? " changing " + (car.ChangingLane < 0 ? "left" : "right") : "")
                + ", " + F(ahead) + " ahead" + (lights.Any() ? ", indicator " + string.Join(" ", lights) + " on" : ""));
        }
        var game = All<InGameNotifier>().FirstOrDefault();
        // Only the race scene has an InGameNotifier; its line names the active cameras, control
        // sets and the two control panels.
        if (game != null)
            lines.Add("active: " + string.Join(", ", game.Cameras.Concat(game.Ctrls).Concat(new[] { game.controlPanelSpeedBreak, game.controlPanelAnalogSpeedBreak })
                .Where(o => o.activeSelf).Select(o => o.name)) + "; time scale " + F(Time.timeScale));
        foreach (var equipment in All<InvEquipment>())
            lines.Add("equipped: " + string.Join(" | ", Enum.GetValues<InvBaseItem.Slot>().Select(equipment.GetItem).Where(i => i != null)
                .Select(i => i.baseItem.slot + " " + i.baseItem.name + " (" + i.quality + ", level " + i.itemLevel + ")")));
        // Drops each section that found nothing, such as "panels: " when all panels are hidden;
        // the audio and active lines always end in a value, so they stay.
        return string.Join(Environment.NewLine, lines.Where(l => !l.EndsWith(": ")));
    }

    static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

    /// <summary>
    /// Uses invariant culture with up to two decimals, so 3.14159 gives 3.14 and 2 gives 2.
    /// </summary>
    static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

    static string Sprite(UI2DSprite sprite)
    {
        Transform t = sprite.transform;
        // A sprite named needle at (12.5, 0) turned 90 prints "needle at 12.5,0 turned 90"; the
        // position part shows only when the sprite is off the origin.
        return sprite.gameObject.name + (sprite.sprite2D != null ? " " + sprite.sprite2D.name : "") + (sprite.alpha == 0 ? " hidden" : "")
            + (t.localScale.x == 0 ? " off" : "") + (t.position.x != 0 || t.position.y != 0 ? " at " + F(t.position.x) + "," + F(t.position.y) : "")
            + (t.localRotation.eulerAngles.z != 0 ? " turned " + F(t.localRotation.eulerAngles.z) : "");
    }

    static int Lane(float x)
    {
        float[] centres = TransformCarControllerAI.LaneCentres;
        // Picks the nearest lane centre and numbers lanes from 1; on a tie, the stable sort and
        // IndexOf both favour the lower lane.
        return Array.IndexOf(centres, centres.OrderBy(c => Math.Abs(c - x)).First()) + 1;
    }
}
