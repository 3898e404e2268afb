/*
 * Writes int, float, bool and string arrays through PlayerPrefsX, saves, reloads the prefs file,
 * then checks that each array reads back equal in values and order.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerPrefsXTests : GameTest
    {
        [Fact]
        public void ArraysReadBackTheSameAfterThePrefsFileIsReloaded()
        {
            PlayerPrefsX.SetIntArray("ints", 3, -1, 40);
            PlayerPrefsX.SetFloatArray("floats", 0.5f, -2.25f);
            PlayerPrefsX.SetBoolArray("bools", true, false, true);
            // The strings carry a space, a '|' and an empty entry, so the round trip must keep
            // separators and empty entries intact.
            PlayerPrefsX.SetStringArray("strings", "a b", "c|d", "");
            PlayerPrefs.Save();

            Engine.ReloadPrefs();

            Assert.Equal(new[] { 3, -1, 40 }, PlayerPrefsX.GetIntArray("ints"));
            Assert.Equal(new[] { 0.5f, -2.25f }, PlayerPrefsX.GetFloatArray("floats"));
            Assert.Equal(new[] { true, false, true }, PlayerPrefsX.GetBoolArray("bools"));
            Assert.Equal(new[] { "a b", "c|d", "" }, PlayerPrefsX.GetStringArray("strings"));
        }
    }
}
