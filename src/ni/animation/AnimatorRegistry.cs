using ni.animation.mesh;
using ni.game.based;
using ni.utils.str;

namespace ni.animation
{
	public static class AnimatorRegistry
	{
		/// <summary>
		/// A new object drawn by the animator of that name, given as its animator.
		/// </summary>
		public static T createFromResource<T>(Str name) where T : MeshAnimator
		{
			MeshAnimatorObject obj = BaseObject.createObject<MeshAnimatorObject>();
			obj.setName(name.String);
			obj.setMesh(name);
			return (T)obj.myMeshAnimator;
		}
	}
}
