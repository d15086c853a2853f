// The host: Unity's part of the game as a console program. It starts the game's boot manager,
// runs the player loop at a fixed 60 frames a second, and delivers the commands read from
// standard input as Unity delivers input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	static class Program
	{
		private const float FrameTime = 1 / 60f;
		private const BindingFlags MessageFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private static readonly HashSet<MonoBehaviour> ourStarted = new HashSet<MonoBehaviour>();

		static void Main()
		{
			new GameObject("DraculaBootManager").AddComponent<dracula.DraculaBootManager>();
			frame();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] parts = line.Trim().Split(new[] { ' ' }, 2);
				string argument = parts.Length > 1 ? parts[1] : "";
				switch (parts[0])
				{
					case "click":
						Input.pressMouseButton();
						send(argument, "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton");
						frame();
						break;
					case "hover":
						send(argument, "OnMouseEnter");
						frame();
						break;
					case "leave":
						send(argument, "OnMouseExit");
						frame();
						break;
					case "type":
						Input.typeText(argument);
						frame();
						break;
					case "wait":
						for (float time = 0; time < int.Parse(argument) / 1000f; time += FrameTime)
						{
							frame();
						}
						break;
					case "show":
						Console.Write(show());
						break;
					case "quit":
						return;
					case "":
						break;
					default:
						Console.WriteLine("unknown command: " + parts[0]);
						break;
				}
			}
		}

		/// <summary>
		/// One frame: Awake and Start for behaviours new since the last frame, then Update on every
		/// live, enabled one.
		/// </summary>
		private static void frame()
		{
			Time.advance(FrameTime);
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (ourStarted.Add(behaviour))
				{
					call(behaviour, "Awake");
					call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour != null && behaviour.enabled)
				{
					call(behaviour, "Update");
				}
			}
		}

		private static void call(MonoBehaviour behaviour, string message)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, MessageFlags, null, Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(behaviour, null);
			}
		}

		/// <summary>
		/// The messages go to the live, active object of that name; of several, the first one in
		/// the topmost window.
		/// </summary>
		private static void send(string name, params string[] messages)
		{
			List<GameObject> named = Object.FindObjectsOfType<GameObject>().Where(obj => obj.name == name).ToList();
			if (named.Count == 0)
			{
				Console.WriteLine("no object named " + name);
				return;
			}
			GameObject target = named[0];
			List<ni.ui.UIWindowBaseObject> windows = GameConfig.GameContext.windowManager.getWindows();
			for (int i = windows.Count - 1; i >= 0; i--)
			{
				GameObject inWindow = named.FirstOrDefault(obj => isUnder(obj.transform, windows[i].transform));
				if (inWindow != null)
				{
					target = inWindow;
					break;
				}
			}
			foreach (string message in messages)
			{
				if (target != null)
				{
					target.SendMessage(message);
				}
			}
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
		/// The scene as the screen shows it: each active object under its parent, with its type
		/// and, for texts, buttons, progress bars and animators, what they show.
		/// </summary>
		private static string show()
		{
			StringBuilder text = new StringBuilder();
			foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(obj => obj.transform.parent == null))
			{
				show(root, 0, text);
			}
			return text.ToString();
		}

		private static void show(GameObject obj, int depth, StringBuilder text)
		{
			text.Append(new string(' ', depth * 2)).Append(obj.name);
			foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>())
			{
				text.Append(" [").Append(behaviour.GetType().Name);
				if (behaviour is ni.game.based.text.TextObjectTMP)
				{
					text.Append(" \"").Append(((ni.game.based.text.TextObjectTMP)behaviour).getText()).Append('"');
				}
				if (behaviour is ni.game.based.ui.NIButtonBase && !((ni.game.based.ui.NIButtonBase)behaviour).isEnabled())
				{
					text.Append(" disabled");
				}
				if (behaviour is ni.game.based.ui.NIProgressbarMesh)
				{
					ni.game.based.ui.NIProgressbarMesh bar = (ni.game.based.ui.NIProgressbarMesh)behaviour;
					text.Append(' ').Append((int)bar.getValue()).Append('/').Append((int)bar.getMaxValue());
				}
				if (behaviour is ni.animation.mesh.MeshAnimator)
				{
					ni.animation.mesh.MeshAnimator animator = (ni.animation.mesh.MeshAnimator)behaviour;
					text.Append(" ").Append(animator.getMesh()).Append(":").Append(animator.getSequence()).Append(animator.isActive() ? "" : " hidden")
						.Append(animator.getAlpha() < 1 ? " alpha " + animator.getAlpha().ToString("0.00") : "");
				}
				text.Append(']');
			}
			text.Append('\n');
			foreach (Transform child in obj.transform)
			{
				if (child.gameObject.activeSelf)
				{
					show(child.gameObject, depth + 1, text);
				}
			}
		}
	}
}
