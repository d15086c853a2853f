/*
 * Holds five personality trait values and derives a pleasure-arousal-dominance baseline emotion
 * from them as fixed weighted sums. The baseline is recomputed when traits come through the
 * constructor or unSerialize, and it is never serialized itself. Relationship keeps five float
 * values with plain accessors and writes them with the same short-key JSON scheme.
 */
using ni.serialization;

namespace Agents
{
    public class Personality : ISerializable
    {
		private double myOpenness;
	    private double myConscientiousness;
	    private double myExtroversion;
	    private double myAgreeableness;
	    private double myNeuroticism;
        private Emotion.PadVector myBaselineEmotion;

        /// <summary>
        /// Leaves every trait at zero and sets no baseline; unSerialize fills both.
        /// </summary>
        public Personality()
        {
        }
			
        public Personality(double openness, double conscientiousness, double extroversion, double agreeableness, double neuroticism)
        {
	        myOpenness = openness;
	        myConscientiousness = conscientiousness;
	        myExtroversion = extroversion;
	        myAgreeableness = agreeableness;
	        myNeuroticism = neuroticism;
	        myBaselineEmotion = ComputeBaselineEmotion();
		}

		public double Openness()
		{
			return myOpenness;
		}
		public double Conscientiousness() { return myConscientiousness;}
		public double Extroversion()
		{
			return myExtroversion;
		}
		public double Agreeableness() { return myAgreeableness;}
		public double Neuroticism()
		{
			return myNeuroticism;
		}
			
        public Emotion.PadVector ComputeBaselineEmotion()
        {
	        double openness = myOpenness;
	        double conscientiousness = myConscientiousness;
	        double extroversion = myExtroversion;
	        double agreeableness = myAgreeableness;
	        double neuroticism = myNeuroticism;

	        // Example: with all traits at 0.5, pleasure is 0.495, arousal 0.51 and dominance 0.35,
	        // because dominance subtracts the agreeableness term.
	        double pleasure      =  0.59 * agreeableness + 0.19 * neuroticism + 0.21 * extroversion;
	        double arousal       =  0.57 * neuroticism + 0.30 * agreeableness + 0.15 * openness;
	        double dominance     =  0.60 * extroversion - 0.32 * agreeableness + 0.25 * openness + 0.17 * conscientiousness;

	        return new Emotion.PadVector(pleasure, arousal, dominance);
        }

        /// <summary>
        /// When a vector is passed in, it is filled with CopyFrom and returned, which avoids an
        /// allocation. Otherwise a new PadVector is built from the stored baseline.
        /// </summary>
        public Emotion.PadVector GetBaselineEmotion(Emotion.PadVector outBaseline = null)
        {
	        if(outBaseline == null)
	        {
		        outBaseline = new Emotion.PadVector(myBaselineEmotion);
	        }
	        else
	        {
		        outBaseline.CopyFrom(myBaselineEmotion);
	        }
	        return outBaseline;
        }

        public void serialize(JsonSerializer js)
        {
	        // Keys are the traits' initial letters. The baseline is omitted because unSerialize
	        // recomputes it.
	        js.add("o", myOpenness);
	        js.add("c", myConscientiousness);
	        js.add("e", myExtroversion);
	        js.add("a", myAgreeableness);
	        js.add("n", myNeuroticism);
        }

        public void unSerialize(JsonSerializer js)
        {
	        // Each trait is read with getFloat, passing 0 as the default, and the baseline is then
	        // rebuilt from the loaded values.
	        myOpenness = js.getFloat("o", 0);
		    myConscientiousness = js.getFloat("c", 0);
		    myExtroversion = js.getFloat("e", 0);
		    myAgreeableness = js.getFloat("a", 0);
		    myNeuroticism = js.getFloat("n", 0);
		    myBaselineEmotion = ComputeBaselineEmotion(); 
        }
    }
    
    /// <summary>
    /// A semantically simple declaration of feelings, as part of each specifics
    /// </summary>
    public class Relationship : ISerializable
    {
	    private float myLiking;
	    private float myDominance;
	    private float myFamiliarity;
	    private float mySolidarity;
	    private float myLastContactTime;

	    public float Liking { get { return myLiking; } set { myLiking = value; } }

	    public float Dominance { get { return myDominance; } set { myDominance = value; } }

	    public float Familiarity { get { return myFamiliarity; } set { myFamiliarity = value; } }

	    public float Solidarity { get { return mySolidarity; } set { mySolidarity = value; } }

	    public float LastContactTime { get { return myLastContactTime; } set { myLastContactTime = value; } }

	    public void serialize(JsonSerializer js)
	    {
		    // Single-letter keys again, with t for the last contact time; unSerialize reads them
		    // back passing 0 as the default.
		    js.add("l", myLiking);
		    js.add("d", myDominance);
		    js.add("f", myFamiliarity);
		    js.add("s", mySolidarity);
		    js.add("t", myLastContactTime);
	    }

	    public void unSerialize(JsonSerializer js)
	    {
		    myLiking = js.getFloat("l", 0);
		    myDominance = js.getFloat("d", 0);
		    myFamiliarity = js.getFloat("f", 0);
		    mySolidarity = js.getFloat("s", 0);
		    myLastContactTime = js.getFloat("t", 0);
	    }
    }
}
