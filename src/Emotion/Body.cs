/*
 * Models a body as two draining reservoirs, fluids and flesh, which subclasses supply through
 * SetFluids and SetFlesh before update is called. Each update drains both in proportion to the
 * current flesh amount. The body is marked dead once either reservoir falls below its limit, and
 * after that update does nothing. Absorbing adds to a reservoir, scaled by its coefficient and
 * capped at its normal amount.
 */
using ni.utils.str;
using UnityEngine;
using ni.utils.debug;
using ni.utils.math;

namespace Emotion
{
	public class Body
	{
		private bool myAlive = true;
		private double myLifeSeconds;

		private Reservoir myFluids;
		private Reservoir myFlesh;

		public bool IsAlive
		{
			get { return myAlive; }
		}

		public double LifeSeconds
		{
			get { return myLifeSeconds; }
		}

		public double TotalAmount
		{
			get { return myFlesh.Amount + myFluids.Amount; }
		}

		public double FleshAmount
		{
			get { return myFlesh.Amount; }
		}

		public double FluidsAmount
		{
			get { return myFluids.Amount; }
		}

		public double FluidsNormal
		{
			get { return myFluids.Normal; }
		}

		public double FluidsDepletion
		{
			get { return myFluids.DepletionFraction; }
		}

		public double FleshDepletion
		{
			get { return myFlesh.DepletionFraction; }
		}

		protected void SetFlesh(Reservoir f)
		{
			myFlesh = f;
		}

		protected void SetFluids(Reservoir f)
		{
			myFluids = f;
		}

		public void update(double timeInSeconds)
		{
			if (!myAlive)
			{
				return;
			}

			myLifeSeconds += timeInSeconds;

			// Fluids drain first, so their loss uses the flesh amount from before this step's
			// flesh drain.
			myFluids.update(timeInSeconds, myFlesh.Amount * myFluids.RateInSeconds);
			if (myFluids.Amount < myFluids.Limit)
			{
				myAlive = false;
			}

			myFlesh.update(timeInSeconds, myFlesh.Amount * myFlesh.RateInSeconds);
			if (myFlesh.Amount < myFlesh.Limit)
			{
				myAlive = false;
			}
		}

		public void AbsorbFluids(double amount)
		{
			myFluids.Absorb(amount);
		}

		public void AbsorbFlesh(double amount)
		{
			myFlesh.Absorb(amount);
		}

		public void Placeholder()
		{
			
		}
	}

	public class Reservoir
	{
		private double myNormal;
		private double myLimit;
		private double myAmount;
		private double myRateInSeconds;
		private double myAbsorbCoeff;

		private const double SECONDS_PER_DAY = 24 * 60 * 60;

		/// <summary>
		/// Example: normal 100 and minimalNormalFraction 0.3 give a limit of 70, and rate 2 at
		/// scale 1 becomes 2 / 86400, about 0.000023 per second. A non-positive normal, limit or
		/// per-second rate throws.
		/// </summary>
		public Reservoir(double normal, double minimalNormalFraction, double scale, double absorbCoeff, double rate)
		{
			myAbsorbCoeff = absorbCoeff;
			myNormal = myAmount = normal;
			myLimit = myNormal - (minimalNormalFraction * myNormal);
			myRateInSeconds = rate * scale / SECONDS_PER_DAY;

			if (myNormal <= 0)
			{
				throw new InvalidValueException("myNormal must be positive: " + myNormal);
			}

			if (myLimit <= 0)
			{
				throw new InvalidValueException("myLimit must be positive: " + myLimit);
			}

			if (myRateInSeconds <= 0)
			{
				throw new InvalidValueException("myRateInSeconds must be positive: " + myRateInSeconds);
			}
		}

		public double Amount
		{
			get { return myAmount; }
		}

		public double Normal
		{
			get { return myNormal; }
		}

		public double Limit
		{
			get { return myLimit; }
		}

		public double RateInSeconds
		{
			get { return myRateInSeconds; }
		}

		public double DepletionFraction
		{
			// An amount of 70 against a normal of 100 gives 0.3; the value rises as the reservoir
			// drains.
			get { return (myNormal - myAmount) / myNormal; }
		}

		public void update(double timeInSeconds, double rateInSeconds)
		{
			myAmount -= timeInSeconds * rateInSeconds;
		}

		public void Absorb(double amount)
		{
			// Example: absorbing 10 with a coefficient of 0.5 adds 5, and anything above normal is
			// dropped.
			myAmount += amount * myAbsorbCoeff;
			if (myNormal < myAmount)
			{
				myAmount = myNormal;
			}
		}
	}
}
