// Replacement of the rest of the SimpleSignals library (not its code): signal contexts, the
// ListenTo attribute and the binding of [ListenTo] methods, written from the game's callers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SimpleSignals
{
    /// <summary>
    /// A set of signals: OnRegister names them with RegisterSignal, and each gets one instance.
    /// </summary>
    public abstract class SignalContext
    {
        public readonly Dictionary<Type, ISignal> Signals = new Dictionary<Type, ISignal>();

        public virtual void OnRegister()
        {
        }

        public void RegisterSignal(Type signalType)
        {
            Signals[signalType] = (ISignal)Activator.CreateInstance(signalType);
        }
    }

    /// <summary>
    /// Marks a method as a listener of the given signal type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ListenToAttribute : Attribute
    {
        public readonly Type SignalType;

        public ListenToAttribute(Type signalType)
        {
            SignalType = signalType;
        }
    }

    public static class SignalBinder
    {
        /// <summary>
        /// The [ListenTo] methods of target, in declaration order.
        /// </summary>
        public static IEnumerable<KeyValuePair<Type, MethodInfo>> ListenersOf(object target)
        {
            foreach (var method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (ListenToAttribute listenTo in method.GetCustomAttributes(typeof(ListenToAttribute), true))
                {
                    yield return new KeyValuePair<Type, MethodInfo>(listenTo.SignalType, method);
                }
            }
        }

        public static void Bind(ISignal signal, object target, MethodInfo method)
        {
            signal.AddListener(Delegate.CreateDelegate(signal.GetListenerType(), target, method), ListenerType.Every);
        }
    }
}
