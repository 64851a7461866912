/*
 * Declares the Skillz match callbacks for match start and exit. For synchronous play it adds
 * completion, received bytes, and lost, restored or abandoned connections, either for the current
 * player or for an opponent identified by player ID.
 */
using SkillzSDK;

public interface SkillzMatchDelegate
{
    void matchWillBegin(SkillzSDK.Match matchInfo);
    void skillzWillExit();
}

public interface SkillzSyncDelegate : SkillzMatchDelegate
{
    void OnMatchCompleted();
    void OnDidReceiveData(byte[] value);
    void OnCurrentPlayerHasLostConnection();
    void OnCurrentPlayerHasReconnected();
    void OnCurrentPlayerHasLeftMatch();
    void OnOpponentHasLostConnection(ulong playerId);
    void OnOpponentHasReconnected(ulong playerId);
    void OnOpponentHasLeftMatch(ulong playerId);
}
