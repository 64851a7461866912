using SimpleSignals;

public class RequestEndGameSignal : Signal { }
public class ResumeGameSignal : Signal { }
public class EndGameSignal : Signal { }
public class PauseGameSignal : Signal { }

/// <summary>
/// Registers the signals that every game shares: pause, resume and the end of a game.
/// </summary>
public class SignalContextCommon : SignalContext
{
    public override void OnRegister()
    {
        RegisterSignal(typeof(RequestEndGameSignal));
        RegisterSignal(typeof(ResumeGameSignal));
        RegisterSignal(typeof(EndGameSignal));
        RegisterSignal(typeof(PauseGameSignal));
    }
}
