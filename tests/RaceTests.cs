/*
 * Drives the race scene through its menu, button handlers and simulated frames, and checks the
 * chosen car, the HUD, overtakes, the horn, traffic lane changes, collisions, pause, the game over
 * payout and the store popups. Each test starts a race with StartRace and usually sends traffic
 * away with ClearRoad. It then sets up a situation with Place and SetCarX and runs the engine for
 * some seconds or single frames. Preferences saved before StartRace decide the car, paint,
 * controls and ad state the race loads with. Some tests set Time.timeScale to 0 so that OverTakes
 * or DecideLaneChanging can be called directly on positions that stay fixed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : SceneTest
{
    /// <summary>
    /// The lookup runs again on every access, so after a scene reload it returns the new notifier
    /// rather than the old one.
    /// </summary>
    InGameNotifier game => Find<InGameNotifier>();
    TransformCarController car => Find<TransformCarController>();

    /// <summary>
    /// Open and Click each advance one frame, so the race objects exist as soon as this returns.
    /// </summary>
    static void StartRace()
    {
        Open("menu");
        Click("OnLevelSelectionNextClick");
    }

    // Sends every traffic car far ahead, out of the way of the test.
    void ClearRoad()
    {
        // The lanes cycle 1, 2, 3, 4 through i % 4, and the distance grows by 15 per car, so no
        // two cars share a spot. For example, car 5 goes to lane 2 at 575 ahead.
        for (int i = 0; i < game.AICars.Length; i++)
            Place(game.AICars[i], 1 + i % 4, 500 + 15 * i);
    }

    /// <summary>
    /// Lanes are numbered from 1 and index LaneCentres from 0. The distance is measured from the
    /// player's z, so a negative value puts the traffic car behind.
    /// </summary>
    void Place(TransformCarControllerAI traffic, int lane, float ahead)
    {
        traffic.lane = lane;
        traffic.transform.position = new Vector3(TransformCarControllerAI.LaneCentres[lane - 1], 0, car.transform.position.z + ahead);
    }

    /// <summary>
    /// Only the sideways position changes; the player keeps its place along the road.
    /// </summary>
    void SetCarX(float x)
    {
        car.transform.position = new Vector3(x, 0, car.transform.position.z);
    }

    [Fact]
    public void RaceStartsWithTheCarPaintStatsAndControlsChosenInTheMenu()
    {
        // These are written before StartRace because the race reads them when it loads.
        PlayerPrefs.SetString("SelectedCar", "03");
        PlayerPrefs.SetString("SelectedColor", "2");
        PlayerPrefs.SetString("Controller", "isAnalog");
        PlayerPrefs.SetInt("RemoveAdsDone", 1);
        StartRace();
        Assert.Equal("03", Assert.Single(Object.FindObjectsOfType<TransformCarController>()).gameObject.name);
        Assert.Equal("03/03", car.GetComponent<SpriteRenderer>().sprite.name);
        // These are the expected top speed, steering and braking values for car "03".
        Assert.Equal(new[] { 0.7f, 3.4f, 0.012f }, new[] { car.MaxSpeed, car.MaxSteer, car.brakeValue });
        Assert.True(game.Ctrls[1].activeSelf && game.controlPanelAnalogSpeedBreak.activeSelf);
        Assert.False(game.Ctrls[0].activeSelf || game.controlPanelSpeedBreak.activeSelf);
        Assert.False(game.adsBt.enabled);
        // Traffic is spread over all four lanes, and each car sits exactly on its lane's centre.
        Assert.Equal(new[] { 1, 2, 3, 4 }, game.AICars.Select(t => t.lane).Distinct().OrderBy(l => l));
        Assert.All(game.AICars, t => Assert.Equal(TransformCarControllerAI.LaneCentres[t.lane - 1], t.transform.position.x));
        float trafficZ = game.AICars[0].transform.position.z;
        Engine.Run(2);
        Assert.True(car.velo > 0 && car.distanceCovered > 0);
        Assert.True(game.AICars[0].transform.position.z > trafficZ);
    }

    [Fact]
    public void DisplayShowsDistanceScoreSpeedHealthAndTopSpeedTime()
    {
        StartRace();
        ClearRoad();
        // This test uses the default car. Its top speed times 209, truncated to an int, gives 125.
        car.velo = car.MaxSpeed;
        Engine.Run(2);
        // The distance text is the truncated distance divided by 100. For example, 1234.7 becomes
        // 1234 and then "12.34".
        Assert.Equal(((float)(int)car.distanceCovered / 100).ToString(), game.distance.text);
        Assert.Equal(((int)car.distanceCovered).ToString(), game.score.text);
        Assert.Equal(((int)(car.velo * 209)).ToString(), game.speed.text);
        Assert.Equal("125", game.speed.text);
        // Two seconds at top speed show as "02.0s" on a full-size label.
        Assert.Equal("02.0s", game.topSpeedLabel.text);
        Assert.Equal(1, game.topSpeedLabel.transform.localScale.x);
        // A traffic car one unit ahead in the player's lane makes contact for half a second. That
        // costs between 20 and 30 health.
        Place(game.AICars[0], 2, 1);
        Engine.Run(0.5f);
        ClearRoad();
        Engine.Run(1);
        Assert.InRange(car.health, 70, 80);
        Assert.Equal(((int)car.health).ToString(), game.health.text);
    }

    [Fact]
    public void PassingATrafficCarInTheNextLaneCountsAnOvertake()
    {
        StartRace();
        ClearRoad();
        SetCarX(-0.47f);
        car.velo = car.MaxSpeed;
        Place(game.AICars[0], 3, 5);
        Engine.Run(3);
        Assert.Equal("1", game.overtakeLabel.text);
        Assert.Equal(1, game.overtakeLabel.transform.localScale.x);
        Assert.Equal(100, car.health);
    }

    [Fact]
    public void AnOvertakeCountsOnlyForTheNextLanesCarJustPassed()
    {
        StartRace();
        ClearRoad();
        // With the time scale at zero nothing moves, so every OverTakes call sees exactly the
        // positions placed here.
        Time.timeScale = 0;
        SetCarX(-0.47f);
        // None of these counts. The cars in lanes 1 and 4 are in the wrong lanes for x -0.47, the
        // lane-3 car 8 behind is too far back, and the lane-3 car 2 ahead has not been passed.
        Place(game.AICars[0], 1, -2);
        Place(game.AICars[1], 3, -8);
        Place(game.AICars[2], 3, 2);
        Place(game.AICars[3], 4, -2);
        game.OverTakes();
        Assert.Equal("", game.overtakeLabel.text);
        // At this x, even a lane-3 car just behind does not count.
        SetCarX(-1.107f);
        Place(game.AICars[4], 3, -2);
        game.OverTakes();
        Assert.Equal("", game.overtakeLabel.text);
        SetCarX(-0.47f);
        game.OverTakes();
        Assert.Equal("1", game.overtakeLabel.text);
        // A car already counted is not counted again while it stays behind. It counts once more
        // only after it has been ahead again.
        game.OverTakes();
        Assert.Equal("1", game.overtakeLabel.text);
        Place(game.AICars[4], 3, 2);
        game.OverTakes();
        Place(game.AICars[4], 3, -2);
        game.OverTakes();
        Assert.Equal("2", game.overtakeLabel.text);
    }

    [Fact]
    public void HornMovesTheNearestCarAheadInTheLaneWithItsIndicatorBlinking()
    {
        StartRace();
        ClearRoad();
        // A car 25 ahead is left alone by the horn.
        Place(game.AICars[0], 2, 25);
        Click("OnHornPress");
        Assert.Equal(0, game.AICars[0].ChangingLane);
        Place(game.AICars[1], 2, -5);
        Place(game.AICars[2], 2, 15);
        Place(game.AICars[3], 1, 50);
        // Of the car behind, the car 15 ahead and the car in lane 1, only the lane-2 car 15 ahead
        // is told to move, and it moves toward lane 1.
        Click("OnHornPress");
        Assert.True(game.hornAudio.isPlaying);
        Assert.Equal(0, game.AICars[1].ChangingLane);
        Assert.Equal(-1, game.AICars[2].ChangingLane);
        var lights = Object.FindObjectsOfType<Indicator>().Where(i => i.car == game.AICars[2]).ToArray();
        bool leftOn = false, rightOn = false;
        // The indicator blinks, so each side is checked as ever lit across 90 frames, which is 1.5
        // seconds.
        for (int frame = 0; frame < 90; frame++)
        {
            Engine.Frame(1 / 60f);
            leftOn |= lights.Single(i => i.isLeft).renderer.enabled;
            rightOn |= lights.Single(i => !i.isLeft).renderer.enabled;
        }
        Assert.True(leftOn);
        Assert.False(rightOn);
        Assert.Equal(1, game.AICars[2].lane);
        Assert.Equal(0, game.AICars[2].ChangingLane);
        // Once the lane change has finished, both indicators go dark.
        Engine.Run(0.5f);
        Assert.All(lights, i => Assert.False(i.renderer.enabled));
    }

    [Fact]
    public void TrafficChangesOnlyIntoAFreeLaneAndComesBackAheadWhenLeftBehind()
    {
        StartRace();
        ClearRoad();
        Time.timeScale = 0;
        var (a, b, c) = (game.AICars[0], game.AICars[1], game.AICars[2]);
        // Lane 1 is blocked just ahead, so car a picks the lane on its other side.
        Place(a, 2, 50);
        Place(b, 1, 55);
        a.DecideLaneChanging();
        Assert.Equal(1, a.ChangingLane);
        a.ChangingLane = 0;
        // With lane 3 blocked too, car a stays in its lane.
        Place(c, 3, 45);
        a.DecideLaneChanging();
        Assert.Equal(0, a.ChangingLane);
        // Moving b to 100 frees lane 1, so a now turns that way.
        Place(b, 1, 100);
        a.DecideLaneChanging();
        Assert.Equal(-1, a.ChangingLane);
        Time.timeScale = 1;
        // A car left 25 behind is moved on the next frame to at least 14 ahead of the furthest
        // other traffic car. The Max uses 0 in place of c itself.
        Place(c, 3, -25);
        Engine.Frame(1 / 60f);
        Assert.True(c.transform.position.z >= game.AICars.Max(t => t == c ? 0 : t.transform.position.z) + 14);
    }

    [Fact]
    public void CarBrakesStaysOnTheRoadAndIsHeldBehindASlowerCarItHits()
    {
        StartRace();
        ClearRoad();
        car.velo = car.MaxSpeed;
        // Half a second of braking is 30 steps, each taking brakeValue off the speed.
        Input.axes["Vertical"] = -1;
        Engine.Run(0.5f);
        Assert.Equal(car.MaxSpeed - 30 * car.brakeValue, car.velo, 3);
        Input.axes["Vertical"] = 0;
        // Holding right for three seconds pins the car at the road edge.
        Input.axes["Horizontal"] = 1;
        Engine.Run(3);
        Assert.Equal(TransformCarController.RoadEdge, car.transform.position.x);
        Input.axes["Horizontal"] = 0;
        // A traffic car 2 ahead in this lane is hit. The player's speed is held to that car's
        // speed and the hit costs health.
        SetCarX(-1.107f);
        Place(game.AICars[0], 2, 2);
        Engine.Run(0.2f);
        Assert.Equal(game.AICars[0].speed, car.velo, 3);
        Assert.True(car.health < 100);
    }

    [Fact]
    public void CameraButtonCyclesTheCameras()
    {
        StartRace();
        // The first press activates the third camera, and the next press goes back to the first.
        Click("OnChangeCameraClick");
        Assert.Equal(new[] { false, false, true }, game.Cameras.Select(c => c.activeSelf));
        Click("OnChangeCameraClick");
        Assert.Equal(new[] { true, false, false }, game.Cameras.Select(c => c.activeSelf));
    }

    [Fact]
    public void PauseFreezesTheRaceAndResumes()
    {
        StartRace();
        Engine.Run(1);
        Click("OnPauseClick");
        Assert.Equal(1, game.PauseScreen.alpha);
        Assert.False(game.controlPanelSpeedBreak.activeSelf);
        // Positions and Time.time are recorded so the test can show that nothing advances during
        // the pause.
        float z = car.transform.position.z, trafficZ = game.AICars[0].transform.position.z, timer = Time.time;
        Engine.Run(1);
        Assert.Equal(z, car.transform.position.z);
        Assert.Equal(trafficZ, game.AICars[0].transform.position.z);
        Assert.Equal(timer, Time.time);
        // Turning sound and music off mutes the listener and the notifier's own audio, and saves
        // "OFF" for music.
        Click("OnPauseSoundClick");
        Click("OnPauseMusicClick");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, game.GetComponent<AudioSource>().volume);
        Assert.Equal("OFF", PlayerPrefs.GetString("Music", ""));
        Click("OnPauseScreenRaceClick");
        Assert.Equal(0, game.PauseScreen.alpha);
        Assert.True(game.controlPanelSpeedBreak.activeSelf);
        Engine.Run(1);
        Assert.True(car.transform.position.z > z);
    }

    [Fact]
    public void ResumingAfterAControlsChangeRestartsTheRaceWithThem()
    {
        StartRace();
        InGameNotifier first = game;
        Click("OnPauseClick");
        // Choosing the second control scheme saves "isAnalog" at once.
        Click("OnPauseControl02Click");
        Assert.Equal("isAnalog", PlayerPrefs.GetString("Controller", ""));
        // Resuming reloads the race, so game finds a new notifier. The time scale is back to 1 and
        // the analog controls are shown.
        Click("OnPauseScreenRaceClick");
        Assert.NotSame(first, game);
        Assert.Equal(1, Time.timeScale);
        Assert.True(game.Ctrls[1].activeSelf && game.controlPanelAnalogSpeedBreak.activeSelf);
        Assert.False(game.Ctrls[0].activeSelf);
    }

    [Fact]
    public void QuittingFromPauseAsksFirstThenReturnsToTheMenu()
    {
        StartRace();
        Click("OnPauseClick");
        // Quitting first shows a confirmation popup and disables the pause button. "No" returns to
        // the pause screen.
        Click("OnPauseScreenQuitClick");
        Assert.Equal(1, game.popup.alpha);
        Assert.False(game.pause.enabled);
        Click("PopupNoClick");
        Assert.Equal(1, game.PauseScreen.alpha);
        Assert.True(game.pause.enabled);
        Click("OnPauseScreenQuitClick");
        Click("PopupYesClick");
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void GameOverShowsTheMoneyAndAddsItToTheSavedCash()
    {
        // The cash is set to 1000 before the race so the payout can be checked as an exact
        // increase.
        PlayerPrefs.SetFloat("Currency", 1000);
        StartRace();
        ClearRoad();
        car.velo = car.MaxSpeed;
        Engine.Run(2);
        // Constant contact for three seconds destroys the car.
        Place(game.AICars[0], 2, 1);
        Engine.Run(3);
        Assert.True(car.isDestroyed);
        Assert.Equal(1, game.GameOverScreen.alpha);
        Assert.False(game.pause.enabled);
        Assert.Equal(game.distance.text + " KM", game.GameOverDistance.text);
        // Distance money is the distance text times 10 with no decimals. For example, "12.34"
        // gives "123".
        Assert.Equal((float.Parse(game.distance.text) * 10).ToString("f0"), game.GameOverDistanceMoney.text);
        Assert.StartsWith("02.", game.totalSpeed.text);
        // The speed time is the number before the first space, times 10. No overtakes happened, so
        // overtake money is "0".
        Assert.Equal((float.Parse(game.totalSpeed.text.Split(' ')[0]) * 10).ToString(), game.totalSpeedMoney.text);
        Assert.Equal("0", game.overtakeMoney.text);
        float total = float.Parse(game.GameOverDistanceMoney.text) + float.Parse(game.totalSpeedMoney.text);
        Assert.Equal(total.ToString(), game.totalMoney.text);
        Assert.Equal(1000 + total, PlayerPrefs.GetFloat("Currency", 0));
        // Restarting reloads the race with a fresh car. Quitting then lets the menu show the
        // updated cash.
        Click("OnGameOverScreenRaceClick");
        Assert.False(car.isDestroyed);
        Assert.Equal("race", Application.loadedLevelName);
        Click("OnPauseClick");
        Click("OnPauseScreenQuitClick");
        Click("PopupYesClick");
        Assert.Equal((1000 + total).ToString(), Find<ButtonsNotifier>().cashAmount.text);
    }

    [Fact]
    public void ShareAndLeaderboardAnswerAndNoAdsIsGrantedOnlyWhenPaid()
    {
        StartRace();
        // Printed captures console output, so the share and leaderboard buttons are checked by
        // what they print.
        Assert.Contains("opens https://www.facebook.com/", Printed(() => Click("FBShares")));
        Assert.Contains("no leaderboard shown", Printed(() => Click("onLeaderBoard")));
        Click("onAdsPurchaseClick");
        Assert.Equal(1, game.popupAds.alpha);
        Click("onAdsPurchaseNo");
        Assert.Equal(0, game.popupAds.alpha);
        Click("onAdsPurchaseClick");
        // Without "noads" in the paid list, "yes" prints a refusal, closes the popup and leaves
        // the ads button enabled.
        Assert.Contains("noads not paid", Printed(() => Click("onAdsPurchaseYes")));
        Assert.Equal(0, game.popupAds.alpha);
        Assert.Equal(0, Shared.Instance.isRemoveAdsDone());
        Assert.True(game.adsBt.enabled);
        // Dispose clears the paid list, so this grant does not carry over to other tests.
        AppStore.paid.Add("noads");
        Click("onAdsPurchaseClick");
        Click("onAdsPurchaseYes");
        Assert.Equal(1, Shared.Instance.isRemoveAdsDone());
        Assert.False(game.adsBt.enabled);
    }
}
