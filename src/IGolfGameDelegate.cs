/*
 * Lets the ball and club call back into the game. It covers firing with a direction and force
 * percentage, collisions, bounces, stops, holing, removal, club pull and aim changes, and
 * input-gating queries.
 */
using UnityEngine;

public interface IGolfGameDelegate
{	
	/* Delegate methods
	 */
    bool fireBall(Vector3 dir, float forcePct);
    void ballCollided(GolfBall ball, Vector3 moveDelta);
    bool ballAudioActive(GolfBall ball);
	void ballStopped(GolfBall ball);
    void ballBounced(GolfBall ball, int size);
    void ballEnteredHole(GolfBall ball);
    void killBall(GolfBall ball, bool nearGround);
    void clubPullStart();
    void clubPullCancel();
    void clubAimUpdate(int degrees);
    void clubAimLoosened();
    void clubAimTightened();

    bool isInputActive();
    bool isShotInputActive();
    bool allowInputResume();
}
