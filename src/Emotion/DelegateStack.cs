/*
 * Keeps a stack of parameterless callbacks and runs only the top one on each update. Pushing a
 * callback suspends the one below it until the new one is popped.
 */
using System.Collections.Generic;

namespace Emotion
{
    public class DelegateStack
    {
        public delegate void Callback();

        private Stack<Callback> stack;

        public DelegateStack()
        {
            stack = new Stack<Callback>();
        }

        public void update()
        {
            Callback action = PeekAction();
            if (action != null)
            {
                action.Invoke();
            }
        }

        public Callback PopAction()
        {
            return stack.Pop();
        }

        public void PushAction(Callback action)
        {
            // Skips a push equal to the current top, so repeating the same action does not stack
            // it twice.
            if (PeekAction() != action)
            {
                stack.Push(action);
            }
        }

        public Callback PeekAction()
        {
            if (stack.Count <= 0)
            {
                return null;
            }

            return stack.Peek();
        }

        public void ReplaceAction(Callback action)
        {
            PopAction();
            PushAction(action);
        }
    }
}
