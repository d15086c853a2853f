using System;
using System.Collections.Generic;
using ni.events;
using ni.game.based.fx;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// The framework's scene object: a named node with children, an active state, event listeners
	/// that end with it, and handlers run when it is destroyed.
	/// </summary>
	public class BaseObject : MonoBehaviour, IAlphable, ni.game.based.ui.IWindowControl
	{
		private readonly List<HookHandler> myDestroyHandlers = new List<HookHandler>();
		private readonly List<IListenerHolder> myListeners = new List<IListenerHolder>();
		private bool myDestroyed;
		protected float myAlpha = 1f;
		private e.MeshComponent myTransformData;
		public ni.animation.mesh.RendererHolder rendererHolder;

		public e.MeshComponent TransformDataComponent
		{
			get { return myTransformData ?? (myTransformData = new e.MeshComponent(transform)); }
		}

		public static T createObject<T>(BaseObject parent = null, bool active = true) where T : BaseObject
		{
			return (T)createObject(typeof(T), typeof(T).Name, parent, active);
		}

		public static BaseObject createObject(Type type, string name, BaseObject parent, bool active)
		{
			GameObject go = new GameObject(name);
			BaseObject obj = (BaseObject)go.AddComponent(type);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform, false);
			}
			obj.init();
			go.SetActive(active);
			if (!(obj is ni.ui.UIWindowBaseObject))
			{
				obj.onCreated();
			}
			return obj;
		}

		/// <summary>
		/// Adds the object's own components; runs once, when the object is created.
		/// </summary>
		protected virtual void init()
		{
		}

		/// <summary>
		/// Runs once the object is made: a window's once the window manager has built its children
		/// from its layout.
		/// </summary>
		protected virtual void onCreated()
		{
		}

		public string getName()
		{
			return gameObject.name;
		}

		public void setName(string name)
		{
			gameObject.name = name;
		}

		public void setActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public bool isActive()
		{
			return gameObject.activeInHierarchy;
		}

		public bool isAlive()
		{
			return !myDestroyed && this != null;
		}

		/// <summary>
		/// The first descendant of that name, at any depth, that is of type T.
		/// </summary>
		public T getChildByName<T>(string name) where T : Component
		{
			foreach (Transform child in transform)
			{
				T found = child.GetComponent<T>();
				if (found != null && child.name == name)
				{
					return found;
				}
				BaseObject childObject = child.GetComponent<BaseObject>();
				if (childObject != null)
				{
					found = childObject.getChildByName<T>(name);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The first active object of that name anywhere in the scene, at any depth; null when
		/// there is none.
		/// </summary>
		public static Transform _findChildByNameDeep(string name)
		{
			foreach (BaseObject obj in FindObjectsOfType<BaseObject>())
			{
				if (obj.isAlive() && obj.getName() == name)
				{
					return obj.transform;
				}
			}
			return null;
		}

		/// <summary>
		/// Calls back each child of type T until the callback returns false.
		/// </summary>
		public bool forEachChildren<T>(Func<BaseObject, bool> callback, bool recursive) where T : BaseObject
		{
			foreach (Transform child in transform)
			{
				BaseObject childObject = child.GetComponent<BaseObject>();
				if (childObject == null)
				{
					continue;
				}
				if (childObject is T && !callback(childObject))
				{
					return false;
				}
				if (recursive && !childObject.forEachChildren<T>(callback, true))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Gives the object the shader settings of a mesh of its own.
		/// </summary>
		public void initializeRendererHolder()
		{
			rendererHolder = new ni.animation.mesh.RendererHolder();
		}

		/// <summary>
		/// Moves the object under this one, keeping where it is on the screen.
		/// </summary>
		public void addChild(Component child)
		{
			child.transform.SetParent(transform, true);
		}

		/// <summary>
		/// Puts the child under this object at the position, local to this one or, when asked, in
		/// the world.
		/// </summary>
		public void addChild(Component child, Vector3 position, bool worldPosition = false)
		{
			child.transform.SetParent(transform, false);
			if (worldPosition)
			{
				child.transform.position = position;
			}
			else
			{
				child.transform.localPosition = position;
			}
		}

		public IListenerHolder listenEvents<T>(EventListener<T> listener) where T : AbstractEvent
		{
			IListenerHolder holder = GameConfig.GameContext.eventRouter.registerListener(listener);
			myListeners.Add(holder);
			return holder;
		}

		public void addDestroyHandler(HookHandler handler, object owner = null)
		{
			myDestroyHandlers.Add(handler);
		}

		public virtual void destroy()
		{
			if (myDestroyed)
			{
				return;
			}
			myDestroyed = true;
			foreach (IListenerHolder listener in myListeners)
			{
				listener.unlisten();
			}
			foreach (HookHandler handler in myDestroyHandlers.ToArray())
			{
				handler();
			}
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				BaseObject childObject = transform.GetChild(i).GetComponent<BaseObject>();
				if (childObject != null)
				{
					childObject.destroy();
				}
			}
			Destroy(gameObject);
		}

		public virtual void Update()
		{
			if (!myDestroyed)
			{
				onUpdateEvent();
			}
		}

		protected virtual void onUpdateEvent()
		{
		}

		/// <summary>
		/// The box, in the world, that holds the object's place and all its active children show.
		/// </summary>
		public virtual Bounds calculateMaxAABB()
		{
			Bounds bounds = new Bounds(transform.position, Vector3.zero);
			forEachChildren<BaseObject>(child =>
			{
				if (child.isActive())
				{
					bounds.Encapsulate(child.calculateMaxAABB());
				}
				return true;
			}, false);
			return bounds;
		}

		public virtual float getAlpha()
		{
			return myAlpha;
		}

		/// <summary>
		/// Sets the object's transparency, and its children's.
		/// </summary>
		public virtual void setAlpha(float alpha)
		{
			myAlpha = alpha;
			forEachChildren<BaseObject>(child =>
			{
				child.setAlpha(alpha);
				return true;
			}, false);
		}
	}

	/// <summary>
	/// Creates the object of a window registered under a path.
	/// </summary>
	public class BaseObjectFabric<T> : IObjectFabric where T : BaseObject
	{
		private readonly bool myKeepBetweenScenes;
		private readonly bool myActive;

		public BaseObjectFabric(bool keepBetweenScenes, bool active)
		{
			myKeepBetweenScenes = keepBetweenScenes;
			myActive = active;
		}

		public BaseObject create()
		{
			T obj = BaseObject.createObject<T>(null, myActive);
			if (myKeepBetweenScenes)
			{
				UnityEngine.Object.DontDestroyOnLoad(obj.gameObject);
			}
			return obj;
		}
	}

	public interface IObjectFabric
	{
		BaseObject create();
	}
}
