using System.Collections.Generic;
using GameConfig;
using ni.game.gameresources.events;
using ni.utils.str;

namespace ni.game.based.ui
{
	/// <summary>
	/// The looks of a button: up is its normal look, down the pressed one.
	/// </summary>
	public enum NIButtonStates
	{
		up,
		down
	}

	/// <summary>
	/// A clickable object: when enabled, a click calls its listeners, then fires its
	/// BUTTON_ACTION, if any, as an ActionEvent.
	/// </summary>
	public class NIButtonBase : MeshAnimatorObject
	{
		public delegate void onButtonPressed(NIButtonBase button);

		private static readonly Str str_enabled = Str.create("enabled");
		private static readonly Str str_disabled = Str.create("disabled");
		private static readonly Str str_down = Str.create("down");
		private readonly List<onButtonPressed> myListeners = new List<onButtonPressed>();
		private bool myEnabled = true;
		public string BUTTON_ACTION;

		protected override void init()
		{
			base.init();
			myMeshAnimator.setSequence(str_enabled);
		}

		public void addListener(onButtonPressed listener)
		{
			myListeners.Add(listener);
		}

		public void removeAllListeners()
		{
			myListeners.Clear();
		}

		public void setEnabled(bool enabled)
		{
			myEnabled = enabled;
			myMeshAnimator.setSequence(enabled ? str_enabled : str_disabled);
		}

		public bool isEnabled()
		{
			return myEnabled;
		}

		/// <summary>
		/// The art the button is drawn with.
		/// </summary>
		public Str getResName()
		{
			return myMeshAnimator.getMesh();
		}

		public void setState(NIButtonStates state)
		{
			myMeshAnimator.setSequence(state == NIButtonStates.down ? str_down : myEnabled ? str_enabled : str_disabled);
		}

		public void OnMouseUpAsButton()
		{
			if (!myEnabled || !isActive())
			{
				return;
			}
			foreach (onButtonPressed listener in myListeners.ToArray())
			{
				listener(this);
			}
			if (!string.IsNullOrEmpty(BUTTON_ACTION))
			{
				GameContext.eventRouter.fireEvent(new ActionEvent(BUTTON_ACTION));
			}
		}
	}

	public class NIButtonBaseMesh : NIButtonBase
	{
		public new delegate void onButtonPressed(NIButtonBaseMesh button);

		public void addListener(onButtonPressed listener)
		{
			base.addListener(button => listener(this));
		}
	}

	public class NIButtonMesh : NIButtonBaseMesh
	{
	}

	public class NIButton : NIButtonBase
	{
	}
}
