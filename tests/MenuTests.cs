/*
 * Drives the menu scene through its button handlers and checks what it shows and what PlayerPrefs
 * keeps: cash, cars and paints with prices, settings, folded buttons, screen changes, buying cars,
 * paints, upgrades and levels, in-app purchases and sign-in. Most tests seed PlayerPrefs before
 * Open, because the menu reads saved data as it opens, and reopen to see what was stored. Which
 * purchases succeed depends only on what a test adds to AppStore.paid.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    ButtonsNotifier menu => Find<ButtonsNotifier>();

    /// <summary>
    /// Seeds the saved cash before opening, so the menu starts with it.
    /// </summary>
    static void OpenWithCash(float cash)
    {
        PlayerPrefs.SetFloat("Currency", cash);
        Open("menu");
    }

    [Fact]
    public void MenuOpensFromSavedData()
    {
        PlayerPrefs.SetFloat("Currency", 1234);
        PlayerPrefs.SetString("SelectedCar", "03");
        PlayerPrefs.SetString("Music", "OFF");
        // A level saved as "no" shows unlocked: level2Locked ends at alpha 0 while level 3, with
        // nothing saved, stays at 1.
        PlayerPrefs.SetString("level2", "no");
        // RemoveAdsDone disables the ads button; UnlockDone is unset, so the unlock button stays
        // enabled.
        PlayerPrefs.SetInt("RemoveAdsDone", 1);
        Open("menu");
        Assert.Equal(new[] { "1234", "1234", "1234" }, new[] { menu.cashAmount.text, menu.cashAmtLevel.text, menu.cashAmtShop.text });
        // A sprite's name is the car, then the paint number plus one: car "03" with paint 0 gives
        // "03/01".
        Assert.Equal("03/01", menu.selectedCar.sprite2D.name);
        Assert.Equal(1, menu.carLock.alpha);
        // Car 3 is still locked at its default price of 5000, so the lock shows and Next is
        // disabled.
        Assert.Equal("5000", menu.carLockLabel.text);
        Assert.False(menu.nextBt.enabled);
        Assert.Equal(0, menu.music.transform.localScale.x);
        Assert.Equal(0, menu.GetComponent<AudioSource>().volume);
        Assert.Equal(new float[] { 0, 1 }, new[] { menu.level2Locked.alpha, menu.level3Locked.alpha });
        Assert.False(menu.adsButton.enabled);
        Assert.True(menu.unlockBt.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("gameLaunch", 0));
    }

    [Fact]
    public void RatePopupShowsOnTheSecondLaunchAndRateYesOpensTheStorePage()
    {
        Open("menu");
        Assert.Equal(0, menu.ratePopup.alpha);
        // The second open shows the rate popup; after rateYes the third open keeps it hidden.
        Open("menu");
        Assert.Equal(1, menu.ratePopup.alpha);
        // Printed returns what the call writes to the console, here the store page it opens.
        Assert.Contains("opens https://play.google.com/store/apps/details", Printed(() => Click("rateYes")));
        Assert.Equal(0, menu.ratePopup.alpha);
        Open("menu");
        Assert.Equal(0, menu.ratePopup.alpha);
    }

    [Fact]
    public void SettingsChangeVolumesAtOnceAndAreSavedOnBack()
    {
        Open("menu");
        Click("OnSettingsClick");
        Assert.Equal(1, menu.Settings.alpha);
        Click("OnSettingsSoundClick");
        Click("OnSettingsMusicClick");
        Click("OnSettingsControl02Click");
        // Sound and music change at once, but the Sound preference still reads ON until Back saves
        // it.
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, menu.GetComponent<AudioSource>().volume);
        Assert.Equal("ON", PlayerPrefs.GetString("Sound", "ON"));
        Assert.Contains("no interstitial", Printed(() => Click("OnSettingsBackClick")));
        Assert.Equal(new[] { "OFF", "OFF", "isAnalog" }, new[] { PlayerPrefs.GetString("Sound", ""), PlayerPrefs.GetString("Music", ""), PlayerPrefs.GetString("Controller", "") });
        Assert.Equal(1, menu.MainMenu.alpha);
        Open("menu");
        // A toggle at scale 0 is off: sound and music off, and the second control chosen over the
        // first.
        Assert.Equal(new float[] { 0, 0, 0, 1 }, new[] { menu.sound, menu.music, menu.control01, menu.control02 }.Select(s => s.transform.localScale.x));
    }

    [Fact]
    public void MoreButtonsStartFoldedAndFanOutToTheirSavedPlaces()
    {
        Open("menu");
        Vector3 saved = menu.RatingsPosition;
        // Rating's open place is saved at x 300 while it starts folded at scale 0 on MoreButtons'
        // x.
        Assert.Equal(300, saved.x);
        Assert.Equal(0, menu.Rating.transform.localScale.x);
        Assert.Equal(menu.MoreButtons.transform.localPosition.x, menu.Rating.transform.localPosition.x);
        Click("OnMoreButtonsClick");
        // 0.2 s is 12 frames at 60 a second, taken as enough for the tweens to reach their ends.
        Engine.Run(0.2f);
        Assert.Equal(1, menu.Rating.transform.localScale.x);
        Assert.Equal(saved.x, menu.Rating.transform.localPosition.x);
        Assert.Equal(menu.NoAdsPosition.x, menu.NoAds.transform.localPosition.x);
        Click("OnMoreButtonsClick");
        Engine.Run(0.2f);
        Assert.Equal(0, menu.Restore.transform.localScale.x);
    }

    [Fact]
    public void ScreensFollowTheButtonsAndALockedCarKeepsNextDisabled()
    {
        Open("menu");
        Click("OnRaceClick");
        Click("OnCarSelectionNextClick");
        Assert.Equal(1, menu.LevelSelection.alpha);
        Click("OnLevelSelectionNextClick2");
        Assert.Equal(1, menu.BuyCashSelection.alpha);
        // Back from BuyCash returns to whichever screen opened it.
        Click("OnBuyCashBackClick");
        Assert.Equal(1, menu.LevelSelection.alpha);
        Click("OnLevelSelectionBackClick");
        Click("OnCarSelectionBuyCashClick");
        Click("OnBuyCashBackClick");
        Assert.Equal(1, menu.CarSelection.alpha);
        // Left from car 1 moves to car 2, which is locked, so Next keeps car selection showing.
        Click("onCarChangeLeft");
        Click("OnCarSelectionNextClick");
        Assert.Equal(1, menu.CarSelection.alpha);
        Assert.Equal(0, menu.LevelSelection.alpha);
        Click("OnCarSelectionBackClick");
        Assert.Equal(1, menu.MainMenu.alpha);
    }

    [Fact]
    public void CarsWrapBothWaysWithTheirPricesAndSprites()
    {
        Open("menu");
        // Right from car 1 wraps to car 7, priced 20000, with its first upgrade button disabled.
        Click("onCarChangeRight");
        Assert.Equal("07", PlayerPrefs.GetString("SelectedCar", ""));
        Assert.Equal("20000", menu.carLockLabel.text);
        Assert.Equal("07/01", menu.selectedCar.sprite2D.name);
        Assert.False(menu.powerUp1Bt.enabled);
        // Left from car 7 wraps back to car 1, owned from the start.
        Click("onCarChangeLeft");
        Assert.Equal("01", PlayerPrefs.GetString("SelectedCar", ""));
        Assert.Equal(0, menu.carLock.alpha);
        Assert.True(menu.nextBt.enabled);
        Assert.Equal(0.3f, menu.speedBar[0].fillAmount, 3);
    }

    [Fact]
    public void PaintsWrapBothWaysAndShowTheirPrice()
    {
        Open("menu");
        // Right from paint 0 wraps to paint 3, priced 1500 and shown as sprite "01/04".
        Click("onCarPaintChangeRight");
        Assert.Equal("3", PlayerPrefs.GetString("SelectedColor", ""));
        Assert.Equal("01/04", menu.selectedCar.sprite2D.name);
        Assert.Equal("1500", menu.carLockLabel.text);
        Assert.False(menu.nextBt.enabled);
        Click("onCarPaintChangeLeft");
        Assert.Equal("0", PlayerPrefs.GetString("SelectedColor", ""));
        Assert.True(menu.nextBt.enabled);
    }

    [Fact]
    public void BuyingACarThenItsPaintSpendsTheSavedCash()
    {
        // 3000 cash buys car 2 at 2500, leaving 500, and index 1 of CarLocked becomes "0".
        OpenWithCash(3000);
        Click("onCarChangeLeft");
        Click("carUnlockClicked");
        Click("popupYesClicked");
        Assert.Equal("500", menu.cashAmount.text);
        Assert.Equal(500, PlayerPrefs.GetFloat("Currency", 0));
        Assert.Equal("0", PlayerPrefs.GetString("CarLocked", "").Split('|')[1]);
        Assert.True(menu.nextBt.enabled);
        // Its paint 1 then costs the remaining 500, leaving 0, and index 1 of CarColor2 becomes
        // "0".
        Click("onCarPaintChangeLeft");
        Click("carUnlockClicked");
        Click("popupYesClicked");
        Assert.Equal("0", menu.cashAmtShop.text);
        Assert.Equal("0|0|1000|1500", PlayerPrefs.GetString("CarColor2", ""));
        Open("menu");
        Assert.Equal("0", menu.cashAmtLevel.text);
        Assert.Equal("02/01", menu.selectedCar.sprite2D.name);
        Assert.Equal(0, menu.carLock.alpha);
    }

    [Fact]
    public void TooLittleCashOpensBuyCashAndSpendsNothing()
    {
        // 400 cash is short of paint 1's 500: the popup closes for BuyCash, and neither the cash
        // nor the paint's price changes.
        OpenWithCash(400);
        Click("onCarPaintChangeLeft");
        Click("carUnlockClicked");
        Click("popupYesClicked");
        Assert.Equal(1, menu.BuyCashSelection.alpha);
        Assert.Equal(0, menu.popup.alpha);
        Assert.Equal(400, Shared.Instance.currency);
        Assert.Equal("500", Shared.Instance.carColor[1]);
        Click("popupNoClicked");
        Assert.Equal(0, menu.popup.alpha);
    }

    [Fact]
    public void UpgradesPayEachStepAndRaiseTheStoredStat()
    {
        // 3500 cash: speed step 1 costs 1000, leaving 2500, and raises car 1's stored velocity
        // from 0.6 to 0.65; the label then shows the next price, 2000.
        OpenWithCash(3500);
        Click("upgradeSpeed");
        Assert.Equal(1, menu.popup2.alpha);
        Click("popup2YesClicked");
        Assert.Equal("2500", menu.cashAmount.text);
        Assert.Equal("2000", menu.powerUpLabel1.text);
        Assert.Equal(0.65f, float.Parse(PlayerPrefs.GetString("CarVelocity", "").Split('|')[0]), 3);
        // Step 2 costs 2000, leaving 500; each bought step reads "0", so PowerUp1_1 becomes
        // "0|0|3000".
        Click("upgradeSpeed");
        Click("popup2YesClicked");
        Assert.Equal("500", menu.cashAmount.text);
        Assert.Equal("3000", menu.powerUpLabel1.text);
        Assert.Equal("0|0|3000", PlayerPrefs.GetString("PowerUp1_1", ""));
        // Step 3's 3000 exceeds the 500 left, so BuyCash opens instead of the popup, and a
        // declined braking popup keeps 0.01.
        Click("upgradeSpeed");
        Assert.Equal(1, menu.BuyCashSelection.alpha);
        Assert.Equal(0, menu.popup2.alpha);
        Click("upgradeBraking");
        Click("popup2NoClicked");
        Assert.Equal(0.01f, float.Parse(Shared.Instance.carBraking[0]), 4);
    }

    [Fact]
    public void HandlingAndBrakingUpgradesRaiseTheirOwnStats()
    {
        // 2000 cash pays both first steps at 1000 each: handling goes from 3 to 4 and braking from
        // 0.01 to 0.0115.
        OpenWithCash(2000);
        Click("upgradeHandling");
        Click("popup2YesClicked");
        Click("upgradeBraking");
        Click("popup2YesClicked");
        Assert.Equal("4", PlayerPrefs.GetString("CarHandling", "").Split('|')[0]);
        Assert.Equal(0.0115f, float.Parse(PlayerPrefs.GetString("CarBraking", "").Split('|')[0]), 4);
        Assert.Equal(new[] { "2000", "2000" }, new[] { menu.powerUpLabel2.text, menu.powerUpLabel3.text });
    }

    [Fact]
    public void LevelsAreBoughtThenStartTheRace()
    {
        // 6000 cash: level 2 costs 5000, leaving 1000, too little for level 3, which opens
        // BuyCash.
        OpenWithCash(6000);
        Click("OnLevelSelectionNextClick2");
        Assert.Equal(1, menu.popupLevel.alpha);
        Click("onLevelPopupYes");
        Assert.Equal("1000", menu.cashAmtLevel.text);
        Assert.Equal(0, menu.level2Locked.alpha);
        Click("OnLevelSelectionNextClick3");
        Assert.Equal(1, menu.BuyCashSelection.alpha);
        // Once bought, level 2 loads the race with environment "02"; level 1 below needs no
        // purchase and sets "01".
        Click("OnLevelSelectionNextClick2");
        Assert.Equal("02", Shared.Instance.env);
        Assert.Equal("race", Application.loadedLevelName);
        Open("menu");
        Assert.Equal(0, menu.level2Locked.alpha);
        Click("OnLevelSelectionNextClick");
        Assert.Equal("01", Shared.Instance.env);
        Assert.NotNull(Find<InGameNotifier>());
    }

    [Fact]
    public void PurchasesStayUngrantedWhileTheStoreAnswersUnpaid()
    {
        OpenWithCash(100);
        foreach (string handler in new[] { "on25000Click", "on100000Click", "on250000Click", "onUnlockAllClick", "onAdsPurchase", "onRestore" })
        {
            Assert.Contains("app store:", Printed(() => Click(handler)));
            Assert.Equal(1, menu.popupInapp.alpha);
            Click("onPurchaseClose");
            Assert.Equal(0, menu.popupInapp.alpha);
        }
        Assert.Equal(100, PlayerPrefs.GetFloat("Currency", 0));
        Assert.Equal(0, Shared.Instance.isUnlockDone() + Shared.Instance.isRemoveAdsDone());
        Assert.True(menu.adsButton.enabled && menu.unlockBt.enabled);
    }

    [Fact]
    public void PaidPurchasesGrantWhatTheButtonNames()
    {
        AppStore.paid.Add("cash100000");
        AppStore.paid.Add("unlockall");
        OpenWithCash(100);
        // cash100000 adds 100000 to the 100 saved, giving 100100.
        Click("on100000Click");
        Assert.Equal("100100", menu.cashAmount.text);
        // Unlock all hides its offer, disables its button, saves level 3 as "no" and marks all
        // seven cars owned, so car 7 with paint 3 enables Next.
        Click("onUnlockAllClick");
        Assert.Equal(0, menu.unlockAll.alpha);
        Assert.False(menu.unlockBt.enabled);
        Assert.Equal("no", PlayerPrefs.GetString("level3", ""));
        Click("onCarChangeRight");
        Click("onCarPaintChangeRight");
        Assert.Equal(0, menu.carLock.alpha);
        Assert.True(menu.nextBt.enabled);
        Assert.Equal("0|0|0|0|0|0|0", PlayerPrefs.GetString("CarLocked", ""));
        // noads is not paid yet, so the ads button stays; once paid, Restore disables it and saves
        // RemoveAdsDone.
        Click("onAdsPurchase");
        Assert.True(menu.adsButton.enabled);
        AppStore.paid.Add("noads");
        Click("onRestore");
        Assert.False(menu.adsButton.enabled);
        Assert.Equal(1, Shared.Instance.isRemoveAdsDone());
    }

    [Fact]
    public void SignInFailsAndTheLeaderboardSaysItIsUnavailable()
    {
        // Sign-in fails as the menu opens; the leaderboard and more-games buttons each print what
        // they would do.
        Assert.Contains("Failed to authenticate", Printed(() => Open("menu")));
        Assert.Contains("no leaderboard", Printed(() => Click("onLeaderBoard")));
        Assert.Contains("opens https://play.google.com/store/apps/developer", Printed(() => Click("onMoreGamesClick")));
    }

    [Fact]
    public void EscapeQuitsOnlyFromTheMainMenu()
    {
        int quits = 0;
        Action quit = () => quits++;
        // The counting handler is removed in finally so it outlives no test.
        Application.quitting += quit;
        try
        {
            Open("menu");
            Click("OnRaceClick");
            // Frame clears pressed keys at its end, so each press lasts one frame and is added
            // again before the next.
            Input.keysDown.Add(KeyCode.Escape);
            Engine.Frame(1 / 60f);
            // Escape on car selection does not quit; back on the main menu it quits once.
            Assert.Equal(0, quits);
            Click("OnCarSelectionBackClick");
            Input.keysDown.Add(KeyCode.Escape);
            Engine.Frame(1 / 60f);
            Assert.Equal(1, quits);
        }
        finally
        {
            Application.quitting -= quit;
        }
    }
}
