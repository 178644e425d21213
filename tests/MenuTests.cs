using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    ButtonsNotifier menu => Find<ButtonsNotifier>();

    [Fact]
    public void MenuOpensFromSavedData()
    {
        PlayerPrefs.SetFloat("Currency", 1234);
        PlayerPrefs.SetString("SelectedCar", "03");
        PlayerPrefs.SetString("Music", "OFF");
        Open("menu");
        Assert.Equal(new[] { "1234", "1234", "1234" }, new[] { menu.cashAmount.text, menu.cashAmtLevel.text, menu.cashAmtShop.text });
        Assert.Equal("03/01", menu.selectedCar.sprite2D.name);
        Assert.Equal(1, menu.carLock.alpha);
        Assert.Equal("5000", menu.carLockLabel.text);
        Assert.False(menu.nextBt.enabled);
        Assert.Equal(0, menu.music.transform.localScale.x);
        Assert.Equal(0, menu.GetComponent<AudioSource>().volume);
        Assert.Equal(1, PlayerPrefs.GetInt("gameLaunch", 0));
    }
}
