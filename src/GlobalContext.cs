using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleSignals;

/// <summary>
/// The app-wide signals. An object may bind its [ListenTo] methods before the signal it listens to
/// is registered: the binding is kept and joined when a context registers that signal, so
/// listeners are called in the order they were bound.
/// </summary>
public static class GlobalContext
{
    private class Binding
    {
        public object Target;
        public Type SignalType;
        public MethodInfo Method;
    }

    private static readonly Dictionary<Type, ISignal> signals = new Dictionary<Type, ISignal>();
    private static readonly List<Binding> bindings = new List<Binding>();

    public static void RegisterSignals(SignalContext context)
    {
        context.OnRegister();

        // A destroyed object from an earlier scene listens to nothing any more.
        bindings.RemoveAll(b => b.Target is UnityEngine.Object obj && obj == null);

        foreach (var pair in context.Signals)
        {
            signals[pair.Key] = pair.Value;
            foreach (var binding in bindings)
            {
                if (binding.SignalType == pair.Key)
                {
                    SignalBinder.Bind(pair.Value, binding.Target, binding.Method);
                }
            }
        }
    }

    public static void BindSignals(object target)
    {
        foreach (var listener in SignalBinder.ListenersOf(target))
        {
            bindings.Add(new Binding { Target = target, SignalType = listener.Key, Method = listener.Value });

            ISignal signal;
            if (signals.TryGetValue(listener.Key, out signal))
            {
                SignalBinder.Bind(signal, target, listener.Value);
            }
        }
    }

    /// <summary>
    /// Calls the listeners of signal T; a signal that no context registered reaches nobody.
    /// </summary>
    public static void Invoke<T>(params object[] args) where T : ISignal
    {
        ISignal signal;
        if (signals.TryGetValue(typeof(T), out signal))
        {
            ((SignalBase)signal).Dispatch(args);
        }
    }
}
