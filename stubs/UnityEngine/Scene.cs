// Stand-in for UnityEngine's scene tree (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform): plain objects, no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything in the scene. A destroyed object compares equal to null and converts to
	/// false, as in Unity. GameObjects and components are kept in a registry of live objects until
	/// destroyed; Destroy acts at once (like DestroyImmediate) and sends OnDestroy to behaviours.
	/// </summary>
	public class Object
	{
		private static readonly List<Object> ourLiveObjects = new List<Object>();
		private static int ourNextId;

		private readonly int myInstanceId = ++ourNextId;
		private string myName = "";
		private bool myDestroyed;

		public string name
		{
			get { return getName(); }
			set { setName(value); }
		}

		internal virtual string getName()
		{
			return myName;
		}

		internal virtual void setName(string value)
		{
			myName = value;
		}

		public int GetInstanceID()
		{
			return myInstanceId;
		}

		internal bool isDestroyed
		{
			get { return myDestroyed; }
		}

		internal void register()
		{
			ourLiveObjects.Add(this);
		}

		public static void Destroy(Object obj)
		{
			if (obj is null || obj.myDestroyed)
			{
				return;
			}
			obj.destroy();
		}

		public static void DestroyImmediate(Object obj)
		{
			Destroy(obj);
		}

		internal virtual void destroy()
		{
			myDestroyed = true;
			ourLiveObjects.Remove(this);
		}

		/// <summary>
		/// There is one scene and it is never unloaded, so nothing needs keeping.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>(false);
		}

		/// <summary>
		/// Live objects in creation order; without includeInactive, only those whose GameObject is
		/// active in the hierarchy.
		/// </summary>
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in ourLiveObjects.ToArray())
			{
				T t = o as T;
				if (t is null || o.myDestroyed)
				{
					continue;
				}
				if (!includeInactive && !o.isActiveInScene())
				{
					continue;
				}
				found.Add(t);
			}
			return found.ToArray();
		}

		internal virtual bool isActiveInScene()
		{
			return true;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.myDestroyed;
			bool bNull = b is null || b.myDestroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !(o is null) && !o.myDestroyed;
		}

		public override bool Equals(object other)
		{
			if (other is null)
			{
				return myDestroyed;
			}
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return myInstanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Calls the instance method of that name, public or not, declared on target's type or a
		/// base of it: with no arguments, or with value when it takes one parameter. Returns
		/// whether a method was found. An exception thrown by the method propagates unwrapped.
		/// </summary>
		internal static bool invokeMessage(object target, string methodName, object value, bool hasValue)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo noArgs = null;
				foreach (MethodInfo method in type.GetMethods(flags))
				{
					if (method.Name != methodName)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (hasValue && parameters.Length == 1 && (value == null || parameters[0].ParameterType.IsInstanceOfType(value)))
					{
						call(method, target, new object[] { value });
						return true;
					}
					if (parameters.Length == 0)
					{
						noArgs = method;
					}
				}
				if (noArgs != null)
				{
					call(noArgs, target, null);
					return true;
				}
			}
			return false;
		}

		private static void call(MethodInfo method, object target, object[] args)
		{
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> myComponents = new List<Component>();
		private readonly Transform myTransform;
		private bool myActiveSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			myTransform = new Transform();
			attach(myTransform);
			register();
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return myTransform; }
		}

		public bool activeSelf
		{
			get { return myActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = myTransform.parent;
				return myActiveSelf && !isDestroyed && (parent is null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			myActiveSelf = value;
		}

		/// <summary>
		/// The layer the object is drawn on, which cameras draw it.
		/// </summary>
		public int layer { get; set; }

		internal override bool isActiveInScene()
		{
			return activeInHierarchy;
		}

		private void attach(Component component)
		{
			component.myGameObject = this;
			myComponents.Add(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			attach(component);
			component.register();
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in myComponents)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in myComponents)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Depth first, this object first; inactive objects are skipped unless includeInactive.
		/// </summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return default(T);
			}
			T own = GetComponent<T>();
			if (own != null)
			{
				return own;
			}
			for (int i = 0; i < myTransform.childCount; i++)
			{
				T found = myTransform.GetChild(i).gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Calls the method of that name on every MonoBehaviour here, enabled or not. Nothing is
		/// sent to an inactive object, and a behaviour without the method is skipped.
		/// </summary>
		public void SendMessage(string methodName)
		{
			send(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			send(methodName, value, true);
		}

		private void send(string methodName, object value, bool hasValue)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component c in myComponents.ToArray())
			{
				if (c is MonoBehaviour && !c.isDestroyed)
				{
					invokeMessage(c, methodName, value, hasValue);
				}
			}
		}

		internal void detach(Component component)
		{
			myComponents.Remove(component);
		}

		internal override void destroy()
		{
			base.destroy();
			foreach (Component c in myComponents.ToArray())
			{
				c.destroyWithObject();
			}
			for (int i = myTransform.childCount - 1; i >= 0; i--)
			{
				Destroy(myTransform.GetChild(i).gameObject);
			}
			myTransform.SetParent(null, false);
			myComponents.Clear();
		}
	}

	public class Component : Object
	{
		internal GameObject myGameObject;

		public GameObject gameObject
		{
			get { return myGameObject; }
		}

		public Transform transform
		{
			get { return myGameObject is null ? null : myGameObject.transform; }
		}

		internal override string getName()
		{
			return myGameObject is null ? base.getName() : myGameObject.name;
		}

		internal override void setName(string value)
		{
			if (myGameObject is null)
			{
				base.setName(value);
			}
			else
			{
				myGameObject.name = value;
			}
		}

		internal override bool isActiveInScene()
		{
			return !(myGameObject is null) && myGameObject.activeInHierarchy;
		}

		public T GetComponent<T>()
		{
			return myGameObject is null ? default(T) : myGameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return myGameObject is null ? new T[0] : myGameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return myGameObject is null ? default(T) : myGameObject.GetComponentInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			if (!(myGameObject is null))
			{
				myGameObject.SendMessage(methodName);
			}
		}

		internal override void destroy()
		{
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			destroyWithObject();
			if (!(myGameObject is null))
			{
				myGameObject.detach(this);
			}
		}

		internal void destroyWithObject()
		{
			if (isDestroyed)
			{
				return;
			}
			base.destroy();
			if (this is MonoBehaviour)
			{
				invokeMessage(this, "OnDestroy", null, false);
			}
		}
	}

	public class Behaviour : Component
	{
		private bool myEnabled = true;

		public bool enabled
		{
			get { return myEnabled; }
			set { myEnabled = value; }
		}

		public bool isActiveAndEnabled
		{
			get { return enabled && isActiveInScene(); }
		}
	}

	/// <summary>
	/// Unity's message methods (Awake, Start, Update, OnMouseDown...) are declared by the game's
	/// behaviours and called by reflection: by the host, by SendMessage, and OnDestroy by Destroy.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
	}

	/// <summary>
	/// Position, rotation and scale relative to the parent; the world values compose the chain of
	/// parents exactly (lossyScale ignores rotation, as Unity's does).
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> myChildren = new List<Transform>();
		private Transform myParent;
		private Vector3 myLocalPosition = Vector3.zero;
		private Quaternion myLocalRotation = Quaternion.identity;
		private Vector3 myLocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return myParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		/// <summary>
		/// With worldPositionStays the world position, rotation and scale are kept; otherwise the
		/// local ones. A parent that would make a cycle is refused.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, myParent))
			{
				return;
			}
			for (Transform t = newParent; !(t is null); t = t.myParent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot parent a transform under itself.");
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (!(myParent is null))
			{
				myParent.myChildren.Remove(this);
			}
			myParent = newParent;
			if (!(newParent is null))
			{
				newParent.myChildren.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				myLocalScale = newParent is null ? worldScale : divide(worldScale, newParent.lossyScale);
			}
		}

		public int childCount
		{
			get { return myChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			return myChildren[index];
		}

		public IEnumerator GetEnumerator()
		{
			return myChildren.ToArray().GetEnumerator();
		}

		/// <summary>
		/// A child by name, or a path of names separated by '/'; inactive children count.
		/// </summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.myChildren)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Vector3 localPosition
		{
			get { return myLocalPosition; }
			set { myLocalPosition = value; }
		}

		public Vector3 position
		{
			get { return myParent is null ? myLocalPosition : myParent.transformPoint(myLocalPosition); }
			set { myLocalPosition = myParent is null ? value : myParent.inverseTransformPoint(value); }
		}

		public Vector3 localScale
		{
			get { return myLocalScale; }
			set { myLocalScale = value; }
		}

		public Vector3 lossyScale
		{
			get { return myParent is null ? myLocalScale : Vector3.Scale(myParent.lossyScale, myLocalScale); }
		}

		public Quaternion localRotation
		{
			get { return myLocalRotation; }
			set { myLocalRotation = value; }
		}

		public Quaternion rotation
		{
			get { return myParent is null ? myLocalRotation : myParent.rotation * myLocalRotation; }
			set { myLocalRotation = myParent is null ? value : Quaternion.Inverse(myParent.rotation) * value; }
		}

		/// <summary>
		/// The object's x axis in the world.
		/// </summary>
		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 localEulerAngles
		{
			get { return myLocalRotation.eulerAngles; }
			set { myLocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 transformPoint(Vector3 point)
		{
			Vector3 p = myLocalPosition + myLocalRotation * Vector3.Scale(myLocalScale, point);
			return myParent is null ? p : myParent.transformPoint(p);
		}

		internal Vector3 inverseTransformPoint(Vector3 point)
		{
			Vector3 p = myParent is null ? point : myParent.inverseTransformPoint(point);
			return divide(Quaternion.Inverse(myLocalRotation) * (p - myLocalPosition), myLocalScale);
		}

		private static Vector3 divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}
