using System.Collections.Generic;
using D;
using GameConfig;
using ni.game.based;
using ni.game.logic;
using ni.ui;
using UnityEngine;

namespace ni.game.tutorial
{
	/// <summary>
	/// What a tutorial puts on the screen: the fog that darkens the level, the box that explains
	/// a step, and the entities that still take clicks under the fog (highlighted ones are drawn
	/// above it). Whether a tutorial runs is the logic variable IsTutorialActive.
	/// </summary>
	public static class TutorialManager
	{
		private const float FOG_Z = 10f;
		private static FogScreen myFogScreen;
		private static BaseObject myTutorialBox;
		private static readonly List<Entity> myAllowedEntities = new List<Entity>();
		private static readonly Dictionary<Entity, float> myHighlightedEntities = new Dictionary<Entity, float>();

		/// <summary>
		/// The screen is darkened by the tutorial's fog.
		/// </summary>
		public static bool isDarkenMode
		{
			get { return isFogScreenOpened(); }
		}

		/// <summary>
		/// A new start of the game: nothing of a tutorial on the screen; leaving a level takes
		/// the tutorial's fog and box with it.
		/// </summary>
		public static void init()
		{
			myFogScreen = null;
			myTutorialBox = null;
			myAllowedEntities.Clear();
			myHighlightedEntities.Clear();
			GameContext.eventRouter.registerListener<LevelUnLoadedEvent>(evt =>
			{
				setTutorialBox(null);
				closeFogScreen();
				myAllowedEntities.Clear();
				myHighlightedEntities.Clear();
			});
		}

		public static void setTutorialActive(bool active)
		{
			if (isTutorialActive() != active)
			{
				GameContext.logicManager.getVariable(SystemStrings.str_IsTutorialActive).setValue(active ? 1 : 0);
			}
		}

		public static bool isTutorialActive()
		{
			return GameContext.logicManager.getVariableValueAsInt(SystemStrings.str_IsTutorialActive) != 0;
		}

		public static void openFogScreen()
		{
			if (isFogScreenOpened())
			{
				return;
			}
			myFogScreen = GameContext.windowManager.createFogScreen(WindowType.System);
			myFogScreen.setName("fog: tutorial");
			GameContext.eventRouter.fireEvent(new TutorialOpenFogScreenEvent());
			GameContext.eventRouter.fireEvent(new DarkenEvent(true));
		}

		public static void closeFogScreen()
		{
			if (myFogScreen != null)
			{
				myFogScreen.destroy();
				myFogScreen = null;
				GameContext.eventRouter.fireEvent(new DarkenEvent(false));
			}
		}

		public static bool isFogScreenOpened()
		{
			return myFogScreen != null && myFogScreen.isAlive();
		}

		/// <summary>
		/// Shows the box of the tutorial's step in place of the one before; null only closes it.
		/// </summary>
		public static void setTutorialBox(BaseObject box)
		{
			if (myTutorialBox != null && myTutorialBox != box)
			{
				myTutorialBox.destroy();
			}
			myTutorialBox = box;
		}

		public static BaseObject getTutorialBox()
		{
			return myTutorialBox != null && myTutorialBox.isAlive() ? myTutorialBox : null;
		}

		/// <summary>
		/// Lets the entity take clicks while the fog is open; a highlighted one is drawn above the
		/// fog until it is removed.
		/// </summary>
		public static void addObject(Entity entity, bool highlight)
		{
			if (entity == null || myAllowedEntities.Contains(entity))
			{
				return;
			}
			myAllowedEntities.Add(entity);
			Transform look = getLook(entity);
			if (highlight && look != null)
			{
				myHighlightedEntities.Add(entity, look.position.z);
				look.position = new Vector3(look.position.x, look.position.y, FOG_Z - 1);
			}
		}

		public static void removeObject(Entity entity)
		{
			myAllowedEntities.Remove(entity);
			float z;
			Transform look = getLook(entity);
			if (myHighlightedEntities.TryGetValue(entity, out z) && look != null)
			{
				look.position = new Vector3(look.position.x, look.position.y, z);
			}
			myHighlightedEntities.Remove(entity);
		}

		/// <summary>
		/// Whether a click on the entity counts: always, unless the tutorial's fog is open and the
		/// entity is not let through.
		/// </summary>
		public static bool isObjectAllowed(Entity entity)
		{
			return !isFogScreenOpened() || myAllowedEntities.Contains(entity);
		}

		private static Transform getLook(Entity entity)
		{
			e.MeshComponent mesh = entity.getComponent<e.MeshComponent>(e.MeshComponent.index);
			return mesh == null || mesh.getMesh() == null ? null : mesh.getMesh().transform;
		}
	}
}
