/*
 * Describes one action an agent performs on a target, with two lists of consequence tags.
 * EmotionalAgent.ProcessEvent reads the source list when the processing agent is the event's
 * source and the plain list otherwise, looking each tag up in its own desirability table. Each
 * list keeps its first two entries in fields and allocates a List only for a third, so small
 * events need no list.
 */
using System;
using System.Collections.Generic;
using Agents;
using ni.utils.str;

namespace Emotion
{
    public class EmotionEvent
    {
        #region Declarations

        /// <summary>
        /// Tag looked up in each agent's praiseworthiness table.
        /// </summary>
        private Str myAction;
        private EmotionalAgent mySource;
        private EmotionalAgent myTarget;

        private Str myConsequence0;
        private Str myConsequence1;
        private List<Str> myConsequences;
        /// <summary>
        /// Counts every added consequence, including the two held in fields, so the list holds
        /// count minus 2 entries.
        /// </summary>
        private int myConsequencesCount;

        private Str mySrcConsequence0;
        private Str mySrcConsequence1;
        private List<Str> mySrcConsequences;
        private int mySrcConsequencesCount;

        #endregion

        #region Public methods

        public EmotionEvent(Str action, EmotionalAgent source, EmotionalAgent target)
        {
            myAction = action;
            mySource = source;
            myTarget = target;
        }

        #endregion
        
        #region Getters and Setters
        
        public Str Action
        {
            get { return myAction; }
            set { myAction = value; }
        }

        public EmotionalAgent Source
        {
            get { return mySource;}
            set { mySource = value; }
        }

        public EmotionalAgent Target
        {
            get { return myTarget; }
            set { myTarget = value; }
        }

        #endregion
        #region Consequences

        /// <summary>
        /// Picks the slot from how many were added before: slot 0, then slot 1, then the lazily
        /// created list. For example, the third call sees count 2 and becomes list[0].
        /// </summary>
        public void AddConsequence(Str consequence)
        {
            switch (myConsequencesCount)
            {
                case 0:
                    myConsequence0 = consequence ;
                    break;

                case 1:
                    myConsequence1 = consequence ;
                    break;

                default:
                    if (myConsequences == null)
                    {
                        myConsequences = new List<Str>() ;
                    }

                    myConsequences.Add(consequence);
                    break;
            }
            myConsequencesCount++ ;
        }

        /// <summary>
        /// Same slot scheme as AddConsequence, kept on a separate count.
        /// </summary>
        public void AddSourceConsequence(Str consequence)
        {
            switch (mySrcConsequencesCount)
            {
                case 0:
                    mySrcConsequence0 = consequence ;
                    break;

                case 1:
                    mySrcConsequence1 = consequence ;
                    break;

                default:
                    if (mySrcConsequences == null)
                    {
                        mySrcConsequences = new List<Str>() ;
                    }

                    mySrcConsequences.Add(consequence);
                    break;
            }
            mySrcConsequencesCount++ ;
        }


        /// <summary>
        /// Indexes 0 and 1 read the fields directly. Index 2 and up maps to list[index - 2], and
        /// when no third consequence was ever added the list is absent and the call throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Str GetConsequence(int index)
        {
            switch (index)
            {
                case 0 :
                    return myConsequence0 ;

                case 1 :
                    return myConsequence1 ;

                default :
                    if (myConsequences != null)
                    {
                        return myConsequences[index - 2] ;
                    }
                    else
                    {
                        throw new IndexOutOfRangeException("Index = " + index + " but count = " + myConsequencesCount);
                    }

            }
        }

        /// <summary>
        /// Mirror of GetConsequence for the source list; bound the index by
        /// SourceConsequenceCount().
        /// </summary>
        public Str GetSourceConsequence(int index)
        {
            switch (index)
            {
                case 0 :
                    return mySrcConsequence0 ;

                case 1 :
                    return mySrcConsequence1 ;

                default :
                    if (mySrcConsequences != null)
                    {
                        return mySrcConsequences[index - 2] ;
                    }
                    else
                    {
                        throw new IndexOutOfRangeException("Index = " + index + " but count = " + mySrcConsequencesCount);
                    }

            }
        }

        /// <summary>
        /// Number of plain consequences; ProcessEvent loops up to this count.
        /// </summary>
        public int ConsequenceCount()
        {
            return myConsequencesCount;
        }

        public int SourceConsequenceCount()
        {
            return mySrcConsequencesCount;
        }
        
        #endregion
    }
}
