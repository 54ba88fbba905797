// Stand-in for UnityEngine.Events: listeners called in order; one that throws is logged and the
// rest still run. A copied event calls the copies of the objects it named. Not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Host.Log(e);
                }
            }
        }

        internal UnityEvent Remapped(Dictionary<object, object> map)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.calls = calls.Select(call => (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), Object.RemapValue(call.Target, map), call.Method)).ToList();
            return copy;
        }
    }
}
