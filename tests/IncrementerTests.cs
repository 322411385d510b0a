/*
 * Builds bare IntIncrementer and FloatIncrementer objects and drives their up and down Buttons
 * directly. The tests check the value, the label text, OnValueChanged and the PlayerPrefs saving.
 * Make fills in the button and label fields before each setup runs. The buttons are joined in
 * Start, so a test must step one frame before presses take effect.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class IncrementerTests : SceneTest
{
    public IncrementerTests() : base(false) { }

    static T Make<T>(System.Action<T> setup) where T : MonoBehaviour
    {
        T inc = null;
        Host.Build(() =>
        {
            inc = new GameObject(typeof(T).Name).AddComponent<T>();
            // dynamic lets one builder set the downButton, upButton and valueLabel fields that
            // both incrementer types declare by the same names.
            dynamic d = inc;
            d.downButton = new GameObject("Down").AddComponent<Button>();
            d.upButton = new GameObject("Up").AddComponent<Button>();
            d.valueLabel = new GameObject("Label").AddComponent<TextMesh>();
            setup(inc);
        });
        return inc;
    }

    /// <summary>
    /// Steps of 3 up to 10, labelled "x{0}". The minimum is left at its default, which the clamp
    /// test shows is 0.
    /// </summary>
    static IntIncrementer Int(string key) { return Make<IntIncrementer>(i => { i.max = 10; i.increment = 3; i.format = "x{0}"; i.persistKey = key; }); }

    /// <summary>
    /// Goes from 0.5 to 2 in steps of 0.25 and starts at 1.
    /// </summary>
    static FloatIncrementer Float(string key) { return Make<FloatIncrementer>(f => { f.min = 0.5f; f.max = 2; f.increment = 0.25f; f._value = 1; f.persistKey = key; }); }

    /// <summary>
    /// Calls OnMouseDown directly, one call per press.
    /// </summary>
    static void Press(Button button, int times) { for (var i = 0; i < times; i++) button.OnMouseDown(); }

    [Fact]
    public void ButtonsStepLabelNotifyAndPersistAndInitRestores()
    {
        var lives = Int("lives");
        var seen = new List<int>();
        lives.OnValueChanged += i => seen.Add(i.Value);
        var speed = Float("speed");
        Press(lives.upButton, 1);
        Assert.Empty(seen); // buttons are joined in Start, on the first frame
        Frames(1);

        Press(lives.upButton, 2);
        Press(lives.downButton, 1);
        Press(speed.upButton, 1);
        // Two ups give 3 and then 6, and one down gives 3. The float steps from 1 to 1.25, and its
        // label shows this to one decimal as 1.3.
        Assert.Equal(new[] { 3, 6, 3 }, seen);
        Assert.Equal("x3", lives.valueLabel.text);
        Assert.Equal("1.3", speed.valueLabel.text);
        Assert.Equal(3, PlayerPrefs.GetInt("lives"));
        Assert.Equal(1.25f, PlayerPrefs.GetFloat("speed"));

        // Fresh incrementers with the same keys read the saved values back on Init.
        var lives2 = Int("lives");
        var speed2 = Float("speed");
        lives2.Init();
        speed2.Init();
        Assert.Equal(3, lives2.Value);
        Assert.Equal("x3", lives2.valueLabel.text);
        Assert.Equal(1.25f, speed2.Value);
    }

    [Fact]
    public void StepsClampToMinAndMaxAndStillNotify()
    {
        var lives = Int("lives");
        var speed = Float("speed");
        var writes = 0;
        lives.OnValueChanged += i => writes++;
        speed.OnValueChanged += f => writes++;
        Frames(1);

        // Lives go 3, 6, 9, 10, 10 and are held at max, and speed stops at 2. Every press still
        // notifies, so 5 + 6 + 5 + 8 presses give 24 events.
        Press(lives.upButton, 5);
        Press(speed.upButton, 6);
        Assert.Equal(10, lives.Value);
        Assert.Equal(2f, speed.Value);
        Assert.Equal("2.0", speed.valueLabel.text);
        Press(lives.downButton, 5);
        Press(speed.downButton, 8);
        Assert.Equal(0, lives.Value);
        Assert.Equal(0.5f, speed.Value);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("speed"));
        Assert.Equal(24, writes);
    }

    [Fact]
    public void InitClampsAMissingSaveAndWithoutKeyNothingIsSavedOrRestored()
    {
        var speed = Float("speed");
        speed.Init();
        Assert.Equal(0.5f, speed.Value); // nothing saved reads 0, clamped up to min
        // Init saves the clamped value it read.
        Assert.True(PlayerPrefs.HasKey("speed"));

        // With a null persistKey, Init keeps the set value of 1 instead of reading a save.
        var loose = Float(null);
        Frames(1);
        loose.Init();
        Assert.Equal(1f, loose.Value);
        Press(loose.upButton, 1);
        Assert.Equal(1.25f, loose.Value);
    }
}
