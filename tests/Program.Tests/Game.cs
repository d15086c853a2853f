using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameConfig;
using ni.game.based;
using ni.game.gameresources.events;
using ni.utils.str;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// Starts the framework as the boot manager does and plays Unity's part: frames, and the
	/// mouse messages the host sends.
	/// </summary>
	static class Game
	{
		public static readonly List<string> actions = new List<string>();

		/// <summary>
		/// A new start of the framework alone, on a new save folder.
		/// </summary>
		public static void start()
		{
			clear();
			System.Environment.SetEnvironmentVariable("PROGRAM_SAVE_DIR", Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid()));
			GameConfig2.setEdition("standard");
			BaseObject.createObject<ni.core.BaseBootManager>().startGame();
			actions.Clear();
			GameContext.eventRouter.registerListener<ActionEvent>(evt => actions.Add(evt.ACTION));
			// The start ends with the main menu on the screen; the tests begin from an empty one.
			frames(1);
			GameContext.levelManager.unload();
		}

		/// <summary>
		/// Starts the game as the host does, through its boot manager, up to the main menu; a
		/// player of that name is made on a first start.
		/// </summary>
		public static dracula.DraculaBootManager boot(string player = "Mina")
		{
			clear();
			GameConfig2.setEdition("standard");
			dracula.DraculaBootManager bootManager = BaseObject.createObject<dracula.DraculaBootManager>();
			bootManager.startGame();
			actions.Clear();
			GameContext.eventRouter.registerListener<ActionEvent>(evt => actions.Add(evt.ACTION));
			frames(100);
			dracula.ui.DraculaChangePlayerWindow changePlayer = window<dracula.ui.DraculaChangePlayerWindow>();
			if (player != null && changePlayer != null)
			{
				changePlayer.setPlayerName(player);
				click(named("OkButton"));
			}
			return bootManager;
		}

		/// <summary>
		/// The live, active object of that name, as the host finds it: the first of the topmost
		/// window that has one.
		/// </summary>
		public static BaseObject named(string name)
		{
			List<BaseObject> found = UnityEngine.Object.FindObjectsOfType<BaseObject>().Where(obj => obj.name == name).ToList();
			foreach (ni.ui.UIWindowBaseObject window in Enumerable.Reverse(GameContext.windowManager.getWindows()))
			{
				BaseObject inWindow = found.FirstOrDefault(obj => isUnder(obj.transform, window.transform));
				if (inWindow != null)
				{
					return inWindow;
				}
			}
			return found.FirstOrDefault();
		}

		private static bool isUnder(Transform child, Transform parent)
		{
			for (Transform t = child; t != null; t = t.parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ends what the last game left on the screen, as its objects end: their destroy handlers
		/// run.
		/// </summary>
		private static void clear()
		{
			if (GameContext.levelManager != null)
			{
				GameContext.levelManager.unload();
			}
			foreach (BaseObject obj in UnityEngine.Object.FindObjectsOfType<BaseObject>(true))
			{
				if (obj.isAlive())
				{
					obj.destroy();
				}
			}
		}

		public static void frames(int milliseconds)
		{
			for (float t = 0; t < milliseconds / 1000f; t += 1 / 60f)
			{
				Time.advance(1 / 60f);
				foreach (BaseObject obj in UnityEngine.Object.FindObjectsOfType<BaseObject>())
				{
					obj.Update();
				}
			}
		}

		/// <summary>
		/// Frames, a tenth of a second at a time, until it is done or that time is over.
		/// </summary>
		public static void framesUntil(Func<bool> done, int milliseconds = 40000)
		{
			for (int time = 0; time < milliseconds && !done(); time += 100)
			{
				frames(100);
			}
		}

		public static void click(BaseObject obj)
		{
			Input.pressMouseButton();
			foreach (string message in new[] { "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" })
			{
				obj.gameObject.SendMessage(message);
			}
			frames(1);
		}

		public static void hover(BaseObject obj)
		{
			obj.gameObject.SendMessage("OnMouseEnter");
		}

		public static void leave(BaseObject obj)
		{
			obj.gameObject.SendMessage("OnMouseExit");
		}

		public static T open<T>(string path) where T : ni.ui.UIWindowBaseObject
		{
			return GameContext.windowManager.openWindow<T>(Str.create(path), ni.ui.WindowType.HUD, null, false);
		}

		public static T window<T>() where T : ni.ui.UIWindowBaseObject
		{
			return GameContext.windowManager.getWindows().OfType<T>().LastOrDefault();
		}
	}
}
