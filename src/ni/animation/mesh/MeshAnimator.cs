using System.Collections.Generic;
using b;
using ni.events;
using ni.game.based.fx;
using ni.game.based.text;
using ni.utils.str;
using UnityEngine;

namespace ni.animation.mesh
{
	/// <summary>
	/// Plays a named sequence of a named mesh with a transparency.
	/// </summary>
	public class MeshAnimator : MonoBehaviour, IAlphable
	{
		private static readonly Str str_shadow = Str.create("shadow");
		private const int SequenceFrames = 10;
		private const int DefaultFPS = 10;
		private Str mySequence;
		private Str myDefaultSequence;
		private Str myMesh;
		private bool myUpdating;
		private float mySequenceTime;
		private VoidCallback myEndAnimationHook;
		private readonly Dictionary<Str, int> mySequenceFPS = new Dictionary<Str, int>();
		private readonly SequenceDescriptions mySequenceDescriptions = new SequenceDescriptions();
		private float myAlpha = 1f;
		public readonly RendererHolder rendererHolder = new RendererHolder();
		private readonly List<VoidCallback> myLBClickListeners = new List<VoidCallback>();

		/// <summary>
		/// While set, clicks on the mesh are left to the mesh animation system; cleared, the
		/// animator's own left-button listeners get them.
		/// </summary>
		public bool CheckMeshAnimationSystem = true;

		public void setMesh(Str mesh)
		{
			myMesh = mesh;
		}

		public Str getMesh()
		{
			return myMesh;
		}

		/// <summary>
		/// From now on the animator plays its sequence each frame by itself, not as the look of a
		/// level's entity.
		/// </summary>
		public void registerForUpdates()
		{
			myUpdating = true;
		}

		public void Update()
		{
			if (myUpdating)
			{
				advance(Time.deltaTime);
			}
		}

		public D.Entity getEntity()
		{
			return GetComponent<ni.game.based.MeshAnimatorObject>().getEntity();
		}

		/// <summary>
		/// The left and right edges of the mesh as drawn with the transform data's scale, from its
		/// pivot.
		/// </summary>
		public float getBoundsMinX(e.MeshComponent transformData)
		{
			return -System.Math.Abs(getMeshSize().x * transformData.getScaleX()) / 2;
		}

		public float getBoundsMaxX(e.MeshComponent transformData)
		{
			return System.Math.Abs(getMeshSize().x * transformData.getScaleX()) / 2;
		}

		/// <summary>
		/// The mesh's size in world units, as its data Meshes/&lt;mesh&gt; gives it; 1 by 1 without.
		/// </summary>
		public Vector2 getMeshSize()
		{
			ni.serialization.JsonSerializer data = myMesh == null ? null : ni.serialization.JsonSerializer.createFromTextFile(Str.create("Meshes/" + myMesh), false);
			return data == null ? Vector2.one : new Vector2(data.getFloat("width", 1f), data.getFloat("height", 1f));
		}

		public void setSequence(Str sequence)
		{
			mySequence = sequence;
			mySequenceTime = 0;
		}

		public void setSequence(Str sequence, SequenceSwitchType switchType)
		{
			setSequence(sequence);
		}

		public void setDefaultSequence(Str sequence)
		{
			myDefaultSequence = sequence;
			setSequence(sequence);
		}

		public Str getDefaultSequence()
		{
			return myDefaultSequence;
		}

		public void setSequenceFPS(Str sequence, int fps)
		{
			mySequenceFPS[sequence] = fps;
		}

		/// <summary>
		/// Sets the frame rate of the sequence playing now, if one plays.
		/// </summary>
		public void setCurrentSequenceFPS(float fps)
		{
			if (mySequence != null)
			{
				setSequenceFPS(mySequence, (int)fps);
			}
		}

		/// <summary>
		/// The frame of the playing sequence now shown, from 0.
		/// </summary>
		public int getFrame()
		{
			return (int)(mySequenceTime * getFPS());
		}

		/// <summary>
		/// Shows that frame of the playing sequence; a sequence no one plays on stays at it.
		/// </summary>
		public void setFrame(int frame)
		{
			mySequenceTime = frame / (float)getFPS();
		}

		private int getFPS()
		{
			int fps;
			return mySequence != null && mySequenceFPS.TryGetValue(mySequence, out fps) ? fps : DefaultFPS;
		}

		/// <summary>
		/// Called each time the playing sequence reaches its end and starts over.
		/// </summary>
		public void setEndAnimationHook(VoidCallback hook)
		{
			myEndAnimationHook = hook;
		}

		/// <summary>
		/// Plays the sequence on: each has ten frames, at ten a second unless set otherwise.
		/// </summary>
		public void advance(float deltaTime)
		{
			float length = SequenceFrames / (float)getFPS();
			mySequenceTime += deltaTime;
			if (mySequenceTime >= length)
			{
				mySequenceTime -= length;
				if (myEndAnimationHook != null)
				{
					myEndAnimationHook();
				}
			}
		}

		public SequenceDescriptions getSequenceDescriptions()
		{
			return mySequenceDescriptions;
		}

		/// <summary>
		/// Adds a part of the look: an animator of its own, named after the part, under this one.
		/// </summary>
		public MeshAnimator addPart(Str name)
		{
			ni.game.based.MeshAnimatorObject part = ni.game.based.BaseObject.createObject<ni.game.based.MeshAnimatorObject>(GetComponent<ni.game.based.BaseObject>());
			part.setName(name.String);
			part.setMesh(name);
			mySequenceDescriptions.getParts().Add(new SequencePart(name, part.myMeshAnimator));
			return part.myMeshAnimator;
		}

		public ni.game.based.BaseObject getPart(Str name)
		{
			SequencePart part = mySequenceDescriptions.getParts().Find(p => p.mySequenceName == name);
			return part == null ? null : part.mySequencePart.GetComponent<ni.game.based.BaseObject>();
		}

		public ni.game.based.BaseObject getShadow()
		{
			return getPart(str_shadow);
		}

		public void addDestroyHandler(HookHandler handler, object owner)
		{
			GetComponent<ni.game.based.BaseObject>().addDestroyHandler(handler, owner);
		}

		public e.MeshComponent TransformDataComponent
		{
			get { return GetComponent<ni.game.based.BaseObject>().TransformDataComponent; }
		}
		public Str getSequence()
		{
			return mySequence;
		}

		public float getAlpha()
		{
			return myAlpha;
		}

		public void setAlpha(float alpha)
		{
			myAlpha = alpha;
		}

		/// <summary>
		/// Shows or hides the mesh.
		/// </summary>
		public void setActive(bool active)
		{
			enabled = active;
		}

		public bool isActive()
		{
			return enabled;
		}

		/// <summary>
		/// The size of the window this mesh draws around the text it holds.
		/// </summary>
		public float getWindowWidth()
		{
			TextObjectTMP text = GetComponentInChildren<TextObjectTMP>(true);
			return text == null ? 0f : text.getTextWidth();
		}

		public float getWindowHeight()
		{
			TextObjectTMP text = GetComponentInChildren<TextObjectTMP>(true);
			return text == null ? 0f : text.getTextHeight();
		}

		/// <summary>
		/// The window the mesh draws, centred on it.
		/// </summary>
		public Bounds calculateMaxAABB()
		{
			return new Bounds(transform.position, new Vector3(getWindowWidth(), getWindowHeight(), 0));
		}

		public bool isAlive()
		{
			return this != null;
		}

		public void addCollider()
		{
			if (GetComponent<Collider>() == null)
			{
				gameObject.AddComponent<SphereCollider>();
			}
		}

		public void addLBClickListener(VoidCallback listener)
		{
			myLBClickListeners.Add(listener);
		}

		public void removeAllLBClickListeners()
		{
			myLBClickListeners.Clear();
		}

		public void OnMouseUpAsButton()
		{
			if (CheckMeshAnimationSystem)
			{
				return;
			}
			foreach (VoidCallback listener in myLBClickListeners.ToArray())
			{
				listener();
			}
		}
	}

	public enum SequenceSwitchType
	{
		Normal
	}

	/// <summary>
	/// A named part of a look, drawn by its own animator.
	/// </summary>
	public class SequencePart
	{
		public readonly Str mySequenceName;
		public readonly Component mySequencePart;

		public SequencePart(Str name, Component part)
		{
			mySequenceName = name;
			mySequencePart = part;
		}
	}

	public class SequenceDescriptions
	{
		private readonly List<SequencePart> myParts = new List<SequencePart>();

		public List<SequencePart> getParts()
		{
			return myParts;
		}
	}
}
