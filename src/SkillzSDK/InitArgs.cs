/*
 * Lists the screen orientations and the Sandbox or Production environments for Skillz.
 */
namespace SkillzSDK
{
    public enum Orientation
    {
        Landscape, Portrait
    };

    public enum Environment {
        Sandbox, Production
    };
}
