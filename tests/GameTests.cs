using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {

	[Fact]
	public void StartUpFillsTheLoadingBarThenOpensTheMainMenu () {
		Host.Open (0);
		Slider bar = Object.FindObjectOfType<Slider> ();
		Player.Wait (0.5f);
		Assert.Equal (1, bar.value);
		Assert.Null (Object.FindObjectOfType<MainMenuController> ());
		Player.Wait (1);
		Assert.NotNull (Object.FindObjectOfType<MainMenuController> ());
	}
}
