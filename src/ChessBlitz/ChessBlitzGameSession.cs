/*
 * Extends the shared game session with chess-blitz scoring and turn state. ScoreTimeBonus adds
 * fifteen points per remaining second to score, getMoveTier ranks totalMoves against ascending
 * thresholds, and resetScore clears the blitz totals after the base reset. The ActiveGame property
 * reads and writes the base class's active game, and reads yield null when that game is some other
 * session type.
 */
using UnityEngine;
using Debug=UnityEngine.Debug;

namespace ChessBlitz
{
    public class ChessBlitzGameSession : GameSession
    {
        // Per King Move Score Bonuses
        private float scorePtsPerSecondRemaining = 15;
        public int[] kingMovesBonus = new int[7]{ 800, 500, 300, 200, 100, -50, -100 };
        public int[] moveTiers = new int[5]{ 40, 45, 50, 55, 60 };
        public float[] moveTierScores = new float[5]{ 5000, 4000, 3000, 1000, 50 };

        // Session Specific Score
        public float timeBonus = 0;
        public ChessTeamEnum currentTurnTeam;
        public int currentTurnNumActions;
        public int actionPointCount;
        public float movesBonus = 0;
        public int totalMoves = 0;
        public float movesSinceLastKingMove = 0;

        // Game-Specific Active Game Accessor
        public new static ChessBlitzGameSession ActiveGame
        {
            get { return GameSession.ActiveGame as ChessBlitzGameSession; }
            set { GameSession.ActiveGame = value; }
        }

        /// <summary>
        /// Counts how many thresholds totalMoves exceeds, stopping at the first it does not. With
        /// 47 moves, 40 and 45 are passed and 50 stops the loop, giving 2. With 40 or fewer moves
        /// it gives 0, and with more than 60 it gives 5.
        /// </summary>
        public int getMoveTier()
        {
            int moveTier = 0;
            for (int i = 0, n = moveTiers.Length; i < n; i++)
            {
                // Determine lowest move tier trip
                if (totalMoves <= moveTiers[i])
                {
                    break;
                }
                else
                {
                    moveTier = i + 1;
                }
            }

            return moveTier;
        }

        public override void resetScore()
        {
            base.resetScore();

            timeBonus = 0;
            movesBonus = 0;
            totalMoves = 0;
            movesSinceLastKingMove = 0;
        }

        /* ****************** Score Scaling Methods ****************** */
        public void ScoreTimeBonus(float timeRemaining)
        {
            // timeBonus is overwritten on each call, while score keeps what is added to it; 10.5
            // seconds gives 157.5 points.
            this.timeBonus = timeRemaining * scorePtsPerSecondRemaining;
            this.score += this.timeBonus;
        }
    }
}
