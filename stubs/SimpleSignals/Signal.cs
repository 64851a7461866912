// Replacement of the rest of the SimpleSignals library (not its code): the signal classes, written
// from the game's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace SimpleSignals
{
    /// <summary>
    /// Keeps its listeners in the order they were added and calls them in that order; a Once
    /// listener is dropped as it is called.
    /// </summary>
    public abstract class SignalBase : ISignal
    {
        private readonly List<SignalListenerItem> listeners = new List<SignalListenerItem>();

        public void AddListener(Delegate d, ListenerType t)
        {
            listeners.Add(new SignalListenerItem { SignalDelegate = d, ListenerType = t });
        }

        public void RemoveListener(Delegate d)
        {
            listeners.RemoveAll(item => item.SignalDelegate == d);
        }

        public abstract Type GetListenerType();

        public int ParameterCount
        {
            get { return GetListenerType().GetMethod("Invoke").GetParameters().Length; }
        }

        public void Dispatch(params object[] args)
        {
            foreach (var item in listeners.ToArray())
            {
                if (item.ListenerType == ListenerType.Once)
                {
                    listeners.Remove(item);
                }

                try
                {
                    item.SignalDelegate.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class Signal : SignalBase
    {
        public override Type GetListenerType() { return typeof(Action); }
    }

    public class Signal<T> : SignalBase
    {
        public override Type GetListenerType() { return typeof(Action<T>); }
    }

    public class Signal<T1, T2> : SignalBase
    {
        public override Type GetListenerType() { return typeof(Action<T1, T2>); }
    }

    public class Signal<T1, T2, T3, T4> : SignalBase
    {
        public override Type GetListenerType() { return typeof(Action<T1, T2, T3, T4>); }
    }
}
