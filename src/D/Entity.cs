using System;
using System.Collections.Generic;

namespace D
{
	/// <summary>
	/// A game entity: what behaviour trees and the level's logic act on. It holds at most one
	/// component in each slot, the slot being the component type's static index.
	/// </summary>
	public class Entity : Emotion.IEntity
	{
		private readonly Dictionary<int, object> myComponents = new Dictionary<int, object>();
		private bool myAlive = true;

		/// <summary>
		/// The component in that slot, or null when the entity has none.
		/// </summary>
		public T getComponent<T>(int index) where T : class
		{
			object component;
			myComponents.TryGetValue(index, out component);
			return component as T;
		}

		/// <summary>
		/// Puts a new component from the engine's bag into its slot, replacing what was there.
		/// </summary>
		public T add<T>(EntityRef bag) where T : class
		{
			T component = (T)bag.create();
			myComponents[bag.myIndex] = component;
			return component;
		}

		public bool hasComponents(Type[] types)
		{
			foreach (Type type in types)
			{
				if (!myComponents.ContainsKey(EntityRef.indexOf(type)))
				{
					return false;
				}
			}
			return true;
		}

		public bool isAlive()
		{
			return myAlive;
		}

		/// <summary>
		/// Ends the entity: the engine forgets it, and its look is destroyed.
		/// </summary>
		public void destroy()
		{
			if (!myAlive)
			{
				return;
			}
			myAlive = false;
			GameConfig.GameContext.entityEngine.remove(this);
			GameConfig.GameContext.gameObjectDescriptorManager.unbind(this);
			e.MeshComponent transform = getComponent<e.MeshComponent>(e.MeshComponent.index);
			if (transform != null && transform.getMesh() != null)
			{
				ni.game.based.BaseObject look = transform.getMesh().GetComponent<ni.game.based.BaseObject>();
				if (look != null)
				{
					look.destroy();
				}
			}
		}
	}

	/// <summary>
	/// The one kind of entity the engine creates.
	/// </summary>
	public class GameEntity : Entity
	{
	}

	/// <summary>
	/// The engine's store of one component type: its slot and how a new one is made.
	/// </summary>
	public class EntityRef
	{
		public readonly int myIndex;
		private readonly Type myType;

		public EntityRef(Type type)
		{
			myType = type;
			myIndex = indexOf(type);
		}

		public static int indexOf(Type type)
		{
			return (int)type.GetField("index").GetValue(null);
		}

		public object create()
		{
			return Activator.CreateInstance(myType);
		}
	}

	public class EntityList<T> : List<T>
	{
		public int size()
		{
			return Count;
		}

		public T get(int index)
		{
			return this[index];
		}
	}

	/// <summary>
	/// The entities having all the component types given.
	/// </summary>
	public class Family
	{
		public readonly Type[] myTypes;

		public Family(Type[] types)
		{
			myTypes = types;
		}

		public Family build()
		{
			return this;
		}
	}

	/// <summary>
	/// Keeps the live entities and runs their systems each gameplay frame: update callbacks,
	/// animations, brains, path following and work.
	/// </summary>
	public class EntityEngine
	{
		private readonly List<GameEntity> myEntities = new List<GameEntity>();
		private readonly Dictionary<Type, EntityRef> myBags = new Dictionary<Type, EntityRef>();

		public GameEntity createEntity()
		{
			GameEntity entity = new GameEntity();
			myEntities.Add(entity);
			return entity;
		}

		public void remove(Entity entity)
		{
			myEntities.Remove(entity as GameEntity);
		}

		public EntityRef getBag<T>()
		{
			EntityRef bag;
			if (!myBags.TryGetValue(typeof(T), out bag))
			{
				bag = new EntityRef(typeof(T));
				myBags.Add(typeof(T), bag);
			}
			return bag;
		}

		public Family getFamily(Type[] types)
		{
			return new Family(types);
		}

		public EntityList<GameEntity> getEntities(Family family)
		{
			EntityList<GameEntity> list = new EntityList<GameEntity>();
			foreach (GameEntity entity in myEntities)
			{
				if (entity.hasComponents(family.myTypes))
				{
					list.Add(entity);
				}
			}
			return list;
		}

		/// <summary>
		/// Destroys every entity, as a level does when it ends.
		/// </summary>
		public void clear()
		{
			foreach (GameEntity entity in myEntities.ToArray())
			{
				entity.destroy();
			}
		}

		public void update(float deltaTime)
		{
			foreach (GameEntity entity in myEntities.ToArray())
			{
				if (!entity.isAlive())
				{
					continue;
				}
				e.BoosterEffect updater = entity.getComponent<e.BoosterEffect>(e.BoosterEffect.index);
				if (updater != null)
				{
					updater.update();
				}
				e.SequenceComponent sequence = entity.getComponent<e.SequenceComponent>(e.SequenceComponent.index);
				if (sequence != null && sequence.getAnimator() != null)
				{
					sequence.getAnimator().advance(deltaTime);
				}
				e.BrainComponent brain = entity.getComponent<e.BrainComponent>(e.BrainComponent.index);
				if (brain != null && brain.myBrain != null && brain.myBrain.RootTask() != null)
				{
					brain.myBrain.Tick();
				}
				e.PathFollowComponent path = entity.getComponent<e.PathFollowComponent>(e.PathFollowComponent.index);
				if (path != null && entity.isAlive())
				{
					path.follow(entity, deltaTime);
				}
				e.JobSpeedComponent job = entity.getComponent<e.JobSpeedComponent>(e.JobSpeedComponent.index);
				if (job != null && entity.isAlive())
				{
					job.work(entity, deltaTime);
				}
			}
		}
	}
}
