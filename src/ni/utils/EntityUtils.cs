using D;
using e;
using ni.game.logic;
using ni.utils.str;

namespace ni.utils
{
	public static class EntityUtils
	{
		private static readonly Str str_clickActionsDisabled = Str.create("clickActionsDisabled");

		public static GameObjectDescriptor getGameObjectDescriptor(Entity entity)
		{
			DescriptorComponent descriptor = entity.getComponent<DescriptorComponent>(DescriptorComponent.index);
			return descriptor == null ? null : descriptor.myGameObjectDescriptor;
		}

		public static Str getRole(Entity entity)
		{
			GameObjectDescriptor descriptor = getGameObjectDescriptor(entity);
			return descriptor == null ? null : descriptor.getRole();
		}

		public static object getObjectFromBlackboard(Entity entity, Str key)
		{
			BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			return blackboard == null ? null : blackboard.myBlackboard.getValue(key);
		}

		/// <summary>
		/// Whether clicks on the entity are turned off, by the clickActionsDisabled value of its
		/// blackboard.
		/// </summary>
		public static bool isClickActionsDisabled(Entity entity)
		{
			return getObjectFromBlackboard(entity, str_clickActionsDisabled) != null;
		}

		/// <summary>
		/// Draws the entity's look with the camera of that number.
		/// </summary>
		public static void setCamera(Entity entity, int camera)
		{
			entity.getComponent<MeshComponent>(MeshComponent.index).getMesh().gameObject.layer = camera;
		}
	}
}
