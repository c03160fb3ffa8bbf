/*
 * Tests pad and keyboard navigation over the UI grid and list managers and over console-mode
 * windows, with keys set through the host's input. Grid builds a grid of select buttons that
 * record their index on submit, and Selected finds which one is selected. The tests check that
 * movement stops at edges or wraps, that moving over only inactive elements returns, and that
 * console windows keep focus and submit.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class GamepadTests : GameTest
{
	// One frame with the key down, one with it up.
	static void Press(KeyCode key)
	{
		// The release on its own frame makes each call one separate press.
		Input.SetKey(key, true);
		Player.RunFrames(1);
		Input.SetKey(key, false);
		Player.RunFrames(1);
	}

	// A grid of select buttons, columns x rows, filled row by row with count buttons; each records its submit in submitted.
	static UIGridManager Grid(int columns, int rows, int count, bool wrap, System.Collections.Generic.List<int> submitted, out SelectCarButton[] buttons)
	{
		var grid = (UIGridManager)TrackRig.Add(new GameObject("Grid"), typeof(UIGridManager));
		Rig.Set(grid, "infiniteScroll", wrap);
		grid.SetGridSize(columns, rows);
		buttons = new SelectCarButton[count];
		for (int i = 0; i < count; i++)
		{
			// n copies i because a for loop shares one variable across iterations, so each
			// callback records its own index.
			int n = i;
			var b = new GameObject("Button" + i, typeof(UnityEngine.UI.Button), typeof(ButtonAction));
			b.transform.SetParent(grid.transform, false);
			buttons[i] = b.AddComponent<SelectCarButton>();
			grid.AddGridItem(buttons[i], () => submitted.Add(n));
		}
		grid.SetEnabled(true);
		grid.SelectFirst();
		return grid;
	}

	static int Selected(SelectCarButton[] buttons)
	{
		// FindIndex gives -1 when no button is selected.
		return System.Array.FindIndex(buttons, b => b.IsSelected());
	}

	[Fact]
	public void PadMovesOverTheGridStopsAtItsEdgesOrWrapsReachesTheShortLastRowAndSubmits()
	{
		TrackRig.Managers(typeof(InputManager));
		var submitted = new System.Collections.Generic.List<int>();
		// 3 columns by 2 rows holding 4 buttons: 0, 1, 2 on the first row and 3 alone on the
		// second.
		UIGridManager grid = Grid(3, 2, 4, false, submitted, out SelectCarButton[] buttons);
		Assert.Equal(0, Selected(buttons));
		Press(KeyCode.D);
		Assert.Equal(1, Selected(buttons));
		// Two more presses to the right: the first reaches 2, the second stops at the edge, since
		// this grid does not wrap.
		Press(KeyCode.D);
		Press(KeyCode.D);
		Assert.Equal(2, Selected(buttons));
		// Down from column 2 lands on 3, the short last row's only button.
		Press(KeyCode.S);
		Assert.Equal(3, Selected(buttons));
		Assert.Single(buttons, b => b.IsSelected());
		// Return submits the selected button, so only 3 is recorded.
		Press(KeyCode.Return);
		Assert.Equal(new[] { 3 }, submitted);

		// With infinite scroll the row wraps from the first column to the last and back.
		grid.SetEnabled(false);
		Grid(3, 1, 3, true, submitted, out buttons);
		// Left from 0 wraps to 2, and right from 2 back to 0.
		Press(KeyCode.A);
		Assert.Equal(2, Selected(buttons));
		Press(KeyCode.D);
		Assert.Equal(0, Selected(buttons));
	}

	[Fact]
	public void PadOnAWrappingGridWithNothingSelectableStaysOnTheCurrentButton()
	{
		TrackRig.Managers(typeof(InputManager));
		Grid(3, 1, 3, true, new System.Collections.Generic.List<int>(), out SelectCarButton[] buttons);
		foreach (SelectCarButton b in buttons) b.gameObject.SetActive(false);
		// The presses run on another task with a five-second limit, so a search for a selectable
		// button that does not return fails the test instead of hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => { Press(KeyCode.D); Press(KeyCode.A); }).Wait(5000));
		Assert.Equal(0, Selected(buttons));
	}

	[Fact]
	public void PadOnAWrappingListWithNothingSelectableStaysOnTheCurrentElement()
	{
		TrackRig.Managers(typeof(InputManager));
		var list = (UIListManager)TrackRig.Add(new GameObject("List"), typeof(UIListManager));
		var elements = Enumerable.Range(0, 3).Select(i => new GameObject("Element" + i).AddComponent<UIElement>()).ToList<UIElement>();
		list.SetElements(elements);
		list.SetEnabled(true);
		foreach (UIElement e in elements) e.gameObject.SetActive(false);
		Assert.True(System.Threading.Tasks.Task.Run(() => { Press(KeyCode.S); Press(KeyCode.W); }).Wait(5000));
		Assert.True(elements[0].IsSelected());
	}

	[Fact]
	public void ConsoleOrderWindowKeepsTheItemListPlaceWhenRightIsPressedOnIt()
	{
		// ConsoleMode is static, so finally turns it off for later tests.
		GameSettings.ConsoleMode = true;
		try
		{
			TrackRig.Managers(typeof(InputManager));
			var window = new GameObject("CarInfo");
			// Built inactive so CarInfoWindow's list field is set before its start-up runs.
			window.SetActive(false);
			TrackRig.Tree(window, "OrderList/TasksList/LayoutGroup");
			var lists = new[] { (UIListManager)TrackRig.Add(new GameObject("Tasks"), typeof(UIListManager)), (UIListManager)TrackRig.Add(new GameObject("Items"), typeof(UIListManager)) };
			var items = Enumerable.Range(0, 3).Select(i => new GameObject("Item" + i).AddComponent<UIElement>()).ToList<UIElement>();
			lists[1].SetElements(items);
			var info = window.AddComponent<CarInfoWindow>();
			info.CurrentWindowType = WindowType.CheckOrder;
			Rig.Set(info, "UiListManagers", lists);
			window.SetActive(true);
			Press(KeyCode.D);
			Press(KeyCode.S);
			Press(KeyCode.D);
			Press(KeyCode.S);
			// Right, down, right, down leaves only the third item selected, so the second right
			// press kept focus in the item list.
			Assert.Equal(new[] { false, false, true }, items.Select(e => e.IsSelected()));
		}
		finally { GameSettings.ConsoleMode = false; }
	}

	[Fact]
	public void ConsoleCarSelectRunsTheFirstCarsDriveOnEnter()
	{
		GameSettings.ConsoleMode = true;
		try
		{
			// Cleared so the check below sees the value the selection writes.
			GlobalData.SelectedCarLoader = "";
			CarLoader car = TrackRig.Car();
			car.SetOilLevel(1f);
			TrackRig.SelectButton();
			var window = new GameObject("CarSelectAskWindow");
			var grid = (UIGridManager)TrackRig.Add(window, typeof(UIGridManager));
			grid.SetGridSize(1, 3);
			TrackRig.Tree(window, "Scroll View/Viewport/Content");
			var select = (CarSelectAskWindow)TrackRig.Add(window, typeof(CarSelectAskWindow));
			// Prepare fills the window for the race track; the first car's button is selected, but
			// no car is chosen until Return.
			select.Prepare(SceneType.RaceTrack);
			Assert.True(window.GetComponentInChildren<SelectCarButton>().IsSelected());
			Assert.Equal("", GlobalData.SelectedCarLoader);
			Press(KeyCode.Return);
			// After Return the run reaches the first race track within 300 frames and the car's
			// save name is stored.
			Assert.Equal("Race_track_1", Player.Run(300));
			Assert.Equal(car.GetSaveName(), GlobalData.SelectedCarLoader);
		}
		finally { GameSettings.ConsoleMode = false; }
	}
}
