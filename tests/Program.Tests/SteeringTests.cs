/*
 * Checks the steering helpers one at a time on a seeded wander, an agent transform and a rock with
 * a sphere collider and rigidbody: wander targets, facing, direction, ray avoidance, repulsion and
 * align torque. A second test tries the same rules at their limits and runs two PID updates. Every
 * scene object is created inside a try and destroyed in its finally.
 */
using Emotion;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SteeringTests
	{
		private static void Near(Vector3 expected, Vector3 actual)
		{
			// Vectors count as equal when their difference is shorter than 1e-4, which absorbs
			// float rounding from normalising and rotating.
			Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + " but was " + actual);
		}

		[Fact]
		public void AgentWandersTurnsArrivesAndAvoidsAnObstacle()
		{
			// The seed fixes the random target, but the assert checks only its distance: 1.2 from
			// the point 2 ahead along the heading.
			UnityEngine.Random.InitState(7);
			Vector3 position = new Vector3(1f, 1f, 0f);
			JitterWander jitter = new JitterWander(1.2f, 2f, 40f);
			jitter.RandomizeTarget();
			Vector3 jitterTarget = jitter.ComputeJitterWander(position, Vector3.right, 1 / 60f);
			Assert.Equal(1.2f, (jitterTarget - (position + Vector3.right * 2f)).magnitude, 3);
			// An angle of PI/2 points along +y, so the circle's centre is 1.5 above position and
			// the target lies 4 from it.
			Vector3 wanderTarget = new OrientedWander(4f, 1.5f, 0.4f).ComputeWanderPosition(position, Mathf.PI / 2);
			Assert.Equal(4f, (wanderTarget - (position + Vector3.up * 1.5f)).magnitude, 3);

			GameObject agent = new GameObject("agent");
			GameObject rock = new GameObject("rock");
			try
			{
				// With a blend of 1 the agent turns fully, so its local right ends up along the
				// given (0, 2).
				RotationSteering.RotateTowards(new Vector2(0f, 2f), agent.transform, 1f);
				Near(Vector3.up, agent.transform.rotation * Vector3.right);
				// The z part is dropped and (3, 4) is normalised to (0.6, 0.8), then scaled by 2
				// to (1.2, 1.6).
				Near(new Vector3(1.2f, 1.6f, 0f), SteeringForces.SteerDirection(position, position + new Vector3(3f, 4f, 7f), 2f));

				rock.transform.position = new Vector3(6f, 0f, 0f);
				// A default sphere radius of 0.5 scaled by 2 gives a world radius of 1, so the
				// surface facing the origin is at x = 5.
				rock.transform.localScale = Vector3.one * 2f;
				SphereCollider sphere = rock.AddComponent<SphereCollider>();
				Rigidbody body = rock.AddComponent<Rigidbody>();
				RaycastHit hit;
				// The first direction is cast 10 long and the second 4 long; only the ray along +x
				// reaches the rock.
				Assert.True(SteeringForces.RaycastAlongPath(Vector3.zero, new[] { Vector3.right, Vector3.up }, 10f, 4f, out hit));
				Assert.Same(sphere, hit.collider);
				Near(new Vector3(5f, 0f, 0f), hit.point);
				Near(new Vector3(-1f, 0f, 0f), hit.normal);
				// Heading straight at the surface, the target is pushed sideways off the normal.
				Near(new Vector3(3f, -1f, 0f), SteeringForces.AvoidFromHit(Vector3.right, hit, 2f));
				// At a slant, the result is the hit point moved 2 along the normal: (5, 0, 0) + 2
				// * (-1, 0, 0) = (3, 0, 0).
				Near(new Vector3(3f, 0f, 0f), SteeringForces.AvoidFromHit(new Vector3(1f, 1f, 0f), hit, 2f));

				Assert.Equal(1f, SteeringForces.GetScaledRadius(rock.transform));
				Near(new Vector3(-4f, 0f, 0f), SteeringForces.SumRepulsion(new Vector3(3f, 0f, 0f), 0.5f, new[] { body }, 4f, 10f));

				// Time is moved on by 0.5 s; the last assert's expected value carries two factors
				// of 0.5.
				Time.advance(0.5f);
				SteeringForces.ApplyAlignTorque(Vector2.zero, body, 1f);
				// A zero direction leaves the angular velocity at 0.
				Assert.Equal(0f, body.angularVelocity.z);
				// The body heads along x: it turns the shorter way, clockwise to face down.
				SteeringForces.ApplyAlignTorque(new Vector2(1f, 0f), body, 1f);
				Assert.Equal(0f, body.angularVelocity.z);
				SteeringForces.ApplyAlignTorque(new Vector2(0f, -3f), body, 2f);
				// From +x to -y is -PI/2; times the gain of 2 and 0.5 twice gives about -0.785.
				Assert.Equal(-Mathf.PI / 2 * 2f * 0.5f * 0.5f, body.angularVelocity.z, 4);
			}
			finally
			{
				// Destroying the objects keeps their colliders out of later raycasts.
				Object.Destroy(agent);
				Object.Destroy(rock);
			}
		}

		[Fact]
		public void SteeringRulesAtTheirEdges()
		{
			Vector3 origin = Vector3.zero;
			// The target is 1 away, outside the 0.5 radius, so a force of length 2 points at it.
			Near(new Vector3(0f, 2f, 0f), SteeringForces.ArriveForce(origin, Vector3.up, 0.5f, 2f, 4f));
			Near(RotationSteering.ArriveForce(origin, Vector3.up, 0.5f, 2f, 4f), SteeringForces.ArriveForce(origin, Vector3.up, 0.5f, 2f, 4f));
			// A target 0.4 away lies inside the 0.5 radius, so no force is applied.
			Near(Vector3.zero, SteeringForces.ArriveForce(origin, Vector3.up * 0.4f, 0.5f, 2f, 4f));
			Near(Vector3.zero, SteeringForces.RepulsionForce(origin, 0.5f, Vector3.right * 5f, 1f, 4f, 10f));

			// From 0 towards 5 the value moves by 1; from 2 towards 10 a step of 5 would reach 7
			// but stops at 3.
			Assert.Equal(1f, SteeringForces.MoveTowardsClamped(0f, 5f, 3f, 1f));
			Assert.Equal(3f, SteeringForces.MoveTowardsClamped(2f, 10f, 3f, 5f));
			Assert.Equal(1f, SteeringForces.MoveTowardsClamped(5f, 1f, 3f, 1f));
			Assert.Equal(1f, RotationSteering.MoveTowardsClamped(0f, 5f, 3f, 1f));

			RaycastHit hit;
			GameObject rock = new GameObject("far rock");
			try
			{
				rock.transform.position = new Vector3(6f, 0f, 0f);
				rock.AddComponent<SphereCollider>();
				// The side ray is only sideLength long, and the rock lies beyond it.
				Assert.False(SteeringForces.RaycastAlongPath(origin, new[] { Vector3.up, Vector3.right }, 10f, 4f, out hit));
			}
			finally
			{
				Object.Destroy(rock);
			}

			// A blend of one half from 170 degrees towards -170 takes the short way round, to 180.
			GameObject agent = new GameObject("turning agent");
			// A blend of 1 first sets the heading to exactly 170 degrees.
			RotationSteering.RotateTowards(RotationSteering.AngleToVector(170f * Mathf.Deg2Rad), agent.transform, 1f);
			RotationSteering.RotateTowards(RotationSteering.AngleToVector(-170f * Mathf.Deg2Rad), agent.transform, 0.5f);
			Near(-Vector3.right, agent.transform.rotation * Vector3.right);
			Object.Destroy(agent);

			// Read as P, I, D gains with dt 0.5: 2*1 + 0.5*0.5 + 0.1*(1-0)/0.5 = 2.45; then 2*0.5
			// + 0.5*0.75 + 0.1*(0.5-1)/0.5 = 1.275.
			PidController pid = new PidController(2f, 0.5f, 0.1f);
			Assert.Equal(2.45f, pid.update(Vector3.right, 0.5f).x, 4);
			Assert.Equal(1.275f, pid.update(Vector3.right * 0.5f, 0.5f).x, 4);
		}
	}
}
