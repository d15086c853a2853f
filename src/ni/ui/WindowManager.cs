using System;
using System.Collections.Generic;
using System.Linq;
using GameConfig;
using ni.game.based;
using ni.game.based.fx;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.tutorial;
using ni.serialization;
using ni.utils.str;

namespace ni.ui
{
	public delegate Tween ShadingTweenCreator(IAlphable target, bool reverse);

	/// <summary>
	/// Opens windows from their layouts (Resources/&lt;path&gt;.json): creates the window, through the
	/// fabric registered for its path if any, then each child the layout names with its type and
	/// parameters, then runs the window's onCreated and fires UIWindowLoadedEvent.
	/// </summary>
	public class WindowManager
	{
		private static readonly Str str_FogScreen = Str.create("Data/Windows/FogScreen");
		private readonly Dictionary<Str, IObjectFabric> myFabrics = new Dictionary<Str, IObjectFabric>();
		private readonly List<UIWindowBaseObject> myWindows = new List<UIWindowBaseObject>();

		public void registerWindowFabric(Str path, IObjectFabric fabric)
		{
			myFabrics[path] = fabric;
		}

		/// <summary>
		/// The open windows, the topmost last.
		/// </summary>
		public List<UIWindowBaseObject> getWindows()
		{
			myWindows.RemoveAll(w => !w.isAlive());
			return myWindows.OrderBy(w => (int)w.getWindowType()).ToList();
		}

		public T openWindow<T>(Str path, WindowType windowType, BaseObject parent, bool withFog) where T : UIWindowBaseObject
		{
			FogScreen fog = withFog ? createFogScreen(windowType) : null;
			JsonSerializer layout = JsonSerializer.createFromTextFile(path, true);
			IObjectFabric fabric;
			T window = myFabrics.TryGetValue(path, out fabric) ? (T)fabric.create() : BaseObject.createObject<T>(parent);
			if (parent != null && fabric != null)
			{
				window.transform.SetParent(parent.transform, false);
			}
			window.setName(path.String.Substring(path.String.LastIndexOf('/') + 1));
			createChildren(window, layout);
			myWindows.Add(window);
			if (fog != null)
			{
				window.addDestroyHandler(() => fog.destroy());
			}
			window.create(windowType);
			GameContext.eventRouter.fireEvent(new UIWindowLoadedEvent(path, window));
			return window;
		}

		public T openWindowWithFog<T>(Str path, WindowType windowType, ShadingTweenCreator tweenCreator = null) where T : UIWindowBaseObject
		{
			T window = openWindow<T>(path, windowType, null, true);
			if (tweenCreator != null)
			{
				Tween tween = tweenCreator(window, false);
				TweenManager.playTweenNow(tween);
				window.addDestroyHandler(() => TweenManager.stopTween(tween));
			}
			return window;
		}

		public T openWindowWithShadingTween<T>(Str path, WindowType windowType) where T : UIWindowBaseObject
		{
			return openWindowWithFog<T>(path, windowType, TweenFactory.fogScreenTween);
		}

		/// <summary>
		/// Shows a window already made over a fog of its type, fading it in when a tween is given;
		/// the fog goes when the window hides. Calls back once both are shown.
		/// </summary>
		public void openWithFog(UIWindowBaseObject window, b.VoidCallback onOpened, ShadingTweenCreator tweenCreator)
		{
			FogScreen fog = createFogScreen(window.getWindowType());
			window.addHideHandler(() => fog.destroy());
			window.addDestroyHandler(() => fog.destroy());
			window.showWindow();
			if (tweenCreator != null)
			{
				TweenManager.playTweenNow(tweenCreator(window, false));
			}
			if (onOpened != null)
			{
				onOpened();
			}
		}

		/// <summary>
		/// Takes the window as one of the open windows of that type, the topmost of them.
		/// </summary>
		public void addWindow(UIWindowBaseObject window, WindowType windowType)
		{
			window.setWindowType(windowType);
			myWindows.Remove(window);
			myWindows.Add(window);
		}

		/// <summary>
		/// A window to sit inside another object, as its control: made through the fabric of its
		/// path if any and named after it, but not listed among the windows and not yet built;
		/// loadFromFile builds it.
		/// </summary>
		public T createAsControl<T>(string path) where T : UIWindowBaseObject
		{
			IObjectFabric fabric;
			T control = myFabrics.TryGetValue(Str.create(path), out fabric) ? (T)fabric.create() : BaseObject.createObject<T>();
			control.setName(path.Substring(path.LastIndexOf('/') + 1));
			return control;
		}

		public FogScreen createFogScreen(WindowType windowType)
		{
			return openWindow<FogScreen>(str_FogScreen, windowType, null, false);
		}

		internal static void createChildren(BaseObject parent, JsonSerializer layout)
		{
			JsonSerializer.Array children = layout.getArray("children");
			for (int i = 0; children != null && i < children.size(); i++)
			{
				JsonSerializer item = children.getItem(i);
				BaseObject child = BaseObject.createObject(findType(item.getString("type", "BaseObject")), item.getString("name", ""), parent, item.getBool("active", true));
				NIButtonBase button = child as NIButtonBase;
				if (button != null)
				{
					button.BUTTON_ACTION = item.getString("BUTTON_ACTION", null);
				}
				MeshAnimatorObject look = child as MeshAnimatorObject;
				if (look != null && item.getString("mesh", null) != null)
				{
					look.setMesh(Str.create(item.getString("mesh", null)));
				}
				Multiline multiline = child as Multiline;
				JsonSerializer.Array parts = item.getArray("parts");
				for (int part = 0; multiline != null && parts != null && part < parts.size(); part++)
				{
					multiline.setPartWidth(part + 1, parts.getFloat(part));
				}
				TextObjectTMP text = child as TextObjectTMP;
				if (text != null && item.getString("text", null) != null)
				{
					text.setText(item.getString("text", null));
				}
				createChildren(child, item);
			}
		}

		private static Type findType(string name)
		{
			Type type = typeof(WindowManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(BaseObject).IsAssignableFrom(t));
			if (type == null)
			{
				throw new ArgumentException("Unknown object type in layout: " + name);
			}
			return type;
		}
	}
}
