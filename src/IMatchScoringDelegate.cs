/*
 * Receives match scoring events: objectives and subgoals by index, powerups, and fills, runs and
 * crosses by length and tile type, each with a world position.
 */
using UnityEngine;

public interface IMatchScoringDelegate
{
    /* Delegate methods
     */
    void scoreObjective(int which, int len, Vector3 pos, MatchGoalModel.ScoreType scoreType, MatchShapeModel tileModel);
    void scoreSubgoalComplete(int which, int len, Vector3 pos);
    void scorePowerup(MatchShapeModel.PowerupType powerupType, Vector3 pos);
    void scoreFill(int len, MatchShapeModel.Type type, Vector3 pos);
    void scoreRun(int len, MatchShapeModel.Type type, Vector3 pos);
    void scoreCross(int len, MatchShapeModel.Type type, Vector3 pos);
}
