using System.Collections.Generic;
using ni.animation.mesh;
using b;
using ni.events;
using ni.utils.str;

namespace ni.game.based
{
	/// <summary>
	/// An object drawn by a mesh animator, telling its hover delegates when the mouse enters and
	/// leaves it.
	/// </summary>
	public class MeshAnimatorObject : BaseObject
	{
		public MeshAnimator myMeshAnimator;
		private D.Entity myOwnEntity;
		private readonly List<VoidCallback> myHoverEnterDelegates = new List<VoidCallback>();
		private readonly List<VoidCallback> myHoverLeaveDelegates = new List<VoidCallback>();

		protected override void init()
		{
			myMeshAnimator = gameObject.AddComponent<MeshAnimator>();
		}

		/// <summary>
		/// The entity the object stands for: one of its own, holding its look and the tweens played
		/// on it, unless it is the look of a level's entity.
		/// </summary>
		public virtual D.Entity getEntity()
		{
			if (myOwnEntity == null)
			{
				myOwnEntity = new D.Entity();
				myOwnEntity.add<e.MeshComponent>(GameConfig.GameContext.entityEngine.getBag<e.MeshComponent>()).setMesh(myMeshAnimator);
				myOwnEntity.add<e.TweenContainerComponent>(GameConfig.GameContext.entityEngine.getBag<e.TweenContainerComponent>());
			}
			return myOwnEntity;
		}

		public void setMesh(Str mesh)
		{
			myMeshAnimator.setMesh(mesh);
		}

		public int getFrame()
		{
			return myMeshAnimator.getFrame();
		}

		public void setFrame(int frame)
		{
			myMeshAnimator.setFrame(frame);
		}

		/// <summary>
		/// The size of the mesh as drawn, with the object's scale.
		/// </summary>
		public UnityEngine.Vector3 getAABBSize()
		{
			UnityEngine.Vector2 size = myMeshAnimator.getMeshSize();
			UnityEngine.Vector3 scale = transform.lossyScale;
			return new UnityEngine.Vector3(size.x * System.Math.Abs(scale.x), size.y * System.Math.Abs(scale.y), 0f);
		}

		public void setSequence(Str sequence)
		{
			myMeshAnimator.setSequence(sequence);
		}

		/// <summary>
		/// Plays the mesh's sequence of that number, named idle0, idle1 and so on.
		/// </summary>
		public void setSequence(int index)
		{
			myMeshAnimator.setSequence(Str.create("idle" + index));
		}

		public override void setAlpha(float alpha)
		{
			base.setAlpha(alpha);
			myMeshAnimator.setAlpha(alpha);
		}

		public void addOnHoverEnterDelegate(VoidCallback callback)
		{
			myHoverEnterDelegates.Add(callback);
		}

		public void removeOnHoverEnterDelegate(VoidCallback callback)
		{
			myHoverEnterDelegates.Remove(callback);
		}

		public void addOnHoverLeaveDelegate(VoidCallback callback)
		{
			myHoverLeaveDelegates.Add(callback);
		}

		public void OnMouseEnter()
		{
			foreach (VoidCallback callback in myHoverEnterDelegates.ToArray())
			{
				callback();
			}
		}

		public void OnMouseExit()
		{
			foreach (VoidCallback callback in myHoverLeaveDelegates.ToArray())
			{
				callback();
			}
		}
	}
}
