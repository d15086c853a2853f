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
			int fps;
			float length = SequenceFrames / (float)(mySequence != null && mySequenceFPS.TryGetValue(mySequence, out fps) ? fps : DefaultFPS);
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

		public MeshAnimator getPart(Str name)
		{
			SequencePart part = mySequenceDescriptions.getParts().Find(p => p.mySequenceName == name);
			return part == null ? null : (MeshAnimator)part.mySequencePart;
		}

		public ni.game.based.BaseObject getShadow()
		{
			MeshAnimator shadow = getPart(str_shadow);
			return shadow == null ? null : shadow.GetComponent<ni.game.based.BaseObject>();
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
			return text == null ? 0f : text.getWidth();
		}

		public float getWindowHeight()
		{
			TextObjectTMP text = GetComponentInChildren<TextObjectTMP>(true);
			return text == null ? 0f : text.getTextHeight();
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
