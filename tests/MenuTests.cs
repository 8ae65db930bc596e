/*
 * Menu and settings tests cover the main menu's animator flags, fade and scene load, the menu
 * music fades, the Escape pause with its music, the game manager's return to the menu scene, the
 * settings and quality calls, the toggle colour and the UI sound hooks. Several assert on global
 * state that these tests change, such as Time.timeScale, Cursor, QualitySettings, AudioListener
 * and the active scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    [Fact]
    public void MainMenuFadesToBlackLoadsTheNextSceneSwitchesSettingsAndQuits()
    {
        var animator = Add<Animator>(Make("Camera", Vector3.zero));
        var panel = Add<CanvasGroup>(Make("Black", Vector3.zero), p => p.alpha = 0);
        // transitionTime 2 sets the fade length after PlayGame.
        var menu = Add<MainMenu>(Make("Menu", Vector3.zero), m => { m.cameraAnimator = animator; m.fadePanel = panel; m.transitionTime = 2; });
        Run(1);
        // Opening and closing settings only flip the animator's ShowSettings bool.
        menu.OpenSettings();
        Assert.True(animator.GetBool("ShowSettings"));
        menu.CloseSettings();
        Assert.False(animator.GetBool("ShowSettings"));

        menu.PlayGame();
        Assert.True(animator.GetBool("StartGame"));
        Run(49);
        // After 49 steps alpha is 0.5, and once the fade has finished the scene with build index 1
        // is active.
        Assert.Equal(0.5f, panel.alpha, 2);
        Run(60);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        menu.QuitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MenuMusicFadesInAndFadesOutToAStop()
    {
        var music = Add<AudioSource>(Make("Music", Vector3.zero));
        // With fadeTime 2, the music starts playing and reaches volume 0.5 halfway and 1 at the
        // end. StartFadeOut mirrors this down to 0 and then stops the source.
        var handler = Add<MenuMusicHandler>(music.gameObject, h => { h.musicSource = music; h.fadeTime = 2; });
        Run(50);
        Assert.True(music.isPlaying);
        Assert.Equal(0.5f, music.volume, 2);
        Run(60);
        Assert.Equal(1f, music.volume);

        handler.StartFadeOut();
        Run(49);
        Assert.Equal(0.5f, music.volume, 2);
        Run(60);
        Assert.Equal(0f, music.volume);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void EscapePausesWithMusicOnUnscaledTimeResumesAndQuitsToMenu()
    {
        var panel = Make("Pause panel", Vector3.zero);
        panel.SetActive(false);
        var music = Add<AudioSource>(Make("Music", Vector3.zero));
        var pause = Add<PauseManager>(Make("Pause", Vector3.zero), p => { p.pauseMenuPanel = panel; p.menuMusicSource = music; });
        // The cursor starts locked and hidden, so the pause's freeing of it can be seen.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        Run(1);

        // Holding Escape pauses the game: the panel shows, timeScale is 0 and the cursor is freed.
        // The music is playing at 0.5 after 25 steps even though scaled time stands still.
        Hold(KeyCode.Escape);
        Run(25);
        Assert.True(panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.True(music.isPlaying);
        Assert.Equal(0.5f, music.volume, 2);

        // Releasing Escape and pressing it again resumes: the panel is hidden and timeScale is
        // back to 1. Within 60 steps the music has faded to 0 and stopped.
        Hold(KeyCode.Escape, false);
        Run(1);
        Hold(KeyCode.Escape);
        Run(1);
        Assert.False(panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Run(60);
        Assert.Equal(0f, music.volume);
        Assert.False(music.isPlaying);

        // Loading scene 2 and freezing time lets the test see QuitToMenu restore timeScale 1 and
        // load build index 0.
        SceneManager.LoadScene(2);
        Time.timeScale = 0;
        pause.QuitToMenu();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EscapeFreesTheCursorAndLoadsTheMenuScene()
    {
        // One Escape step loads the scene named by menuSceneName and frees the cursor.
        Add<GameManager>(Make("Game", Vector3.zero), g => g.menuSceneName = "Menu");
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        Run(1);
        Hold(KeyCode.Escape);
        Run(1);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void SettingsSetVolumeQualityAndFullscreen()
    {
        var settings = Add<SettingsMenu>(Make("Settings", Vector3.zero));
        // Each setter writes straight through to AudioListener.volume, the quality level and
        // Screen.fullScreen.
        settings.SetVolume(0.3f);
        settings.SetQuality(2);
        settings.SetFullscreen(false);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void QualityTogglesSetTheirLevelWhenTurnedOnAndNothingWhenOff()
    {
        var menu = Add<QualitySettingsMenu>(Make("Quality", Vector3.zero));
        Toggle Wire(UnityAction<bool> call) { var t = Add<Toggle>(Make("Toggle", Vector3.zero)); t.onValueChanged.AddListener(call); return t; }
        Toggle low = Wire(menu.SetLowQuality), medium = Wire(menu.SetMediumQuality), high = Wire(menu.SetHighQuality);
        // Turn sets a toggle and checks the level at once. Turning a toggle on sets its level (low
        // 0, medium 1, high 2), and turning one off leaves the level as it was.
        void Turn(Toggle t, bool on, int level) { t.isOn = on; Assert.Equal(level, QualitySettings.GetQualityLevel()); }
        Turn(medium, true, 1);
        Turn(low, true, 0);
        Turn(medium, false, 0);
        Turn(high, true, 2);
        Turn(low, false, 2);
        Turn(medium, true, 1);
        Turn(high, false, 1);
    }

    [Fact]
    public void ToggleColourFollowsTheToggleFromStart()
    {
        // Orange (1, 0.5, 0) is expected while the toggle is on, and white while it is off.
        var orange = new Color(1f, 0.5f, 0f);
        var toggle = Add<Toggle>(Make("Toggle", Vector3.zero), t => t.isOn = true);
        var image = Add<Image>(toggle.gameObject);
        Add<ToggleColorChanger>(toggle.gameObject, c => { c.myToggle = toggle; c.targetGraphic = image; });
        // One step lets the changer apply the starting state. Later flips show up without a step.
        Run(1);
        Assert.Equal(orange, image.color);
        toggle.isOn = false;
        Assert.Equal(Color.white, image.color);
        toggle.isOn = true;
        Assert.Equal(orange, image.color);
    }

    [Fact]
    public void ClickAndHoverPlayTheirClipsUnlessTheControlIsNotInteractable()
    {
        var source = Add<AudioSource>(Make("Audio", Vector3.zero));
        AudioClip click = new AudioClip(), hover = new AudioClip();
        ButtonSoundController Sounds(Selectable control) =>
            Add<ButtonSoundController>(control.gameObject, s => { s.audioSource = source; s.clickSound = click; s.hoverSound = hover; });
        var button = Add<Button>(Make("Button", Vector3.zero));
        // The toggle is non-interactable from the start, and the button becomes so later.
        var toggle = Add<Toggle>(Make("Toggle", Vector3.zero), t => t.interactable = false);
        var buttonSounds = Sounds(button);
        var toggleSounds = Sounds(toggle);
        Run(1);

        var pointer = new PointerEventData();
        buttonSounds.OnPointerClick(pointer);
        buttonSounds.OnPointerEnter(pointer);
        // On the interactable button, click and then hover play the click and hover clips in that
        // order.
        Assert.Equal(new[] { click, hover }, source.played);

        button.interactable = false;
        foreach (var s in new[] { buttonSounds, toggleSounds })
        {
            s.OnPointerClick(pointer);
            s.OnPointerEnter(pointer);
        }
        // Once both controls are non-interactable, neither click nor hover adds a clip, so the
        // count stays 2.
        Assert.Equal(2, source.played.Count);
    }
}
