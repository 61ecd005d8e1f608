/*
 * Drives the main menu with the host's commands and checks panel sliding and Escape history, help
 * slides, country and difficulty choice, sound, language, nickname and room name, the extra
 * buttons and the multiplayer lock. Several tests call Restart, which saves PlayerPrefs and
 * reloads the menu on a reset engine, so checks made after it show what the menu reads back from
 * preferences. ActivePanel reads the current panel's name from MainMenuManager. Find uses
 * GameObject.Find, which only returns active objects, so a null result means the panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's jobs, driven through the example host's commands.</summary>
public class MenuTests : Game
{
    [Fact]
    public void PanelsSlideAndEscapeGoesBackThroughHistoryThenQuits()
    {
        Do("click Play");
        // Just after the click PlayMode is still sliding in, so its x is not yet 0.
        Assert.NotEqual(0, Find<RectTransform>("PlayMode").anchoredPosition.x);
        Do("wait 1");
        Assert.Null(Find("Main"));
        Assert.Equal(Vector2.zero, Find<RectTransform>("PlayMode").anchoredPosition);

        // Escape leaves the country picker for SinglePlayer, and each later Escape steps back one
        // panel in the history.
        Do("click QuickGame", "click SelectCountrySP", "key Escape");
        Assert.Equal("SinglePlayer", ActivePanel);
        Do("key Escape", "click Hotseat");
        Assert.Equal("Hotseat", ActivePanel);
        Do("key Escape", "key Escape");
        Assert.Equal("Main", ActivePanel);
        // Escape from Main has no earlier panel to return to, so the next one quits.
        Assert.False(Logged("Quitting App"));

        Do("key Escape");
        Assert.True(Logged("Quitting App"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void EscapeAfterTapsOnASlidingPanelStepsBackOnePanelAtATime()
    {
        // Taps on "PlayMode" while it slides out bring "SinglePlayer" into the history twice.
        Do("click Play", "wait 1", "click QuickGame", "click Hotseat", "click Leaderboards", "click QuickGame", "key Escape");
        // Each Escape returns to the panel opened just before, so the repeated SinglePlayer
        // entries are passed back through one at a time.
        Assert.Equal("Leaderboards", ActivePanel);
        Do("click QuickGame", "click Leaderboards", "wait 1", "key Escape");
        Assert.Equal("Hotseat", ActivePanel);
        Do("key Escape");
        Assert.Equal("SinglePlayer", ActivePanel);
    }

    [Fact]
    public void HelpStepsThroughSlidesThenShowsMain()
    {
        Do("click Help");
        Assert.NotNull(Find("Slide1"));
        // Three slides; NextSlide on the last one closes help and shows Main.
        Do("click NextSlide", "click NextSlide");
        Assert.NotNull(Find("Slide3"));
        Do("click NextSlide");
        Assert.Null(Find("HelpMenu"));
        Assert.NotNull(Find("Main"));

        // CloseHelp ends help from any slide and also returns to Main.
        Do("click Help", "click CloseHelp");
        Assert.Null(Find("HelpMenu"));
        Assert.Equal("Main", ActivePanel);
    }

    [Fact]
    public void CountryChoiceIsSavedShownAndKept()
    {
        Do("click Play", "click QuickGame", "click SelectCountrySP");
        // The picker's grid holds eight country entries.
        Assert.Equal(8, Find("Grid").transform.childCount);
        Do("click Spain");
        Assert.Equal("SinglePlayer", ActivePanel);
        // The label shows the name in capitals, while the flag sprite and the CountryP1 preference
        // keep its plain form.
        Assert.Equal("SPAIN", MainMenuManager.Instance.CountrySP.text.text);
        Assert.Equal("Spain", MainMenuManager.Instance.CountrySP.flag.sprite.name);
        Assert.Equal("Spain", PlayerPrefs.GetString("CountryP1"));

        Do("key Escape", "click Hotseat", "click SelectCountryP2", "click Italy");
        Assert.Equal("ITALY", MainMenuManager.Instance.CountryP2.text.text);
        Assert.Equal("Italy", PlayerPrefs.GetString("CountryP2"));

        Restart();
        // After Restart the single-player choice shows on the CountryP1 label, since both read the
        // same preference.
        Assert.Equal("SPAIN", MainMenuManager.Instance.CountryP1.text.text);
        Assert.Equal("ITALY", MainMenuManager.Instance.CountryP2.text.text);
    }

    [Fact]
    public void DifficultyWrapsBothWaysAndIsKept()
    {
        // Left wraps round to Hard, and Right from Hard wraps to Easy. Only the selected
        // difficulty's label object is active.
        Do("click Play", "click QuickGame", "click DifficultyLeft");
        Assert.Equal(GameDifficulty.Hard, GameManager.Instance.gameDifficulty);
        Assert.NotNull(Find("Hard"));
        Do("click DifficultyRight");
        Assert.Equal(GameDifficulty.Easy, GameManager.Instance.gameDifficulty);
        Do("click DifficultyRight");
        // One more Right gives Medium, which is saved under Difficulty by its name.
        Assert.Equal("Medium", PlayerPrefs.GetString("Difficulty"));

        Restart();
        Do("click Play", "click QuickGame");
        Assert.NotNull(Find("Medium"));
        Assert.Null(Find("Easy"));
        Assert.Equal(GameDifficulty.Medium, GameManager.Instance.gameDifficulty);
    }

    static AudioSource Source(string clip)
    {
        return Find<AudioSource>(clip);
    }

    [Fact]
    public void MusicClicksAndMuteKeptAcrossRestart()
    {
        Assert.True(Source("menu intro").isPlaying);
        // The looping menu music follows once the intro has had 46 s.
        Do("wait 46");
        Assert.True(Source("menu music").isPlaying);
        Assert.True(Source("menu music").loop);

        // Sound mutes through AudioListener.volume 0 and swaps the button sprite, while its click
        // sound still starts.
        Do("click Sound");
        Assert.True(Source("click2").isPlaying);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", Find<Image>("Sound").sprite.name);

        Restart();
        // Mute is read back on start, and a second click restores volume 1.
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", Find<Image>("Sound").sprite.name);
        Do("click Sound");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("SoundOn", Find<Image>("Sound").sprite.name);
    }

    [Fact]
    public void LanguageChangesNamesAndLabelsAndIsKept()
    {
        var dropdown = Find<Dropdown>("Language");
        // Option index 1 is Spanish, the index chosen below.
        Assert.Equal(new[] { "English", "Español" }, dropdown.options.ConvertAll(o => o.text));
        Do("choose Language 1");
        // The country label is translated again with LanguageManager.GetS and shown in capitals.
        Assert.Equal(LanguageManager.GetS(GameManager.Instance.countryManager.selectedCountry1.name).ToUpper(),
            MainMenuManager.Instance.CountrySP.text.text);
        Assert.Equal("gana", LanguageManager.GetS("wins"));
        Do("click Play");
        Assert.Equal("Partido rápido", Find("QuickGame").GetComponentInChildren<Text>().text);

        Restart();
        // The chosen index is kept across Restart and applied to labels on load.
        Assert.Equal(1, Find<Dropdown>("Language").value);
        Assert.Equal("Jugar", Find("Play").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void NicknameAndRoomNameSavedEmptyIgnoredAndKept()
    {
        // Typing an empty nickname afterwards leaves the saved one in place. The name is also set
        // as PhotonNetwork.playerName.
        Do("click Play", "wait 1", "click Multiplayer", "type Nickname Pele", "type Nickname ");
        Assert.Equal("Pele", PlayerPrefs.GetString("NickName"));
        Assert.Equal("Pele", PhotonNetwork.playerName);
        Do("click PlayWithFriend", "type RoomName Maracana");
        Assert.Equal("Maracana", KickItConnect.Instance.roomName);

        Restart();
        Do("click Play", "wait 1", "click Multiplayer");
        // After Restart both input fields are filled from the saved values.
        Assert.Equal("Pele", Find<InputField>("Nickname").text);
        Do("click PlayWithFriend");
        Assert.Equal("Maracana", Find<InputField>("RoomName").text);
    }

    [Fact]
    public void ExtrasOpenStoreRateShowAdAndPanels()
    {
        Do("click MoreApps", "click Rate", "click Ads");
        // MoreApps opens the developer's store page, Rate opens GameLinks.GooglePlayStore and
        // counts one positive feedback, and Ads shows one ad.
        Assert.Equal("https://play.google.com/store/apps/developer?id=Renrinix+Apps", Host.OpenedUrls[0]);
        Assert.Equal(GameLinks.GooglePlayStore, Host.OpenedUrls[1]);
        Assert.Equal(1, NorviLia.SocialSystem.Instance.positiveFeedbackCount);
        Assert.Equal(1, AdsManager.Instance.adsShown);

        Do("click Play", "click Leaderboards");
        Assert.Equal("Leaderboards", ActivePanel);
        Do("key Escape", "click Championship");
        Assert.Equal("Championship", ActivePanel);
        // Championship also sets the game type, not only the panel.
        Assert.Equal(GameType.Championship, GameManager.Instance.gameType);
    }

    [Fact]
    public void MultiplayerLockedUntilConnected()
    {
        // Repeats the base reset so the menu starts with no network reachability, then loads it.
        Host.Reset();
        PhotonTestClient.ResetCloud();
        Host.SetReachability(NetworkReachability.NotReachable);
        Start();
        Do("click Play", "wait 1");
        Assert.False(PhotonNetwork.connected);
        Assert.False(Find<Button>("Multiplayer").interactable);
        Assert.NotNull(Find("Loading"));
        // While not connected Multiplayer is not interactable and the loading marker shows, so a
        // click leaves PlayMode open.
        Do("click Multiplayer");
        Assert.Equal("PlayMode", ActivePanel);

        // The connection is tried again every 5 s.
        Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        Do("wait 5");
        Assert.True(PhotonNetwork.connected);
        Assert.Null(Find("Loading"));
        Do("click Multiplayer");
        Assert.Equal("Online", ActivePanel);
    }
}
