using System.Collections.Generic;
using GameConfig;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// What a kind of object is and does: its role, look, dots and features. Each entity gets its
	/// own, so the state its features keep is its own.
	/// </summary>
	public class GameObjectDescriptor
	{
		private readonly Str myName;
		private readonly Str myRole;
		private readonly Str myRoleType;
		private readonly Str myAnimator;
		private readonly Str mySequence;
		private readonly bool myIgnoreSpots;
		private readonly List<FeatureBase> myFeatures = new List<FeatureBase>();
		private readonly Dictionary<Str, Dot> myDots = new Dictionary<Str, Dot>();
		private readonly List<Str> myLabels = new List<Str>();
		private readonly List<Str> myParts = new List<Str>();
		private readonly string myTags;

		public GameObjectDescriptor(JsonSerializer json)
		{
			myName = json.getStr("name");
			myRole = Str.create(json.getString("role", myName.String));
			myRoleType = json.getStr("roleType");
			myAnimator = Str.create(json.getString("animator", myName.String));
			mySequence = Str.create(json.getString("sequence", SystemStrings.str_idle0.String));
			myIgnoreSpots = json.getBool("ignoreSpots", false);
			JsonSerializer.Array features = json.getArray("features");
			for (int i = 0; features != null && i < features.size(); i++)
			{
				FeatureBase feature = FeatureFabric.createFeature(features.getItem(i).getStr("type"));
				feature.myDescriptor = this;
				feature.loadFromJson(features.getItem(i));
				myFeatures.Add(feature);
			}
			JsonSerializer dots = json.getObject("dots");
			if (dots != null)
			{
				foreach (string name in dots.getKeys())
				{
					JsonSerializer dot = dots.getObject(name);
					myDots.Add(Str.create(name), new Dot(Str.create(name), dot.getFloat("x", 0), dot.getFloat("y", 0)));
				}
			}
			JsonSerializer.Array labels = json.getArray("labels");
			for (int i = 0; labels != null && i < labels.size(); i++)
			{
				myLabels.Add(Str.create(labels.getString(i)));
			}
			JsonSerializer.Array parts = json.getArray("parts");
			for (int i = 0; parts != null && i < parts.size(); i++)
			{
				myParts.Add(Str.create(parts.getString(i)));
			}
			myTags = json.getString("tags", "");
		}

		public Str getName()
		{
			return myName;
		}

		public Str getRole()
		{
			return myRole;
		}

		public Str getRoleType()
		{
			return myRoleType;
		}

		public Str getAnimator()
		{
			return myAnimator;
		}

		public Str getSequence()
		{
			return mySequence;
		}

		public bool isIgnoreSpots()
		{
			return myIgnoreSpots;
		}

		public FeatureBase getFeature(Str name)
		{
			return myFeatures.Find(feature => feature.getName() == name);
		}

		public List<FeatureBase> getFeatures()
		{
			return myFeatures;
		}

		public Dot getDot(Str name)
		{
			Dot dot;
			return name != null && myDots.TryGetValue(name, out dot) ? dot : null;
		}

		public List<Str> getLabels()
		{
			return myLabels;
		}

		/// <summary>
		/// The named parts of the look, each drawn by an animator of its own.
		/// </summary>
		public List<Str> getParts()
		{
			return myParts;
		}

		/// <summary>
		/// The construction tags of its objects, separated by ';'.
		/// </summary>
		public string getTags()
		{
			return myTags;
		}
	}

	/// <summary>
	/// The game's object descriptors and craft recipes (Data/descriptors), the entities bound to
	/// each role, and what the game registers for roles: how a unit of a role is made and what
	/// is done to a new entity of a role type.
	/// </summary>
	public class GameObjectDescriptorManager
	{
		public delegate void RoleTypeHandler(D.Entity entity, Str role);

		public delegate D.Entity RoleFabric();

		public delegate void BindHook(D.Entity entity, GameObjectDescriptor descriptor);

		/// <summary>
		/// What the game does when an entity gets its descriptor and when it loses it.
		/// </summary>
		public static BindHook bindHook;
		public static BindHook unbindHook;

		private Dictionary<Str, JsonSerializer> myDescriptors;
		private List<CraftRecipe> myCraftRecipes;
		private readonly Dictionary<Str, RoleTypeHandler> myRoleTypeHandlers = new Dictionary<Str, RoleTypeHandler>();
		private readonly Dictionary<Str, RoleFabric> myRoleFabrics = new Dictionary<Str, RoleFabric>();
		private readonly Dictionary<Str, List<D.Entity>> myRoles = new Dictionary<Str, List<D.Entity>>();

		private void load()
		{
			if (myDescriptors != null)
			{
				return;
			}
			JsonSerializer data = JsonSerializer.createFromTextFile(Str.create("Data/descriptors"), true);
			myDescriptors = new Dictionary<Str, JsonSerializer>();
			JsonSerializer.Array descriptors = data.getArray("descriptors");
			for (int i = 0; i < descriptors.size(); i++)
			{
				myDescriptors.Add(descriptors.getItem(i).getStr("name"), descriptors.getItem(i));
			}
			myCraftRecipes = new List<CraftRecipe>();
			JsonSerializer.Array recipes = data.getArray("recipes");
			for (int i = 0; i < recipes.size(); i++)
			{
				myCraftRecipes.Add(new CraftRecipe(recipes.getItem(i)));
			}
		}

		/// <summary>
		/// A new descriptor of that name, or null when the data has none.
		/// </summary>
		public GameObjectDescriptor createDescriptor(Str name)
		{
			load();
			JsonSerializer json;
			return myDescriptors.TryGetValue(name, out json) ? new GameObjectDescriptor(json) : null;
		}

		public void registerRoleTypeHandler(Str roleType, RoleTypeHandler handler)
		{
			myRoleTypeHandlers[roleType] = handler;
		}

		public void registerRoleFabric(Str role, RoleFabric fabric)
		{
			myRoleFabrics[role] = fabric;
		}

		/// <summary>
		/// A new unit of the role, made by the role's fabric, or else from the descriptor named
		/// after the role, and bound to that descriptor.
		/// </summary>
		public D.Entity createUnit(Str role)
		{
			RoleFabric fabric;
			if (!myRoleFabrics.TryGetValue(role, out fabric))
			{
				return ni.game.based.EELevelObject.createEntityForDescriptor(role);
			}
			D.Entity unit = fabric();
			bind(unit, createDescriptor(role));
			return unit;
		}

		/// <summary>
		/// Gives the entity its descriptor: it joins its role and labels, its role type's handler
		/// runs, and its features start.
		/// </summary>
		public void bind(D.Entity entity, GameObjectDescriptor descriptor)
		{
			e.DescriptorComponent component = entity.getComponent<e.DescriptorComponent>(e.DescriptorComponent.index)
				?? entity.add<e.DescriptorComponent>(GameContext.entityEngine.getBag<e.DescriptorComponent>());
			component.myGameObjectDescriptor = descriptor;
			getEntitiesWithRole(descriptor.getRole()).Add(entity);
			RoleTypeHandler handler;
			if (descriptor.getRoleType() != null && myRoleTypeHandlers.TryGetValue(descriptor.getRoleType(), out handler))
			{
				handler(entity, descriptor.getRole());
			}
			foreach (Str label in descriptor.getLabels())
			{
				LabelRegistry.addLabel(entity, label);
			}
			if (bindHook != null)
			{
				bindHook(entity, descriptor);
			}
		}

		public void unbind(D.Entity entity)
		{
			foreach (List<D.Entity> entities in myRoles.Values)
			{
				entities.Remove(entity);
			}
			if (unbindHook != null)
			{
				unbindHook(entity, ni.utils.EntityUtils.getGameObjectDescriptor(entity));
			}
		}

		public List<D.Entity> getEntitiesWithRole(Str role)
		{
			List<D.Entity> entities;
			if (!myRoles.TryGetValue(role, out entities))
			{
				entities = new List<D.Entity>();
				myRoles.Add(role, entities);
			}
			return entities;
		}

		public bool isEntityBindedToRole(Str role, D.Entity entity)
		{
			return getEntitiesWithRole(role).Contains(entity);
		}

		public List<CraftRecipe> getCraftRecipes()
		{
			load();
			return myCraftRecipes;
		}

		public CraftRecipe getCraftRecipeByName(Str name)
		{
			return getCraftRecipes().Find(recipe => recipe.getName() == name);
		}

		/// <summary>
		/// The recipe whose first product is the variable of that name.
		/// </summary>
		public CraftRecipe getCraftRecipesByVarName(Str name)
		{
			return getCraftRecipes().Find(recipe => recipe.getCraftProduct()[0].getName() == name);
		}
	}
}
