/*
 * Names three effect kinds: Streak, Block and Bonus.
 */
using UnityEngine;

namespace Backgammon
{
    public enum EffectType
    {
        Streak, Block, Bonus
    }
}
