/*
 * Drives whole menu jobs the way a player would. Game.Boot starts the app, and Run sends a
 * sequence of input commands such as clicks, keys, frame steps and quit. The assertions read the
 * persisted containers through Data and Story, the active scene name, or the text from
 * Game.Screen. Several tests boot twice to check what survives a restart, so the saved state is
 * what links one call to the next.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 1, 2, 3 and 17 (menu side), each started as the example starts and driven by its own input.
/// </summary>
public class MenuJobTests : World
{
    static DataContainer Data { get { return DataWrapper.Instance.DataContainer; } }

    static StoryContainer Story { get { return DataWrapper.Instance.StoryContainer; } }

    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    [Fact]
    public void Job1_ProgressIsSavedOnPauseAndQuitLoadedAtStartAndATamperedSaveIsIgnored()
    {
        Game.Boot();
        Data.SetMoney(1234);
        // Pausing the app saves, so the boot that follows loads 1234.
        Host.Pause(true);
        Game.Boot();
        Assert.Equal(1234, Data.GetMoney());

        Data.upgradeInfo.upgrades[2].currentLevel = 3;
        // Quitting saves too; the reboot finds upgrade level 3.
        Run("quit");
        Game.Boot();
        Assert.Equal(3, Data.upgradeInfo.upgrades[2].currentLevel);

        string file = Path.Combine(saveFolder, "save.ccd");
        // Only the money value is edited in the file text. The next boot refuses that save and
        // falls back to the defaults of 5000 coins and level 0.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"money\":1234", "\"money\":99999"));
        // Confirms the edit reached the file, so the later defaults cannot come from a replace
        // that found nothing.
        Assert.Contains("99999", File.ReadAllText(file));
        Game.Boot();
        Assert.Equal(5000, Data.GetMoney());
        Assert.Equal(0, Data.upgradeInfo.upgrades[2].currentLevel);
    }

    [Fact]
    public void Job1And2_ResetButtonWritesTheDefaultsAndClearsPlayerPrefs()
    {
        Game.Boot();
        Run("click CloseTutorial");
        Data.SetMoney(42);
        Data.santas.products[2].isBought = true;
        Story.storyModeInfo.info[1].unlock = true;
        // The pause saves the changed values, so Reset has something to overwrite.
        Host.Pause(true);

        Run("click Reset");
        Assert.Equal(5000, Data.GetMoney());
        Assert.False(Data.santas.products[2].isBought);
        Assert.False(Story.storyModeInfo.info[1].unlock);
        // The tutorial flag is cleared to 0, which is why the tutorial shows again after the
        // reboot below.
        Assert.Equal(0, PlayerPrefs.GetInt("MainMenuTutorial"));

        Game.Boot();
        Assert.Equal(5000, Data.GetMoney());
        Assert.NotNull(Game.FindButton("CloseTutorial"));
    }

    [Fact]
    public void Job2_MainMenuMutesClosesTheTutorialForGoodAndOpensACreditLinkOnADoubleTap()
    {
        Game.Boot();
        Run("click CloseTutorial", "click Mute");
        Assert.Contains("image Mute: sound_off", Game.Screen());
        Assert.Contains("music: menu volume 0", Game.Screen());
        Run("click Mute");
        Assert.Contains("image Mute: sound_on", Game.Screen());
        Assert.Contains("music: menu volume 1", Game.Screen());

        // One link is tapped once and another twice. The first tap only shows the warning, so the
        // log must hold exactly one OpenURL line, from the second tap.
        string log = Logged(() => Run("click Credits", "frames 5", "click Vk", "click Twitter", "click Twitter"));
        Assert.Contains("text Warning: Tap again to open the link", Game.Screen());
        Assert.Equal(new[] { "OpenURL: https://twitter.com/examplestudio" }, log.Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));

        Game.Boot();
        // After closing, the tutorial stays closed across a restart.
        Assert.Null(Game.FindButton("CloseTutorial"));
    }

    [Fact]
    public void Job3_LevelSelectShowsCanesKeepsLockedCitiesShutAndPlaysThroughTheComicIntoTheGame()
    {
        Game.Boot();
        // A best score of 2000 fills the second cane and leaves the third empty at half alpha.
        Story.storyModeInfo.info[0].bestScore = 2000;
        Run("click Levels", "frames 20");
        string levels = Game.Screen();
        Assert.Contains("image Boston cane 2: cane_full alpha 1", levels);
        Assert.Contains("image Boston cane 3: cane_empty alpha 0.5", levels);
        Assert.Contains("image San Bernardino lock: lock", levels);

        // After one step right, Boston sits at x −270; the locked city offers no Play button.
        Run("click Right", "frames 30");
        Assert.Equal(-270f, ((RectTransform)Named("Boston").transform).anchoredPosition.x);
        Assert.Null(Game.FindButton("Play San Bernardino"));
        Run("click Left", "frames 30", "click Play Boston", "frames 20");
        Assert.Equal("Boston", Story.lastLevel);
        Assert.Equal("8. Comic", Scene);

        Run("click Skip");
        // Tracks the widest loading bar seen while the screen is shown. A width between 1 and 600
        // means the bar was drawn partly filled.
        float widest = 0f;
        for (int i = 0; i < 100 && Scene == "8. Comic"; i++)
        {
            if (LoadingScreen.instance.screen.activeSelf)
                widest = Math.Max(widest, LoadingScreen.instance.fillRect.sizeDelta.x);
            Host.Frames(1);
        }
        Assert.Equal("3. Game", Scene);
        Assert.InRange(widest, 1f, 600f);
    }

    [Fact]
    public void Job17_MenuMusicAComicTrackPerCityAndTheClickSound()
    {
        Game.Boot();
        AudioSource music = MusicManager.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("menu", music.lastPlayed.name);
        Run("click Levels");
        Assert.Equal("click", Named("Levels").GetComponent<AudioSource>().lastPlayed.name);
        Run("frames 20");

        // Loading the comic for each city must play the track numbered by its index + 1.
        for (int i = 0; i < MenuScenes.Cities.Length; i++)
        {
            Story.lastLevel = MenuScenes.Cities[i];
            SceneManager.LoadScene("8. Comic");
            Host.Frames(1);
            Assert.Equal("comic" + (i + 1), music.lastPlayed.name);
        }
        // Returning to the level select switches back to the menu track.
        SceneManager.LoadScene("2. Levels");
        Host.Frames(1);
        Assert.Equal("menu", music.lastPlayed.name);
    }
}
