/*
 * Loading the game scene must write one log line saying the remote console server is disabled.
 */
using Xunit;

public class ConsoleProRemoteServerTests
{
    [Fact]
    public void LogsThatItIsDisabledOnAwake()
    {
        Play.Load();
        Assert.Contains("[log] Console Pro Remote Server is disabled in release mode", Play.Output.ToString());
    }
}
