// The game's save data, shared by the menu and the race and kept in PlayerPrefs: cash, the cars and paints
// owned with the prices of the others, each car's speed, handling, braking and upgrade prices, and the purchases.
using System.Collections.Generic;
using UnityEngine;

public class Shared
{
    public static readonly Shared Instance = new Shared();

    // A new player's defaults: car 1 and each car's first paint owned, the price of every other.
    static readonly string[] CarPrices = { "0", "2500", "5000", "7500", "10000", "15000", "20000" };
    static readonly string[] PaintPrices = { "0", "500", "1000", "1500" };
    static readonly string[] Velocities = { "0.6", "0.65", "0.7", "0.75", "0.8", "0.85", "0.9" };
    static readonly string[] Handlings = { "3", "3.2", "3.4", "3.6", "3.8", "4", "4.2" };
    static readonly string[] Brakings = { "0.01", "0.011", "0.012", "0.013", "0.014", "0.015", "0.016" };
    const string UpgradePrices = "1000|2000|3000";

    public float currency;
    public string[] carLocked;
    public string[] carColor;
    public string[] carVelocity;
    public string[] carHandling;
    public string[] carBraking;
    public string env = "01";

    public void LoadScore()
    {
        currency = PlayerPrefs.GetFloat("Currency", 0);
    }

    public void SaveScore()
    {
        PlayerPrefs.SetFloat("Currency", currency);
    }

    public void LoadData()
    {
        carLocked = Load("CarLocked", CarPrices);
    }

    public void StoreData()
    {
        Store("CarLocked", carLocked);
    }

    public void loadCarColor(string car)
    {
        carColor = Load("CarColor" + car, PaintPrices);
    }

    public void storeCarColor(string car)
    {
        Store("CarColor" + car, carColor);
    }

    public void LoadCarVelocity()
    {
        carVelocity = Load("CarVelocity", Velocities);
    }

    public void StoreCarVelocity()
    {
        Store("CarVelocity", carVelocity);
    }

    public void LoadCarHandling()
    {
        carHandling = Load("CarHandling", Handlings);
    }

    public void StoreCarHandling()
    {
        Store("CarHandling", carHandling);
    }

    public void LoadCarBraking()
    {
        carBraking = Load("CarBraking", Brakings);
    }

    public void StoreCarBraking()
    {
        Store("CarBraking", carBraking);
    }

    public int isUnlockDone()
    {
        return PlayerPrefs.GetInt("UnlockDone", 0);
    }

    public void setUnlockDone()
    {
        PlayerPrefs.SetInt("UnlockDone", 1);
    }

    public int isRemoveAdsDone()
    {
        return PlayerPrefs.GetInt("RemoveAdsDone", 0);
    }

    public void setRemoveAdsDone()
    {
        PlayerPrefs.SetInt("RemoveAdsDone", 1);
    }

    // Each car's three upgrades, "powerup1" to "powerup3" (speed, handling, braking): a price for each step, "0" once bought.
    public List<Dictionary<string, List<string>>> loadPowerUps(List<Dictionary<string, List<string>>> cars)
    {
        cars.Clear();
        for (int car = 1; car <= CarPrices.Length; car++)
        {
            var powerUps = new Dictionary<string, List<string>>();
            for (int p = 1; p <= 3; p++)
                powerUps["powerup" + p] = new List<string>(Load("PowerUp" + car + "_" + p, UpgradePrices.Split('|')));
            cars.Add(powerUps);
        }
        return cars;
    }

    public void storePowerUps(List<Dictionary<string, List<string>>> cars)
    {
        for (int car = 1; car <= cars.Count; car++)
            for (int p = 1; p <= 3; p++)
                Store("PowerUp" + car + "_" + p, cars[car - 1]["powerup" + p].ToArray());
    }

    static string[] Load(string key, string[] defaults)
    {
        return PlayerPrefs.GetString(key, string.Join("|", defaults)).Split('|');
    }

    static void Store(string key, string[] values)
    {
        PlayerPrefs.SetString(key, string.Join("|", values));
    }
}
