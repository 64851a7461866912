/*
 * Lets an object accept a difficulty value through setDifficulty.
 */
namespace Tether
{
    public interface ISpeedControl
    {	
        void setDifficulty(float diffPct);
    }
}
