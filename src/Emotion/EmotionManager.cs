/*
 * Holds every registered agent and forwards each frame's update to each one, from last added to
 * first, so each agent empties its queued events once per frame.
 */
using System.Collections.Generic;
using Agents;

namespace Emotion
{
    public class EmotionManager
    {
        private List<EmotionalAgent> myEmotionBrains = new List<EmotionalAgent>();
        
        public void AddAgent(EmotionalAgent brain)
        {
            myEmotionBrains.Add(brain);
        }

        public void update(float deltaTime, float gameplayDeltaTime)
        {
            for (int i = myEmotionBrains.Count - 1; i >= 0; i--)
            {
                myEmotionBrains[i].update(deltaTime, gameplayDeltaTime);
            }
        }
    }
}
