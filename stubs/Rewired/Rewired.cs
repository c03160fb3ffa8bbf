// Stand-in for the Rewired input plug-in: player 0 with keyboard and mouse maps per category from a default layout, rebindable and saved to persistentDataPath/rewired.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType { Keyboard, Mouse, Joystick }

	public enum AxisRange { Full, Positive, Negative }

	public enum Pole { Positive, Negative }

	public enum InputActionType { Axis, Button }

	public enum InputActionEventType { Update, ButtonPressed, ButtonJustReleased, ButtonJustPressed }

	public enum UpdateLoopType { Update, FixedUpdate, OnGUI }

	[Flags]
	public enum ModifierKeyFlags { None = 0 }

	/// <summary>
	/// Empty in this stub, so handlers get no player, action or value from it, unlike Rewired's
	/// event data.
	/// </summary>
	public struct InputActionEventData
	{
	}

	public class InputAction
	{
		public int id;
		public string name, categoryName, descriptiveName, positiveDescriptiveName, negativeDescriptiveName;
		public InputActionType type;
	}

	public class ActionElementMap
	{
		public int id, actionId;
		public Pole axisContribution;
		public AxisRange axisRange;
		public KeyCode keyCode;
		/// <summary>
		/// Gives the KeyCode's enum name, such as Mouse0, rather than Rewired's own element names.
		/// </summary>
		public string elementIdentifierName { get { return keyCode.ToString(); } }
	}

	public struct ElementAssignment
	{
		public int elementMapId, actionId, elementIdentifierId;
		public Pole axisContribution;
		public AxisRange axisRange;
		public KeyCode keyboardKey;
		public bool invert;
		public ModifierKeyFlags modifierKeyFlags;
	}

	public class ControllerMap
	{
		public ControllerType controllerType;
		public string categoryName, layoutName = "Default";
		public bool enabled = true;
		public List<ActionElementMap> AllMaps = new List<ActionElementMap>();

		/// <summary>
		/// Binds the element map with the assignment's elementMapId to its action, pole and key.
		/// </summary>
		public bool ReplaceElementMap(ElementAssignment assignment)
		{
			// Only the element map id picks the target. elementIdentifierId, invert and
			// modifierKeyFlags are ignored, whereas Rewired binds the element that the identifier
			// names.
			ActionElementMap e = AllMaps.Find(m => m.id == assignment.elementMapId);
			if (e == null)
			{
				return false;
			}
			e.actionId = assignment.actionId;
			e.axisContribution = assignment.axisContribution;
			e.axisRange = assignment.axisRange;
			e.keyCode = assignment.keyboardKey;
			return true;
		}
	}

	public class Player
	{
		public class ControllerHelper
		{
			public bool hasMouse;
			public MapHelper maps = new MapHelper();
		}

		public class MapHelper
		{
			internal List<ControllerMap> all = new List<ControllerMap>();

			public void SetMapsEnabled(bool state, string categoryName)
			{
				all.ForEach(m => m.enabled = m.categoryName == categoryName ? state : m.enabled);
			}

			/// <summary>
			/// controllerId is ignored, and the first map matching the type, category and layout is
			/// returned.
			/// </summary>
			public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
			{
				return all.Find(m => m.controllerType == controllerType && m.categoryName == categoryName && m.layoutName == layoutName);
			}

			public IEnumerable<ActionElementMap> ButtonMapsWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps)
			{
				InputAction action = ReInput.mapping.GetAction(actionName);
				return all.Where(m => m.controllerType == controllerType && (m.enabled || !skipDisabledMaps))
					.SelectMany(m => m.AllMaps).Where(e => action != null && e.actionId == action.id);
			}
		}

		private class State
		{
			public bool held;
			public int frame = -1;
			public float since;
		}

		public ControllerHelper controllers = new ControllerHelper();

		private Dictionary<int, float> input = new Dictionary<int, float>();

		private Dictionary<int, State> states = new Dictionary<int, State>();

		// Raises the event delegates once a frame, in the player loop's Update.
		private class Driver : MonoBehaviour
		{
			internal Player player;

			private void Update()
			{
				foreach (var h in player.handlers.ToArray())
				{
					// Every handler is polled here in Update, whatever loop it asked for. An
					// Update-type handler fires only while its action is held, not every frame as
					// in Rewired.
					if (h.type == InputActionEventType.ButtonJustPressed ? player.GetButtonDown(h.action) : h.type == InputActionEventType.ButtonJustReleased ? player.GetButtonUp(h.action) : player.GetButton(h.action))
					{
						h.callback(new InputActionEventData());
					}
				}
			}
		}

		private Driver driver;

		private List<(Action<InputActionEventData> callback, InputActionEventType type, string action)> handlers = new List<(Action<InputActionEventData>, InputActionEventType, string)>();

		/// <summary>
		/// Presses or releases an action by name, as a device would; used by tests and the host.
		/// </summary>
		public void SetButton(string actionName, bool pressed)
		{
			SetAxis(actionName, pressed ? 1f : 0f);
		}

		public void SetAxis(string actionName, float value)
		{
			input[ReInput.mapping.GetAction(actionName).id] = value;
		}

		private bool Enabled(InputAction action)
		{
			return action != null && controllers.maps.all.Exists(m => m.categoryName == action.categoryName && m.enabled);
		}

		/// <summary>
		/// The value set by name plus +1/-1 for each held key bound in an enabled map, clamped to -1..1.
		/// </summary>
		private float Value(string actionName)
		{
			InputAction action = ReInput.mapping.GetAction(actionName);
			if (!Enabled(action))
			{
				return 0f;
			}
			float value;
			input.TryGetValue(action.id, out value);
			foreach (ControllerMap m in controllers.maps.all)
			{
				// Only keys are polled, through Input.GetKey, and mouse motion is never read. The
				// Mouse X/Y and camera axes therefore change only through SetAxis.
				if (m.enabled && (m.controllerType == ControllerType.Keyboard || controllers.hasMouse))
				{
					foreach (ActionElementMap e in m.AllMaps)
					{
						if (e.actionId == action.id && Input.GetKey(e.keyCode))
						{
							value += e.axisContribution == Pole.Positive ? 1f : -1f;
							ReInput.controllers.lastActive = m.controllerType;
						}
					}
				}
			}
			return Mathf.Clamp(value, -1f, 1f);
		}

		// A change of state is dated to the frame it is first read in.
		private State Read(string actionName)
		{
			int id = ReInput.mapping.GetAction(actionName)?.id ?? -1;
			State s;
			if (!states.TryGetValue(id, out s))
			{
				states[id] = s = new State();
			}
			bool held = Value(actionName) != 0f;
			if (held != s.held)
			{
				s.held = held;
				s.frame = Time.frameCount;
				s.since = Time.time;
			}
			return s;
		}

		public bool GetButton(string actionName)
		{
			return Read(actionName).held;
		}

		public bool GetButtonDown(string actionName)
		{
			State s = Read(actionName);
			return s.held && s.frame == Time.frameCount;
		}

		public bool GetButtonUp(string actionName)
		{
			State s = Read(actionName);
			return !s.held && s.frame == Time.frameCount;
		}

		public float GetButtonTimePressed(string actionName)
		{
			State s = Read(actionName);
			return s.held ? Time.time - s.since : 0f;
		}

		/// <summary>
		/// True on the press, then ten times a second after it has been held for half a second.
		/// </summary>
		public bool GetButtonRepeating(string actionName)
		{
			float t = GetButtonTimePressed(actionName) - 0.5f;
			return GetButtonDown(actionName) || (t > 0f && Mathf.FloorToInt(t * 10f) != Mathf.FloorToInt((t - Time.deltaTime) * 10f));
		}

		/// <summary>
		/// Returns exactly what GetAxisRaw returns, because none of the sensitivity, gravity or
		/// dead zone of Rewired's input behaviours is applied.
		/// </summary>
		public float GetAxis(string actionName)
		{
			return Value(actionName);
		}

		public float GetAxisRaw(string actionName)
		{
			return Value(actionName);
		}

		public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
		{
			handlers.Add((callback, eventType, actionName));
			if (!driver)
			{
				GameObject go = new GameObject("~Rewired");
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<Driver>();
				driver.player = this;
			}
		}

		/// <summary>
		/// updateLoop is ignored in this stub.
		/// </summary>
		public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, string actionName)
		{
			handlers.RemoveAll(h => h.callback == callback && h.action == actionName);
		}
	}

	public static class ReInput
	{
		public class PlayerHelper
		{
			private Player player;

			/// <summary>
			/// playerId is ignored, and every id gives the one player, created on the first call
			/// and then given the saved bindings.
			/// </summary>
			public Player GetPlayer(int playerId)
			{
				if (player == null)
				{
					player = new Player();
					userDataStore.Load();
				}
				return player;
			}
		}

		public class MappingHelper
		{
			private Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>(StringComparer.OrdinalIgnoreCase);

			// Per category: action id, name (_ for space), then its keys; + and - give an axis key's pole, ~ marks an axis without keys.
			private static readonly string[] layout =
			{
				"Gameplay:0 Action Mouse0,1 Horizontal A- D+,2 Vertical W+ S-,3 Crouch C,4 Mouse_X ~,5 Mouse_Y ~,6 PieMenu Q,20 Inventory Tab,49 ShowTablet T,52 CameraHeight,53 CameraZoom,54 CameraRotate,55 CameraFocusLength",
				"GameplayMechanic:7 HorizontalMechanic A- D+,8 VerticalMechanic W+ S-,9 Mouse_XMechanic ~,10 Mouse_YMechanic ~,11 ForwardCameraMechanic R,12 BackCameraMechanic F,13 ActionMechanic Mouse0,14 PieMenuMechanic Q,15 ExitFromMechanic Escape,21 InventoryMechanic Tab,50 ShowTabletMechanic T",
				"UI:16 UIHorizontal A- D+,17 UIVertical W+ S-,18 UIMenuButton,19 UIViewButton,22 UILeftShoulder,23 UIRightShoulder,24 UISubmit Mouse0,25 UISubmitAlt Mouse1,26 UICancel Escape,27 UIInventory Tab,28 UIPieMenu Q,29 UIPieMenuCancel,30 UISubmitModifier LeftShift,31 UIButton0,32 UIEnter Return,33 UIButton1,34 UIHorizontalButton A- D+,35 UIVerticalButton W+ S-,37 UIHorizontalButtonRight D,38 UIHorizontalButtonLeft A,39 UIVerticalButtonDown S,40 UIVerticalButtonUp W,51 UIChangePaintShopCamera C",
				"Car:36 CameraScroll ~,41 HorizontalCar A- D+,42 VerticalCar W+ S-,43 HandbrakeCar Space,44 GearUp LeftShift,45 GearDown LeftControl,46 CameraMoveX ~,47 CameraMoveY ~,48 ChangeCamera C"
			};

			public MappingHelper()
			{
				Build();
			}

			public InputAction GetAction(int actionId)
			{
				return actions.Values.FirstOrDefault(a => a.id == actionId);
			}

			public InputAction GetAction(string actionName)
			{
				InputAction action;
				actions.TryGetValue(actionName, out action);
				return action;
			}

			/// <summary>
			/// The default maps: a keyboard and a mouse map for each category, element map ids counted in layout order.
			/// </summary>
			internal List<ControllerMap> Build()
			{
				List<ControllerMap> maps = new List<ControllerMap>();
				int elementId = 0;
				foreach (string line in layout)
				{
					string category = line.Split(':')[0];
					ControllerMap keyboard = new ControllerMap { controllerType = ControllerType.Keyboard, categoryName = category };
					ControllerMap mouse = new ControllerMap { controllerType = ControllerType.Mouse, categoryName = category };
					maps.Add(keyboard);
					maps.Add(mouse);
					foreach (string spec in line.Split(':')[1].Split(','))
					{
						string[] f = spec.Split(' ');
						InputAction action = new InputAction { id = int.Parse(f[0]), name = f[1].Replace('_', ' '), categoryName = category };
						action.descriptiveName = action.name;
						action.type = f.Length > 2 && "+-~".Contains(f[2][f[2].Length - 1]) ? InputActionType.Axis : InputActionType.Button;
						actions[action.name] = action;
						foreach (string key in f.Skip(2).Where(k => k != "~"))
						{
							Pole pole = key.EndsWith("-") ? Pole.Negative : Pole.Positive;
							(key.StartsWith("Mouse") ? mouse : keyboard).AllMaps.Add(new ActionElementMap
							{
								id = elementId++,
								actionId = action.id,
								axisContribution = pole,
								axisRange = pole == Pole.Negative ? AxisRange.Negative : AxisRange.Positive,
								keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), key.TrimEnd('+', '-'))
							});
						}
					}
				}
				return maps;
			}
		}

		public class ControllerHelper
		{
			internal ControllerType lastActive = ControllerType.Keyboard;

			/// <summary>
			/// The type of the controller whose element was last read held; the keyboard until then.
			/// </summary>
			public ControllerType GetLastActiveControllerType()
			{
				return lastActive;
			}
		}

		public class UserDataStore
		{
			private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "rewired.txt"); } }

			/// <summary>
			/// Writes player 0's element maps, one a line: id, action id, pole, range, key.
			/// </summary>
			public void Save()
			{
				File.WriteAllLines(FilePath, players.GetPlayer(0).controllers.maps.all.SelectMany(m => m.AllMaps)
					.Select(e => e.id + " " + e.actionId + " " + e.axisContribution + " " + e.axisRange + " " + e.keyCode));
			}

			/// <summary>
			/// Gives player 0 the default maps again, then the saved bindings over them.
			/// </summary>
			public void Load()
			{
				List<ControllerMap> maps = mapping.Build();
				if (File.Exists(FilePath))
				{
					foreach (string[] f in File.ReadAllLines(FilePath).Select(l => l.Split(' ')))
					{
						ActionElementMap e = maps.SelectMany(m => m.AllMaps).FirstOrDefault(x => x.id == int.Parse(f[0]));
						if (e != null)
						{
							e.actionId = int.Parse(f[1]);
							e.axisContribution = (Pole)Enum.Parse(typeof(Pole), f[2]);
							e.axisRange = (AxisRange)Enum.Parse(typeof(AxisRange), f[3]);
							e.keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), f[4]);
						}
					}
				}
				players.GetPlayer(0).controllers.maps.all = maps;
			}
		}

		/// <summary>
		/// Always true in this stub, whereas Rewired is ready only once its input manager has
		/// initialised.
		/// </summary>
		public static bool isReady = true;

		public static MappingHelper mapping = new MappingHelper();

		public static UserDataStore userDataStore = new UserDataStore();

		public static ControllerHelper controllers = new ControllerHelper();

		public static PlayerHelper players = new PlayerHelper();
	}
}
