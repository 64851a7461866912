/// <summary>
/// The games' SkillzMatchDelegate: keeps the match that begins, for the game to read.
/// </summary>
public class TetherSkillzDelegateCommon : SkillzMatchDelegate
{
    public static SkillzSDK.Match lastMatchInfo;

    public void matchWillBegin(SkillzSDK.Match matchInfo)
    {
        lastMatchInfo = matchInfo;
    }

    /// <summary>
    /// Skillz closes: no match goes on.
    /// </summary>
    public void skillzWillExit()
    {
        lastMatchInfo = null;
    }
}
