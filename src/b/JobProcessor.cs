using System.Collections.Generic;

namespace b
{
	public delegate void JobCallback();

	public delegate void VoidCallback();

	public class JobHandle
	{
		public readonly string myName;
		public readonly JobCallback myCallback;
		public readonly float myDelay;
		public readonly bool myRepeat;
		public float myLeft;
		public bool myFinished;
		public bool myCancelled;

		public JobHandle(float delay, JobCallback callback, string name, bool repeat)
		{
			myDelay = myLeft = delay;
			myCallback = callback;
			myName = name;
			myRepeat = repeat;
		}
	}

	/// <summary>
	/// Runs callbacks after a delay in milliseconds, counted down by each frame's update. A delay
	/// of 0 runs on the next update; a repeating job runs every delay until removed.
	/// </summary>
	public class JobProcessor
	{
		private readonly List<JobHandle> myJobs = new List<JobHandle>();

		public JobHandle addJob(int delayInMilliseconds, JobCallback callback, string name = null, bool repeat = false)
		{
			JobHandle job = new JobHandle(delayInMilliseconds / 1000f, callback, name, repeat);
			myJobs.Add(job);
			return job;
		}

		public void removeJob(JobHandle job)
		{
			if (job != null)
			{
				job.myFinished = true;
				myJobs.Remove(job);
			}
		}

		/// <summary>
		/// Stops a job that has not run yet, so that restartJob can start it again.
		/// </summary>
		public void cancelJob(JobHandle job)
		{
			if (job != null && !job.myFinished)
			{
				removeJob(job);
				job.myCancelled = true;
			}
		}

		/// <summary>
		/// Starts a cancelled job again, from its whole delay.
		/// </summary>
		public void restartJob(JobHandle job)
		{
			job.myCancelled = false;
			job.myFinished = false;
			job.myLeft = job.myDelay;
			myJobs.Add(job);
		}

		public void update(float deltaTime)
		{
			foreach (JobHandle job in myJobs.ToArray())
			{
				if (job.myFinished)
				{
					continue;
				}
				job.myLeft -= deltaTime;
				if (job.myLeft > 0)
				{
					continue;
				}
				if (job.myRepeat)
				{
					job.myLeft += job.myDelay > 0 ? job.myDelay : deltaTime;
				}
				else
				{
					removeJob(job);
				}
				job.myCallback();
			}
		}
	}
}
