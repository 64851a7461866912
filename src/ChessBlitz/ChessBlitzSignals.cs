/*
 * Declares the chess-blitz signals and registers them in a signal context alongside the generic
 * chess-piece signals. SessionInitializedSignal carries the new session, StartTurnSignal the team
 * to move and ConsumeTurnActionSignal an action count, while EndTurnSignal carries nothing.
 * OnRegister runs the base registration before registering all eight signal types.
 */
using UnityEngine;
using SimpleSignals;
using ChessPieceSignals;

namespace ChessBlitz
{
    /* Triggered when a new ChessBlitz session is created  */
    public class SessionInitializedSignal : Signal<ChessBlitzGameSession> { }
    public class StartTurnSignal : Signal<ChessTeamEnum> { }
    public class EndTurnSignal : Signal { }
    public class ConsumeTurnActionSignal : Signal<int> { }

    public class ChessBlitzSignals : SignalContextCommon
    {
        public override void OnRegister()
        {
            base.OnRegister();

            /* Listen to Generic ChessPiece Signals */
            RegisterSignal(typeof(ChessPieceSelectedSignal));
            RegisterSignal(typeof(ChessPieceMovedSignal));
            RegisterSignal(typeof(ChessPieceMoveUndoneSignal));
            RegisterSignal(typeof(ChessPieceCapturedSignal));

            /* Custom Signals */
            RegisterSignal(typeof(SessionInitializedSignal));
            RegisterSignal(typeof(StartTurnSignal));
            RegisterSignal(typeof(EndTurnSignal));
            RegisterSignal(typeof(ConsumeTurnActionSignal));
        }
    }
}
