using Host;
using Mk2.Scripting;
using ReInput = Rewired.ReInput;
using UnityEngine;
using Xunit;

public class InteractionTests : GameTest
{
	// The radial menu as the garage canvas holds it, reading the shipped pie config.
	static PieMenuController Pie()
	{
		GameObject go = new GameObject("PieMenu", typeof(RectTransform));
		Garage.Tree(go, "Container", "Container/Layout/FilledImage:Image", "Container/Layout/Title:Text", "Container/Layout/Text:Text", "Container/Layout/Arrow",
			"Container/Layout/IconTemplate:Image", "Container/Layout/IconTemplate/Locked", "Container/Elements:RadialLayout,CanvasGroup");
		go.SetActive(false);
		PieMenuController pie = go.AddComponent<PieMenuController>();
		typeof(PieMenuController).GetField("PieMenuConfigFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(pie, Resources.Load<TextAsset>("Config/PieMenuConfig"));
		go.SetActive(true);
		new GameObject("Cursor3D").AddComponent<Cursor3D>();
		Singleton<InputManager>.Instance.ChangeInput(true, true, true);
		return pie;
	}

	static void Press(string action)
	{
		ReInput.players.GetPlayer(0).SetButton(action, true);
		Player.RunFrames(1);
		ReInput.players.GetPlayer(0).SetButton(action, false);
		Player.RunFrames(1);
	}

	// Points the cursor at option i of n (the ring starts at 0 degrees and goes counter-clockwise).
	static void PointAt(PieMenuController pie, int i, int n)
	{
		float a = 360f * i / n * Mathf.Deg2Rad;
		pie.transform.position = (Vector3)(Cursor3D.Get().GetCursorPos() - new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 100f);
		Player.RunFrames(2);
	}

	[Fact]
	public void PieMenuOptionFromTheConfigSwitchesTheModeAndLockedOnesDoNot()
	{
		Garage.Build();
		GameMode.Get().SetCurrentMode(gameMode.Garage);
		PieMenuController pie = Pie();
		Player.RunFrames(2);
		Press("PieMenu");
		Assert.True(pie.IsEnabledPieMenu);
		// !Garage=mode_garage_assemble, mode_part_unmount, mode_examine, inventory, order_list, tablet, settings
		PointAt(pie, 5, 7);
		Press("UISubmit");
		Assert.True(pie.IsEnabledPieMenu);
		Assert.Equal(gameMode.UI, GameMode.Get().GetCurrentMode());
		PointAt(pie, 2, 7);
		Press("UISubmit");
		Assert.Equal(gameMode.ExamineCondition, GameMode.Get().GetCurrentMode());
	}
}
