using System;
using System.Collections.Generic;
using b;
using GameConfig;
using ni.animation.mesh;
using ni.utils.str;
using UnityEngine;

namespace e
{
	/// <summary>
	/// The animator that shows an entity.
	/// </summary>
	public class SequenceComponent
	{
		public const int index = 1;
		public MeshAnimator myAnimator;

		public MeshAnimator getAnimator()
		{
			return myAnimator;
		}

		public SequenceDescriptions getSequenceDescriptions()
		{
			return myAnimator.getSequenceDescriptions();
		}
	}

	/// <summary>
	/// Values an entity's logic and brain keep by name.
	/// </summary>
	public class Blackboard
	{
		private readonly Dictionary<Str, object> myValues = new Dictionary<Str, object>();

		public void setValue(Str key, object value)
		{
			myValues[key] = value;
		}

		public object getValue(Str key)
		{
			object value;
			myValues.TryGetValue(key, out value);
			return value;
		}

		public bool hasValue(Str key)
		{
			return myValues.ContainsKey(key);
		}

		public void remove(Str key)
		{
			myValues.Remove(key);
		}
	}

	public class BlackboardComponent
	{
		public const int index = 2;
		public readonly Blackboard myBlackboard = new Blackboard();
	}

	public class DescriptorComponent
	{
		public const int index = 3;
		public ni.game.logic.GameObjectDescriptor myGameObjectDescriptor;
	}

	/// <summary>
	/// A value read when needed, such as a character's run speed in units a second.
	/// </summary>
	public class ValueComponent
	{
		public const int index = 4;
		public Func<float> getValue;
	}

	/// <summary>
	/// A character's work: the request it serves, its job speed, and the work it is doing, whose
	/// time runs faster by the job speed.
	/// </summary>
	public class JobSpeedComponent
	{
		public const int index = 5;
		public Func<float> myJobSpeedCoeff;
		public ni.game.logic.workqueue.WorkRequest myWorkRequest;
		private float myWorkLeft;
		private VoidCallback myWorkDone;

		public void startWork(int milliseconds, VoidCallback done)
		{
			myWorkLeft = milliseconds / 1000f;
			myWorkDone = done;
		}

		public void work(D.Entity entity, float deltaTime)
		{
			if (myWorkDone == null)
			{
				return;
			}
			myWorkLeft -= deltaTime * (myJobSpeedCoeff == null ? 1f : myJobSpeedCoeff());
			if (myWorkLeft <= 0)
			{
				VoidCallback done = myWorkDone;
				myWorkDone = null;
				done();
			}
		}
	}

	/// <summary>
	/// Path following: the checkpoints a character walks through at its run speed, and the spot
	/// where its last path ended. On arrival its brain is told it is at its place.
	/// </summary>
	public class PathFollowComponent
	{
		public const int index = 6;
		private const float DefaultSpeed = 2f;
		public readonly List<Vector3> myCheckpoints = new List<Vector3>();
		public bool isFollowing;
		private ni.game.spots.SpotNode myLastSpot;

		public void clearPath()
		{
			myCheckpoints.Clear();
			isFollowing = false;
		}

		public void setLastSpot(ni.game.spots.SpotNode spot)
		{
			myLastSpot = spot;
		}

		public ni.game.spots.SpotNode getLastSpot()
		{
			return myLastSpot ?? ni.game.based.SpotManager.findNearestSpot(Vector3.zero);
		}

		public void follow(D.Entity entity, float deltaTime)
		{
			if (!isFollowing)
			{
				return;
			}
			MeshComponent transform = entity.getComponent<MeshComponent>(MeshComponent.index);
			ValueComponent speed = entity.getComponent<ValueComponent>(ValueComponent.index);
			float step = deltaTime * (speed == null || speed.getValue == null ? DefaultSpeed : speed.getValue());
			while (myCheckpoints.Count > 0 && step > 0)
			{
				Vector3 position = transform.getPosition();
				Vector3 target = myCheckpoints[0];
				Vector2 delta = new Vector2(target.x - position.x, target.y - position.y);
				float distance = delta.magnitude;
				RotationComponent rotation = entity.getComponent<RotationComponent>(RotationComponent.index);
				if (rotation != null && distance > 0)
				{
					rotation.setDirection(Mathf.Atan2(delta.y, delta.x));
				}
				if (distance <= step)
				{
					transform.setPosition(target);
					myCheckpoints.RemoveAt(0);
					step -= distance;
				}
				else
				{
					transform.setPosition(new Vector3(position.x + delta.x / distance * step, position.y + delta.y / distance * step, target.z));
					step = 0;
				}
			}
			if (myCheckpoints.Count == 0)
			{
				isFollowing = false;
				BrainComponent brain = entity.getComponent<BrainComponent>(BrainComponent.index);
				if (brain != null && brain.myBrain != null)
				{
					brain.myBrain.SetBoolVariable(ni.game.logic.SystemStrings.str_atPlace, true);
				}
			}
		}
	}

	/// <summary>
	/// A character's brain.
	/// </summary>
	public class BrainComponent
	{
		public const int index = 7;
		public Emotion.BehaviorTreeRunner myBrain;
	}

	/// <summary>
	/// The direction, in radians, a character faces; walking turns it along the way.
	/// </summary>
	public class RotationComponent
	{
		public const int index = 8;
		private float myDirection;

		public float getDirection()
		{
			return myDirection;
		}

		public void setDirection(float direction)
		{
			myDirection = direction;
		}
	}

	/// <summary>
	/// What an entity is found by: the name of its animator.
	/// </summary>
	public class SearchDataComponent
	{
		public const int index = 9;
		public Str myAnimatorName;

		public Str getAnimatorName()
		{
			return myAnimatorName;
		}
	}

	public class TweenContainerComponent
	{
		public const int index = 10;
		private readonly Dictionary<Str, Tween> myTweens = new Dictionary<Str, Tween>();

		public Tween getTween(Str name)
		{
			Tween tween;
			myTweens.TryGetValue(name, out tween);
			return tween;
		}

		public void addTween(Str name, Tween tween)
		{
			myTweens[name] = tween;
		}

		public void destroyTween(Str name)
		{
			Tween tween = getTween(name);
			if (tween != null)
			{
				tween.destroy(false);
				myTweens.Remove(name);
			}
		}
	}

	/// <summary>
	/// A building's construction data: its tags, separated by ';'.
	/// </summary>
	public class ConstructionComponent
	{
		public const int index = 11;
		public string myTags = "";
	}

	/// <summary>
	/// A callback run on each gameplay frame until removed.
	/// </summary>
	public class BoosterEffect
	{
		public const int index = 12;
		private VoidCallback myCallback;

		public void setCallback(VoidCallback callback)
		{
			myCallback = callback;
		}

		public void removeCallback()
		{
			myCallback = null;
		}

		public void update()
		{
			if (myCallback != null)
			{
				myCallback();
			}
		}
	}

	/// <summary>
	/// Where an entity's dots are: its position moved by the dot's offset.
	/// </summary>
	public static class DotHelper
	{
		public static Vector3 getDotPosition(D.Entity entity, Str dotName)
		{
			DescriptorComponent descriptor = entity.getComponent<DescriptorComponent>(DescriptorComponent.index);
			ni.game.spots.Dot dot = descriptor == null || descriptor.myGameObjectDescriptor == null ? null : descriptor.myGameObjectDescriptor.getDot(dotName);
			return dot == null ? entity.getComponent<MeshComponent>(MeshComponent.index).getPosition() : addDotOffset(entity, dot);
		}

		public static Vector3 addDotOffset(D.Entity entity, ni.game.spots.Dot dot)
		{
			Vector3 position = entity.getComponent<MeshComponent>(MeshComponent.index).getPosition();
			return new Vector3(position.x + dot.myX, position.y + dot.myY, position.z);
		}
	}
}
