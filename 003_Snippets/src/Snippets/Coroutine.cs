using System.Collections.Generic;

namespace Snippets
{
    /// <summary>
    /// Runs a yielding method one step at a time (one step per frame while loading)
    /// </summary>
    public class Coroutine<T>
    {
        IEnumerator<T> steps;

        public Coroutine(IEnumerable<T> _steps)
        {
            if (_steps != null)
                steps = _steps.GetEnumerator();
        }

        // runs the next step; false once there is none left
        public bool executeStep()
        {
            if (steps == null)
                return false;
            return steps.MoveNext();
        }
    }
}
