/*
 * Declares what a signal offers its context: adding a listener with an Every or Once type,
 * removing it, and reporting its listener type and parameter count. SignalListenerItem pairs a
 * delegate with that type.
 */
using System;

namespace SimpleSignals
{
    public interface ISignal
    {
        void AddListener(Delegate d, ListenerType t);
        void RemoveListener(Delegate d);

        Type GetListenerType();
        int ParameterCount { get; }
    }

    public enum ListenerType { Every, Once }

    public struct SignalListenerItem
    {
        public Delegate SignalDelegate;
        public ListenerType ListenerType;
    }
}
