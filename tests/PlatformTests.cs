/*
 * Checks ApplicationChrome turning bar states, dimming and bar colour into Android window flags
 * and system UI visibility on AndroidPhone. It also covers GameContext's screen-size and package
 * checks and the UI components LanguageSelection and UIButtonActivate. The constants carry
 * Android's window and system-UI flag values, so the expected bit masks can be written by name.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
	const int FULLSCREEN = 1024;
	const int LAYOUT_IN_SCREEN = 256;
	const int FORCE_NOT_FULLSCREEN = 2048;
	/// <summary>
	/// int.MinValue is the top bit alone, 0x80000000, which can't be written as a positive int
	/// constant.
	/// </summary>
	const int DRAWS_SYSTEM_BAR_BACKGROUNDS = int.MinValue;
	const int HIDE_NAVIGATION = 2;
	const int UI_FULLSCREEN = 4;
	const int IMMERSIVE_STICKY = 4096;
	/// <summary>
	/// LAYOUT_IN_SCREEN and LAYOUT_STABLE share the value 256, but one is a window flag and the
	/// other a system-UI flag, so they are checked against different properties.
	/// </summary>
	const int LAYOUT_STABLE = 256;

	// The chrome's state is static, as on the phone: each test goes through another state first.
	static void Visible()
	{
		ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
		ApplicationChrome.statusBarState = ApplicationChrome.States.Visible;
		ApplicationChrome.navigationBarState = ApplicationChrome.States.Hidden;
		ApplicationChrome.navigationBarState = ApplicationChrome.States.Visible;
		ApplicationChrome.dimmed = true;
		ApplicationChrome.dimmed = false;
	}

	[Fact]
	public void HiddenBarsGoFullscreenOnThePhonesWindowOnlyWhenTheyChange()
	{
		Visible();
		Assert.Equal(FORCE_NOT_FULLSCREEN, AndroidPhone.WindowFlags);
		Assert.Equal(LAYOUT_STABLE, AndroidPhone.SystemUiVisibility);

		ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
		ApplicationChrome.navigationBarState = ApplicationChrome.States.Hidden;
		ApplicationChrome.dimmed = true;
		// With both bars hidden and dimming on, the window gets fullscreen plus layout-in-screen.
		// The UI visibility gets hide-navigation, fullscreen and immersive sticky, plus bit 1,
		// which comes with dimming.
		Assert.Equal(FULLSCREEN | LAYOUT_IN_SCREEN, AndroidPhone.WindowFlags);
		Assert.Equal(HIDE_NAVIGATION | UI_FULLSCREEN | IMMERSIVE_STICKY | 1, AndroidPhone.SystemUiVisibility);

		// Flags cleared by hand stay 0 when Hidden is set again, so the setter writes nothing when
		// the state doesn't change.
		AndroidPhone.WindowFlags = 0;
		ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;
		Assert.Equal(0, AndroidPhone.WindowFlags);
	}

	[Fact]
	public void ABarColourOtherThanTheDefaultDrawsTheBarBackgrounds()
	{
		Visible();
		ApplicationChrome.statusBarColor = 0xFF336699;
		// The uint colour comes out as its int bit pattern, and writing that needs unchecked
		// because the value is above int.MaxValue.
		Assert.Equal(unchecked((int)0xFF336699), AndroidPhone.StatusBarColor);
		Assert.Equal(FORCE_NOT_FULLSCREEN | DRAWS_SYSTEM_BAR_BACKGROUNDS, AndroidPhone.WindowFlags);
		// Going back to 0xFF000000 removes the draws-bar-backgrounds flag again.
		ApplicationChrome.statusBarColor = 0xFF000000;
		Assert.Equal(FORCE_NOT_FULLSCREEN, AndroidPhone.WindowFlags);
	}

	[Theory]
	[InlineData(1920, 1080, 320, true)]
	[InlineData(800, 480, 240, false)]
	public void TheDisplaysDiagonalDecidesTheLargeScreen(int width, int height, float dpi, bool large)
	{
		AndroidPhone.WidthPixels = width;
		AndroidPhone.HeightPixels = height;
		AndroidPhone.Dpi = dpi;
		// For 1920x1080 at 320 dpi, sqrt(1920²+1080²) is about 2203 px, which is about 6.9 inches,
		// so the screen is large. For 800x480 at 240 dpi, about 933 px gives about 3.9 inches, so
		// it is not.
		Assert.Equal(large, GameContext.Instance.largeScreenSize);
	}

	[Fact]
	public void ThePackageCheckAsksToQuitOnAnyPackageButTheGames()
	{
		Assert.Equal(0, Host.QuitRequests);
		// One call produces two quit requests here and logs the signature hash line.
		GameContext.Instance.CheckSignaturePackage();
		Assert.Equal(2, Host.QuitRequests);
		Assert.Contains(Host.Log, line => line.StartsWith("SIGNATURE_HASHCODE: "));
	}

	[Fact]
	public void TheLanguageListShowsTheLanguagesAndAChangeSetsTheCurrentOne()
	{
		Localization localization = new GameObject("Localization").AddComponent<Localization>();
		localization.languages = new[] { new TextAsset { name = "English" }, null, new TextAsset { name = "Deutsch" } };
		localization.currentLanguage = "English";
		GameObject go = new GameObject("Language");
		// The object is inactive while LanguageSelection is added, so the component's startup runs
		// only on activation, after Old is already in the list. The UIPopupList comes with the
		// component.
		go.SetActive(false);
		go.AddComponent<LanguageSelection>();
		UIPopupList list = go.GetComponent<UIPopupList>();
		list.items.Add("Old");
		go.SetActive(true);
		Host.Step();

		// Startup replaces the old items with the language names, skips the null entry and selects
		// the current language. Setting the list's value writes back to currentLanguage.
		Assert.Equal(new List<string> { "English", "Deutsch" }, list.items);
		Assert.Equal("English", list.value);
		list.value = "Deutsch";
		Assert.Equal("Deutsch", localization.currentLanguage);
	}

	[Fact]
	public void AButtonActivateSetsItsTargetOnClick()
	{
		GameObject target = new GameObject("Target");
		GameObject button = new GameObject("Button");
		UIButtonActivate activate = button.AddComponent<UIButtonActivate>();
		activate.target = target;
		activate.state = false;
		// A click sets the target's active state to state instead of toggling it, so the first
		// click deactivates the target and the second activates it.
		Host.Click(button);
		Assert.False(target.activeSelf);
		activate.state = true;
		Host.Click(button);
		Assert.True(target.activeSelf);
	}
}
