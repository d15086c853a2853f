using System;
using System.Collections.Generic;
using Emotion;
using ni.ai.emotions;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace Agents
{
    /// <summary>
    /// One character's emotional state. It appraises queued events through its action and
    /// consequence weights, its relationships and its personality.
    /// </summary>
    public class EmotionalAgent : ISerializable
    {
        #region Declarations

        /// <summary>
        /// Equivalent to the NPC ID
        /// </summary>
        private Str myId = Str.Empty;
        private Str myRace;
        private Str myFaction;
        
        private readonly Personality myPersonality = new Personality();
        
        /// <summary>
        /// Action tag mapped to praiseworthiness, whose sign chooses the positive or negative
        /// action emotion.
        /// </summary>
        private readonly HashMap<Str, float> myActionsDictionary = new HashMap<Str, float>();
        /// <summary>
        /// Consequence tag mapped to desirability.
        /// </summary>
        private readonly HashMap<Str, float> myConsequencesDictionary = new HashMap<Str, float>();
        /// <summary>
        /// Relationship keys may be an agent ID, a faction or a race. getRelationWithEntity tries
        /// them in that order.
        /// </summary>
        private readonly HashMap<Str, Relationship> mySocialRelations = new HashMap<Str, Relationship>();
        
        private readonly List<EmotionEvent> myIncomeEvents = new List<EmotionEvent>();

        #endregion

        #region Saving

        /// <summary>
        /// Save the object to the JSON serializer passed as parameter
        /// </summary>
        /// <param name="json">The serializer that will serialize the data</param>
        public void serialize(JsonSerializer json)
        {
            // Writes every field that unSerialize reads, in the same form.
            json.add("id", myId);
            json.add("race", myRace);
            json.add("faction", myFaction);
            
            myPersonality.serialize(json.addObject("personality"));

            JsonSerializer.Array actionsArray = json.addArray("actions");
            foreach (KeyValuePair<Str, float> action in myActionsDictionary)
            {
                JsonSerializer jsonElement = actionsArray.addItem();
                jsonElement.add("tag", action.Key);
                jsonElement.add("praiseworthiness", action.Value);
            }

            JsonSerializer.Array socialRelationsArray = json.addArray("relations");
            foreach (KeyValuePair<Str, Relationship> relation in mySocialRelations)
            {
                JsonSerializer jsonElement = socialRelationsArray.addItem();
                relation.Value.serialize(jsonElement);
                jsonElement.add("tag", relation.Key);
            }

            JsonSerializer.Array consequencesArray = json.addArray("consequences");
            foreach (KeyValuePair<Str, float> consequence in myConsequencesDictionary)
            {
                JsonSerializer jsonElement = consequencesArray.addItem();
                jsonElement.add("tag", consequence.Key);
                jsonElement.add("desirability", consequence.Value);
            }
        }

        #endregion

        #region Getters and setters

        /// <summary>
        /// Get ID of the emotional agent
        /// </summary>
        public Str Id
        {
            get { return myId; }
        }

        public Str Race
        {
            get { return myRace; }
            set { myRace = value; }
        }

        public Str Faction
        {
            get { return myFaction; }
            set { myFaction = value; }
        }

        public Personality Personality
        {
            get { return myPersonality; }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Load the object from the specified JSON serializer
        /// </summary>
        /// <param name="json">The serializer to use data from</param>
        public void unSerialize(JsonSerializer json)
        {
            // Entries are added on top of any existing dictionary content. Each array is optional,
            // and an absent one is skipped.
            myId = json.getStr("id");
            myRace = json.getStr("race");
            myFaction = json.getStr("faction");

            myPersonality.unSerialize(json.getObject("personality"));
            
            JsonSerializer.Array actionsArray = json.getArray("actions");
            if (actionsArray != null)
            {
                for (int i = 0; i < actionsArray.size(); i++)
                {
                    JsonSerializer jsonElement = actionsArray.getItem(i);
                    myActionsDictionary.put(jsonElement.getStr("tag"), 
                        jsonElement.getFloat("praiseworthiness", 0f));
                }
            }
            
            JsonSerializer.Array socialRelationsArray = json.getArray("relations");
            if (socialRelationsArray != null)
            {
                for (int i = 0; i < socialRelationsArray.size(); i++)
                {
                    JsonSerializer jsonElement = socialRelationsArray.getItem(i);
                    Relationship relation = new Relationship();
                    relation.unSerialize(jsonElement);
                    mySocialRelations.put(jsonElement.getStr("tag"), relation);
                }
            }
            
            JsonSerializer.Array consequencesArray = json.getArray("consequences");
            if (consequencesArray != null)
            {
                for (int i = 0; i < consequencesArray.size(); i++)
                {
                    JsonSerializer jsonElement = consequencesArray.getItem(i);
                    myConsequencesDictionary.put(jsonElement.getStr("tag"), 
                        jsonElement.getFloat("desirability", 0f));
                }
            }
        }

        /// <summary>
        /// Creates a new EmotionalAgent object instance from the JSON serializer
        /// </summary>
        /// <param name="json">The serializer to use data from</param>
        /// <returns>A new EmotionalAgent instance with the passed data</returns>
        public static EmotionalAgent FromJson(JsonSerializer json)
        {
            EmotionalAgent brain = new EmotionalAgent();
            brain.unSerialize(json);

            return brain;
        }

        #endregion

        #region Externals

        /// <summary>
        /// Adds a new fate event that will happen during this update
        /// </summary>
        /// <param name="incomeEvent">Event to add</param>
        public void ReceiveEvent(EmotionEvent incomeEvent)
        {
            myIncomeEvents.Add(incomeEvent);
        }

        /// <summary>
        /// Compute the impact of other NPC on this EmotionalAgent
        /// </summary>
        /// <param name="other">NPC which impacts this EmotionalAgent</param>
        /// <returns>The liking value of the relation between them</returns>
        private double getRelationWithEntity(EmotionalAgent other)
        {
            // The most specific match wins: agent ID, then faction, then race. With no match the
            // other is neither liked nor disliked.
            Relationship relation = mySocialRelations.get(other.myId);
            if (relation == null)
            {
                relation = mySocialRelations.get(other.myFaction);
            }

            if (relation == null)
            {
                relation = mySocialRelations.get(other.myRace);
            }
            return relation != null ? relation.Liking : 0d;
        }

        /// <summary>
        /// Processes the emotions generated by an action
        /// </summary>
        /// <param name="incomeEvent">The event which contains the action</param>
        /// <param name="actionSeverity"> The severity of the action</param>
        /// <param name="actionEmotion">The emotion related to this action</param>
        /// <returns>The PAD value before applying the personality baseline</returns>
        private PadVector getEmotionsFromAction(EmotionEvent incomeEvent, double actionSeverity, out EmotionType actionEmotion)
        {
            // If from NPC to himself
            if (incomeEvent.Source == this)
            {
                // A self-inflicted action gives Pride or Shame. A severity of exactly 0 counts as
                // Shame, but the zero scale makes the vector zero anyway.
                actionEmotion = actionSeverity > 0d ? EmotionType.Pride : EmotionType.Shame;
                return actionEmotion.ToPad(null).Scale(actionSeverity);
            }

            double relation = getRelationWithEntity(incomeEvent.Source);
            actionEmotion = actionSeverity > 0d ? EmotionType.Admiration : EmotionType.Reproach;
            // For another agent's action, the vector is also scaled by liking, so a disliked
            // source flips the sign of the emotion.
            return actionEmotion.ToPad(null).Scale(actionSeverity).Scale(relation);
        }

        /// <summary>
        /// Combines two emotion (action and consequence) and return the combination value
        /// </summary>
        /// <param name="emo1">The first emotion to combine</param>
        /// <param name="emo2">The second emotion to combine</param>
        /// <returns>The PAD value of combining the two emotions or (0, 0, 0) if
        /// there is no combination possible</returns>
        private PadVector combineEmotions(EmotionType emo1, EmotionType emo2)
        {
            // Only these four pairs, with the action emotion first, give a compound emotion. Any
            // other pair contributes a zero vector, which leaves Combine unchanged.
            if (emo1 == EmotionType.Pride && emo2 == EmotionType.Joy)
            {
                return EmotionType.Gratification.ToPad();
            }

            if (emo1 == EmotionType.Shame && emo2 == EmotionType.Distress)
            {
                return EmotionType.Remorse.ToPad();
            }
            
            if (emo1 == EmotionType.Admiration && emo2 == EmotionType.Joy)
            {
                return EmotionType.Gratitude.ToPad();
            }

            if (emo1 == EmotionType.Reproach && emo2 == EmotionType.Distress)
            {
                return EmotionType.Anger.ToPad();
            }
            
            // Unknown combination
            return new PadVector() ;
        }

        /// <summary>
        /// Processes the emotion of a consequence as self consequence (When NPC and the affected entity are
        /// the same
        /// </summary>
        /// <param name="consequence">The consequence</param>
        /// <param name="consequenceEmotion">The emotion of the consequence</param>
        /// <returns>The PAD associated with the consequence of the emotion</returns>
        private PadVector getConsequenceEmotion(Str consequence, out EmotionType consequenceEmotion)
        {
            // A desirability of exactly 0 counts as Joy.
            if (myConsequencesDictionary.get(consequence) >= 0d)
            {
                consequenceEmotion = EmotionType.Joy;
            }
            else
            {
                consequenceEmotion = EmotionType.Distress;
            }

            return consequenceEmotion.ToPad(null);
        }

        /// <summary>
        /// Processes the emotion of a consequence related with an action performed by other NPC
        /// </summary>
        /// <param name="incomeEvent">The event which contains the consequence</param>
        /// <param name="consequence"> The consequence</param>
        /// <param name="consequenceEmotion">The resulting emotion</param>
        /// <returns>The PAD of the consequence in the specified context</returns>
        private PadVector getSourceConsequenceEmotion(EmotionEvent incomeEvent, Str consequence, out EmotionType consequenceEmotion)
        {
            double desirability = myConsequencesDictionary.get(consequence);
            double relation = getRelationWithEntity(incomeEvent.Target);

            // Liking of 0 falls into the not-liked branch, but the final scale by relation then
            // zeroes the vector.
            if (relation > 0d)
            {
                if (desirability >= 0d)
                {
                    consequenceEmotion = EmotionType.HappyFor;
                }
                else
                {
                    consequenceEmotion = EmotionType.Pity;
                    // Desirability is negated here so the magnitude is positive, and the emotion
                    // chosen carries the sign.
                    desirability = -desirability;
                }
            }
            else
            {
                if (desirability >= 0d)
                {
                    consequenceEmotion = EmotionType.Resentment;
                }
                else
                {
                    consequenceEmotion = EmotionType.Gloating;
                    desirability = -desirability;
                }
            }

            // The emotion chosen already carries the relation's sign, so only its strength scales.
            return consequenceEmotion.ToPad(null).Scale(desirability).Scale(Math.Abs(relation));
        }

        /// <summary>
        /// Process a fate event
        /// </summary>
        /// <param name="incomeEvent">The event to process</param>
        public void ProcessEvent(EmotionEvent incomeEvent)
        {
            Debug.Log("*******************************");
            EmotionType actionEmotion;
            // B is used for both action and consequence tags, even when a tag may not be in the
            // dictionary.
            double actionSeverity = myActionsDictionary.get(incomeEvent.Action);
            PadVector actionPad = getEmotionsFromAction(incomeEvent, actionSeverity, out actionEmotion);
            Debug.Log("actionEmotion = " + actionEmotion);
            PadVector result = actionPad;
            
            // Magnitude is measured once from the action vector. It weights every compound emotion
            // below.
            double compoundNorm = actionPad.Magnitude();

            Debug.Log("vecAction = " + actionPad);
            
            // The loop runs over ConsequenceCount even in the self branch, which reads source
            // consequences. With fewer source consequences than consequences, indexes 0 and 1 read
            // null fields.
            for (int i = 0; i < incomeEvent.ConsequenceCount(); ++i)
            {
                EmotionType consequenceEmotion;
                PadVector vecConsequence;
                
                if (incomeEvent.Source == this)
                {
                    vecConsequence = getConsequenceEmotion(incomeEvent.GetSourceConsequence(i), out consequenceEmotion).Scale(actionSeverity) ;
                }
                else
                {
                    vecConsequence = getSourceConsequenceEmotion(incomeEvent, incomeEvent.GetConsequence(i), out consequenceEmotion) ;
                }
                Debug.Log("emotion = " + consequenceEmotion);
                Debug.Log("vecConsequence = " + vecConsequence);
                double consequenceNorm = vecConsequence.Magnitude();
                Debug.Log("consequenceNorm = " + consequenceNorm);
                // The compound emotion's strength is the action norm times the consequence norm.
                // Each factor is below sqrt(3).
                PadVector combination =
                    combineEmotions(actionEmotion, consequenceEmotion).Scale(compoundNorm).Scale(consequenceNorm) ;
                // The consequence is folded in first, then the compound emotion. Both write into
                // result, which is the action vector itself.
                result = result.Combine(vecConsequence, result);
                result = result.Combine(combination, result);
            }

            Debug.Log("result = " + result);
            PadVector baseline = myPersonality.GetBaselineEmotion(null);
            Debug.Log("baseline = " + baseline);
            // The personality baseline is combined last. The mood is only logged and not stored on
            // the agent.
            result = baseline.Combine(result, result);
            Debug.Log("mood = " + result);
            Debug.Log("mood = " + MoodMapper.GetMoodType(result));
        }
        
        /// <summary>
        /// Events queued since the last update are processed in arrival order, then dropped. Events
        /// queued while processing stay in the list until the Clear that follows.
        /// </summary>
        public void update(float deltaTime, float gameplayDeltaTime)
        {
            for (int i = 0; i < myIncomeEvents.Count; ++i)
            {
                EmotionEvent incomeEvent = myIncomeEvents[i];
                ProcessEvent(incomeEvent);
            }
            myIncomeEvents.Clear();
        }
        #endregion
    }
}
