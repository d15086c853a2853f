/*
 * Spawns decorative birds that fly across the screen from edge to edge at random intervals,
 * reusing bird entities from a pool. setup must run first, because it stores the settings and
 * creates the parent object that new birds attach to. activate schedules a gameplay job after a
 * random delay. Each run takes a bird, gives it a path to the opposite edge, and calls activate
 * again to schedule the next. The at-place callback on a bird's blackboard hides its mesh, which
 * frees the bird for reuse; deactivate cancels the job and hides and forgets every bird.
 */
namespace ni.game.units
{
	public class BirdsHolder
	{
		private System.Collections.Generic.List<D.Entity> myBirds = new System.Collections.Generic.List<D.Entity>();
		
		private ni.utils.str.Str myBirdAnimator;
		private ni.utils.str.Str myBirdSequence;
		private int myLayer;
		private int myMinTimeAppearance;
		private int myMaxTimeAppearance;
		private float mySpeed;
		
		private float myMinScale;
		private float myMaxScale;
		
		private ni.game.based.BaseObject myPark;
		private b.JobHandle myJob;

		#region public methods
		
		public void setup(ni.utils.str.Str birdAnimator, ni.utils.str.Str birdSequence, int layer, int minTimeAppearance,
			int maxTimeAppearance,	float speed, float minScale, float maxScale)
		{
			myBirdAnimator = birdAnimator;
			myBirdSequence = birdSequence;
			myLayer = layer;
			myMinTimeAppearance = minTimeAppearance;
			myMaxTimeAppearance = maxTimeAppearance;
			mySpeed = speed;
			
			myMinScale = minScale;
			myMaxScale = maxScale;

			myPark = ni.game.based.BaseObject.createObject<ni.game.based.BaseObject>();
			myPark.name = "BirdsHolder";
			GameConfig.GameContext.addObject(myPark);
		}

		public void deactivate()
		{
			if (myJob != null)
			{
				GameConfig.GameContext.gameplayProcessor.removeJob(myJob);
				myJob = null;
			}
			
			// The list is emptied, so birds created before deactivation are never reused after the
			// next activate.
			for (int i = 0; i < myBirds.Count; i++)
			{
				D.Entity bird = myBirds[i];
				if (bird.isAlive())
				{
					bird.getComponent<e.MeshComponent>(e.MeshComponent.index).getMesh().setActive(false);
				}
			}
			myBirds.Clear();
		}
		
		public void activate()
		{
			if (myJob != null)
			{
				GameConfig.GameContext.gameplayProcessor.removeJob(myJob);
				myJob = null;
			}

			// Any pending job is removed first, so at most one flight job stays scheduled.
			myJob = GameConfig.GameContext.gameplayProcessor.addJob(ni.utils.math.NIMathUtils.randomNormal(myMinTimeAppearance, myMaxTimeAppearance),
				() =>
				{
					D.Entity bird = getBird();
					
					e.PathFollowComponent pathFollowComponent = bird.getComponent<e.PathFollowComponent>(e.PathFollowComponent.index);
					pathFollowComponent.clearPath();
					pathFollowComponent.isFollowing = true;
					
					// Sides are 0 left, 1 top, 2 right, 3 bottom. The checkpoint is on side start,
					// and the bird is placed on start+2 wrapped into 0..3, the opposite side. For
					// example, start 3 puts the bird on the top edge, flying down.
					int start = ni.utils.math.NIMathUtils.rndInt() % 4;
					pathFollowComponent.myCheckpoints.Add(getRandomPoint(start));
					start += 2;
					if (start > 3)
					{
						start -= 4;
					}
					
					ni.animation.mesh.MeshAnimator animator = bird.getComponent<e.SequenceComponent>(e.SequenceComponent.index).getAnimator();
					animator.setActive(true);
					animator.setSequence(myBirdSequence);
					
					e.MeshComponent transformData = bird.getComponent<e.MeshComponent>(e.MeshComponent.index);
					transformData.setPosition(getRandomPoint(start));
					transformData.makeDirty();
					
					activate();
				}, "bird fly");
		}

		private b.VoidCallback birdAtPlace(D.Entity character)
		{
			return new b.VoidCallback(() =>
			{
				character.getComponent<e.MeshComponent>(e.MeshComponent.index).getMesh().setActive(false);
				character.getComponent<e.PathFollowComponent>(e.PathFollowComponent.index).clearPath();
			});
		}

		/// <summary>
		/// Random point on a screen edge at depth myLayer. Left and right use x ±15 with y = 8 -
		/// 16·random; top and bottom use y ±8 with x = 15 - 30·random. Random 0.25 on the left
		/// gives (-15, 4); any other side gives the origin.
		/// </summary>
		private UnityEngine.Vector3 getRandomPoint(int start)
		{
			switch (start)
			{
				case 0:
					return new UnityEngine.Vector3(-15f, 8 - ni.utils.math.NIMathUtils.rndFloat() * 16, myLayer);
				case 2:
					return new UnityEngine.Vector3(15, 8 - ni.utils.math.NIMathUtils.rndFloat() * 16, myLayer);
				case 1:
					return new UnityEngine.Vector3(15 - ni.utils.math.NIMathUtils.rndFloat() * 30, 8, myLayer);
				case 3:
					return new UnityEngine.Vector3(15 - ni.utils.math.NIMathUtils.rndFloat() * 30, -8, myLayer);
				default:
					return UnityEngine.Vector3.zero;
			}
		}
		#endregion
		
		
		#region private methods
		private D.Entity getBird()
		{
			D.Entity bird = null;
			for (int i = 0; i < myBirds.Count; i++)
			{
				D.Entity iBird = myBirds[i];
				// A bird whose mesh is inactive is free. The at-place callback frees a bird by
				// hiding its mesh.
				if (!iBird.getComponent<e.MeshComponent>(e.MeshComponent.index).getMesh().isActive())
				{
					bird = iBird;
					break;
				}
			}
			
			if (bird == null)
			{
				bird = ni.game.based.EELevelObject.createEntityForAnimator(myBirdAnimator, myBirdSequence);
				myBirds.Add(bird);
				
				ni.animation.mesh.MeshAnimator animator = bird.getComponent<e.SequenceComponent>(e.SequenceComponent.index).getAnimator();
				bird.getComponent<e.MeshComponent>(e.MeshComponent.index).setLayer(myLayer);
				
				// Scale is chosen once per new bird, linear between min and max; 0.5 and 1.5 with
				// random 0.25 give 0.75.
				float scale = (myMaxScale - myMinScale) * ni.utils.math.NIMathUtils.rndFloat() + myMinScale;
				animator.TransformDataComponent.setScale(scale, scale);
				ni.game.based.BaseObject shadow = animator.getShadow();

				if (shadow != null)
				{
					shadow.setActive(false);
				}
				// The parent's z is moved to the grid ground layer's z each time a bird is
				// created.
				myPark.TransformDataComponent.z = ((ni.game.based.EELevelObject) ni.game.based.LevelObject.getLevelObject()).GridgroundLayer.transform.position.z;
				myPark.TransformDataComponent.makeDirty();
				
				myPark.addChild(animator);

				e.ValueComponent pathFollowBrainComponent = bird.getComponent<e.ValueComponent>(e.ValueComponent.index);
				if (pathFollowBrainComponent == null)
				{
					pathFollowBrainComponent = bird.add<e.ValueComponent>(GameConfig.GameContext.entityEngine.getBag<e.ValueComponent>());
				}
				// New birds get a brain running the path-following tree, and their ValueComponent
				// getter returns mySpeed at call time. Reused birds only have that tree set as
				// root again.
				UnitsManager.insertBrain(bird, Emotion.BehaviorTreeStore.Find(ni.game.logic.SystemStrings.str_pathFollowing));
				pathFollowBrainComponent.getValue = () => mySpeed;
			}
			else
			{
				UnitsManager.setTaskToBrain(bird, Emotion.BehaviorTreeStore.Find(ni.game.logic.SystemStrings.str_pathFollowing));
			}

			// This is set on every take, so each flight ends with the bird hidden and its path
			// cleared.
			bird.getComponent<e.BlackboardComponent>(e.BlackboardComponent.index).myBlackboard.setValue(ni.game.logic.SystemStrings.str_actionsAtPlace, birdAtPlace(bird));
			return bird;
		}
		#endregion
	}
}
