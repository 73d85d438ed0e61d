/*
 * Covers the menu and end scenes, the volume sliders, the exit trigger and the dropdown sample.
 * Scene 0 is the menu and scene 1 the level. Scene 2 is reached by depletion and scene 3 by the
 * exit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuFreesCursorAndItsButtonLoadsTheLevel()
    {
        // The cursor is locked first so the test can see the menu free it.
        Cursor.lockState = CursorLockMode.Locked;
        Game.Start();
        Play.Lines("wait 0.05");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        Play.Lines("click");

        Assert.Equal(1, Play.Scene);
        Assert.NotNull(Scenes.level);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    public void EndScreenFreesCursorAndItsButtonLoadsTheMenu(int scene)
    {
        Play.Level();
        // Loads the end scene straight from the level.
        SceneManager.LoadScene(scene);
        Play.Lines("wait 0.05");
        Assert.Equal(scene, Play.Scene);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        Play.Lines("click");

        Assert.Equal(0, Play.Scene);
    }

    [Fact]
    public void EachSliderSetsItsMixerInDecibels()
    {
        Game.Start();
        // 0.5 gives -6.0 dB, matching 20·log10(0.5) ≈ -6.02. 1 gives 0 dB, and 0 gives -40 dB
        // rather than negative infinity.
        Assert.Contains("Master volume: -6.0 dB", Play.Output("volume master 0.5"));
        Play.Lines("volume ambience 1", "volume sfx 0");

        Scenes.audioManager.Ambience.GetFloat("MasterVolume", out float ambience);
        Scenes.audioManager.SoundEffects.GetFloat("MasterVolume", out float effects);
        Assert.Equal(0, ambience, 3);
        Assert.Equal(-40, effects, 3);
    }

    [Fact]
    public void WalkingIntoTheExitWins()
    {
        var level = Play.Level();
        // The player starts just short of the exit at z 18, and one second of walking reaches it.
        level.player.transform.position = new Vector3(0, 1, 18);

        Play.Lines("move 0 1", "wait 1");

        Assert.Equal(3, Play.Scene);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void DropdownButtonShowsBothIndicesOrAsksForASelection()
    {
        var sample = new GameObject("Dropdown sample").AddComponent<DropdownSample>();
        var text = sample.gameObject.AddComponent<TextMeshProUGUI>();
        var plain = sample.gameObject.AddComponent<TMP_Dropdown>();
        var withPlaceholder = sample.gameObject.AddComponent<TMP_Dropdown>();
        // The sample's fields are private, so reflection assigns the text and the two dropdowns.
        foreach (var (field, value) in new (string, object)[] { ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", withPlaceholder) })
            typeof(DropdownSample).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(sample, value);
        plain.value = 2;
        // -1 on the placeholder dropdown means nothing is selected, which produces the error text.
        // Once it is set to 0, both indices are shown.
        withPlaceholder.value = -1;

        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);

        withPlaceholder.value = 0;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 0", text.text);
    }
}
