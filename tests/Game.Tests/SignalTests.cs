/*
 * Tests of SimpleSignals. GlobalContext binds listeners through ListenTo attributes, registers
 * sets of signals and invokes them by type. A standalone Signal<int> is also tested with Once and
 * Every listeners. Listeners append to a shared list, so both delivery and order can be checked.
 */
using System.Collections.Generic;
using ChessBlitz;
using SimpleSignals;
using UnityEngine;
using Xunit;

public class SignalTests
{
    /// <summary>
    /// A MonoBehaviour, so Bound can place it on a GameObject and the test can destroy it.
    /// </summary>
    public class Listener : MonoBehaviour
    {
        public List<string> heard;
        public string id;

        [ListenTo(typeof(EndTurnSignal))]
        public void OnEndTurnSignal()
        {
            heard.Add(id);
        }
    }

    static Listener Bound(List<string> heard, string id)
    {
        var listener = new GameObject(id).AddComponent<Listener>();
        listener.heard = heard;
        listener.id = id;
        GlobalContext.BindSignals(listener);
        return listener;
    }

    [Fact]
    public void ListenersBoundBeforeOrAfterRegistrationHearInBindOrder()
    {
        var heard = new List<string>();
        // A listener destroyed before registration must not be called.
        Object.Destroy(Bound(heard, "gone").gameObject);
        Bound(heard, "before");
        // Registration falls between two binds, and both listeners still hear the signal, in the
        // order they were bound.
        GlobalContext.RegisterSignals(new ChessBlitzSignals());
        Bound(heard, "after");

        GlobalContext.Invoke<EndTurnSignal>();
        Assert.Equal(new[] { "before", "after" }, heard.ToArray());
    }

    /// <summary>
    /// A signal that belongs to no registered set.
    /// </summary>
    class UnregisteredSignal : Signal { }

    class UnregisteredListener
    {
        public int calls;

        [ListenTo(typeof(UnregisteredSignal))]
        public void OnUnregisteredSignal()
        {
            calls++;
        }
    }

    [Fact]
    public void UnregisteredSignalReachesNobody()
    {
        var listener = new UnregisteredListener();
        GlobalContext.BindSignals(listener);
        // SignalContextCommon does not include UnregisteredSignal, so invoking it reaches no
        // listener.
        GlobalContext.RegisterSignals(new SignalContextCommon());
        GlobalContext.Invoke<UnregisteredSignal>();
        Assert.Equal(0, listener.calls);
    }

    [Fact]
    public void OnceListenerIsCalledOnce()
    {
        var signal = new Signal<int>();
        var heard = new List<int>();
        System.Action<int> once = value => heard.Add(value);
        System.Action<int> every = value => heard.Add(-value);
        // The Once listener runs only on the first dispatch. Within a dispatch, listeners run in
        // the order they were added, which gives 1, -1 and then -2.
        signal.AddListener(once, ListenerType.Once);
        signal.AddListener(every, ListenerType.Every);

        signal.Dispatch(1);
        signal.Dispatch(2);
        Assert.Equal(new[] { 1, -1, -2 }, heard.ToArray());
    }
}
