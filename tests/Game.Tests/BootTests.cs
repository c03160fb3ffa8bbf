using Host;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootChainReachesTheMenuAndStoresTheLanguage()
	{
		Player.Boot();
		Assert.Equal("Menu", Player.Run(Player.FrameCap));
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Assert.Contains("[Player] scene Splash loaded", Debug.lines);
	}
}
