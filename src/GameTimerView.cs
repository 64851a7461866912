/*
 * Drives a game HUD made of a countdown timer, a stage or round counter and a score readout, plus
 * pooled floating text effects around them. setTimer is fed the remaining seconds and redraws the
 * m:ss text when the whole second changes; on animated calls it also raises minute and second
 * warnings through audio, an optional ITimerViewDelegate and sliding info labels. Score calls set
 * currentScore at once but move collectTarget, and Update then counts displayScore toward it each
 * frame until it passes, when stopCollecting snaps it. Effects come from prefabPool, made in Awake
 * or warmup; info, bonus and sprite effects share lastInfoEffectTime so they queue at least
 * minInfoEffectTime apart, and each effect deactivates its object when its animation ends.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using Sirenix.OdinInspector;

/// <summary>
/// A subclass can override the virtual members: warmup, Start, spawnTimeEffect, setRound,
/// SetScoreText, setColors, and the FloatDown and StaticSpring animators. Everything else runs as
/// written here.
/// </summary>
public class GameTimerView : MonoBehaviour
{
    /// <summary>
    /// Picks the animation spawnDeltaEffect runs for a score label. Default is replaced by
    /// scoreStyleDefault. FlyToScore has no case of its own and reaches
    /// animateDeltaEffectFlyToScore through the switch's default branch, as does any unlisted
    /// value.
    /// </summary>
    public enum ScoreDeltaStyle
    {
        Default = 0,
        Static = 1,
        FlyToScore = 2,
        FloatUp = 3,
        FloatThenFly = 4,
        FlyToMid = 5,
        FlyToScore3D = 6,
        FlyToScoreDelayed = 7,
        StaticSpring = 8,
        FloatDown = 9
    }

    /// <summary>
    /// Used whenever a caller passes Default. Setting this field to Default itself also lands on
    /// the FlyToScore animation.
    /// </summary>
    [FoldoutGroup ("Settings")]
    public ScoreDeltaStyle scoreStyleDefault = ScoreDeltaStyle.FlyToScore;

    /// <summary>
    /// Timer tint while less than 20% of timeMax remains. colorTimeMid applies from 20% up to 50%,
    /// and above that setTimer uses ColorController.textPrimary.
    /// </summary>
    [FoldoutGroup ("Colors")]
    public Color colorTimeMin = Colors.redLt ();

    [FoldoutGroup ("Colors")]
    public Color colorTimeMid = Colors.orange ();

    [FoldoutGroup ("Colors")]
    public Color colorTimeMax = Colors.white ();

    /// <summary>
    /// Gates the sliding info label and the several-minutes sound. When it is false, the
    /// one-minute, 30-second and 10-second sounds, the timer pulse and the delegate call still
    /// happen.
    /// </summary>
    [FoldoutGroup ("Settings")]
    public bool showMinuteWarnings = true;

    /// <summary>
    /// When true, the score text is tinted with the add or remove color while counting, and
    /// stopCollecting puts it back to the primary text color.
    /// </summary>
    [FoldoutGroup ("Colors")]
    public bool colorScoreCounting = true;

    /// <summary>
    /// When true, setStage paints the stage label and icon green for any stage above zero.
    /// </summary>
    [FoldoutGroup ("Colors")]
    public bool colorStage = true;

    /// <summary>
    /// When false, setTimer leaves the timer and icon colors alone, so setTimerColor or setColors
    /// keep control of them.
    /// </summary>
    [FoldoutGroup ("Colors")]
    public bool colorTimer = true;

    /// <summary>
    /// colorScoreAdd and colorScoreRemove replace the green and light red defaults only while
    /// customScoreColors is true.
    /// </summary>
    [FoldoutGroup ("Colors")]
    public Color colorScoreAdd = Colors.green ();

    [FoldoutGroup ("Colors")]
    public Color colorScoreRemove = Colors.red ();

    /// <summary>
    /// Optional listener. When set, it gets warnTime(minutes, seconds) each time setTimer raises a
    /// warning.
    /// </summary>
    private ITimerViewDelegate timeDelegate;
    /// <summary>
    /// Starts at -99 so the first setTimer call always sees a change. lastMins is floor(-1.65) = -2
    /// and lastSecs is floor(-99 + 120) = 21, neither matching a real time, so the text is drawn.
    /// Yet lastMins &gt; currentMins is false for any non-negative time, so no warning fires.
    /// </summary>
    private float lastTime = -99.0f;

    /// <summary>
    /// Lower and upper counting speed in points per second. startCollecting also uses them as
    /// distance thresholds when choosing collectionRate.
    /// </summary>
    [FoldoutGroup ("Settings")]
    public float collectionRateMin = 50.0f;

    [FoldoutGroup ("Settings")]
    public float collectionRateMax = 2000.0f;

    /// <summary>
    /// Points per second the displayed score moves. It is chosen in startCollecting and read each
    /// frame in updateScoreCollection.
    /// </summary>
    private float collectionRate = 50.0f;

    /// <summary>
    /// Value the score text shows, moving toward collectTarget while counting. stopCollecting sets
    /// it equal to collectTarget.
    /// </summary>
    protected float displayScore;
    /// <summary>
    /// Logical score last passed to setScore or setScoreWithBonus. Later calls subtract from it to
    /// get their delta, independent of the counting display.
    /// </summary>
    protected float currentScore;
    /// <summary>
    /// Set by startCollecting and cleared by stopCollecting. Update only advances the display while
    /// it is true.
    /// </summary>
    protected bool  collecting;
    /// <summary>
    /// Sum of all deltas handed to startCollecting. Several quick additions stack, so the display
    /// counts to their total rather than to the latest one.
    /// </summary>
    protected float collectTarget;

    /// <summary>
    /// Spacing handed to Tools.getDelayTime together with lastEffectTime. The returned delay holds
    /// back the start of each score label's animations.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float minEffectTime = 0.15f;

    /// <summary>
    /// Time.timeSinceLevelLoad at which the most recently queued info, time, bonus or sprite effect
    /// starts. The four spawn routines read it and push it forward so their effects do not overlap.
    /// </summary>
    [Title ("Timer & Info")]
    [FoldoutGroup ("Animation")]
    public float lastInfoEffectTime = 0.0f;

    [FoldoutGroup ("Animation")]
    public float lastEffectTime = 0.0f;

    /// <summary>
    /// Extra vertical offset added to the time effect's path after the parent-height fraction.
    /// infoAnimOffsetYPos and bonusAnimOffsetYPos do the same for info effects and for bonus or
    /// sprite effects.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float clockAnimOffsetYPos = 0.0f;

    [FoldoutGroup ("Animation")]
    public float infoAnimOffsetYPos = 0.0f;

    [FoldoutGroup ("Animation")]
    public float bonusAnimOffsetYPos = 0.0f;

    /// <summary>
    /// Backgrounds for spawnBonusEffect, picked by bonusIndex clamped to the array length. The
    /// array used for a call must hold at least one sprite.
    /// </summary>
    [FoldoutGroup ("Refs")]
    public Sprite[] comboSprites;
    [FoldoutGroup ("Refs")]
    public Sprite[] streakSprites;

    [Title ("Score Animation")]
    [FoldoutGroup ("Animation")]
    public Anims.Modes scoreScaleMode = Anims.Modes.EaseOut;

    /// <summary>
    /// FloatUp and Static labels grow from scoreScaleMin to scoreScaleMax. The flying styles
    /// instead start at scoreScaleMax and shrink to 1.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float scoreScaleMin = 1f;

    [FoldoutGroup ("Animation")]
    public float scoreScaleMax = 3f;

    /// <summary>
    /// Length of the scale animation in FloatUp, in FlyToScore with a source position, and in
    /// FlyToScoreDelayed. The other styles use scoreAnimTime or a fixed 0.3 s.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float scoreScaleTime = 1f;

    /// <summary>
    /// Fade-in length of every score label.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float scoreFadeTime = 0.3f;

    /// <summary>
    /// Duration of each label's main move. In FloatUp and Static the fade-out is also scheduled
    /// from it.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float scoreAnimTime = 1.0f;

    /// <summary>
    /// Used only by FloatThenFly. The move waits this much longer than the scale and fade-in, so
    /// the label appears in place before flying.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float scoreAnimFloatDelay = 0.3f;

    /// <summary>
    /// Multiplies the sideways gap beside the score and the 30-unit final slide. With 1 the label
    /// lands right of the target point and slides 30 units left; with -1 both directions flip.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float scoreOffsetSide = 1.0f;

    /// <summary>
    /// FloatUp rises a random distance between these two values. A random value of 0.5 gives 150
    /// with the defaults.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float scoreFloatDistMin = 100f;

    [FoldoutGroup ("Animation")]
    public float scoreFloatDistMax = 200f;

    /// <summary>
    /// The x and y of each vector are the Random.Range bounds for the first hop in
    /// FlyToScoreDelayed: sideways from scoreFloatSide, upward from scoreFloatVert.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public Vector2 scoreFloatSide = new Vector2 (-50f, 50f);

    [FoldoutGroup ("Animation")]
    public Vector2 scoreFloatVert = new Vector2 (75f, 125f);

    [FoldoutGroup ("Animation")]
    public Anims.Modes scoreFloatMode = Anims.Modes.EaseOut;

    /// <summary>
    /// Duration of the final slide and fade that all flying styles share after reaching the score.
    /// </summary>
    private static float scoreAnimSlideTime = 0.5f;

    /// <summary>
    /// Random range of the sideways gap beside the score. FlyToMid uses only the minimum.
    /// </summary>
    private static float scoreSideOffsetMin = 75f;

    private static float scoreSideOffsetMax = 120f;

    [Title ("Timer")]
    [FoldoutGroup ("Animation")]
    public float clockAnimDist = 1.5f;

    /// <summary>
    /// Vertical position of the time effect as a fraction of its parent's height. -0.25 with an
    /// 800-unit-high parent gives a local y of -200.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float clockAnimOffsetY = -0.25f;

    /// <summary>
    /// Scale the timer text is pulsed to on each warning before it springs back to 1.
    /// </summary>
    private static float timeScaleMax = 1.5f;

    /// <summary>
    /// Timing of spawnTimeEffect: slide in over clockAnimTimeIn, hold for clockAnimDelay, then
    /// slide out over clockAnimTimeOut while fading and shrinking during its second half. The scale
    /// constants bound the grow and shrink.
    /// </summary>
    protected static float clockAnimTimeIn = 1.0f;
    protected static float clockAnimTimeOut = 0.5f;
    protected static float clockAnimDelay = 0.5f;
    protected static float clockAnimScaleMin = 0.75f;
    protected static float clockAnimScaleMax = 1.5f;

    /// <summary>
    /// spawnInfoEffect grows from infoAnimScaleMin to infoAnimScaleMax over 0.25 s on arrival and
    /// shrinks back before leaving.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float infoAnimScaleMin = 0.75f;

    [FoldoutGroup ("Animation")]
    public float infoAnimScaleMax = 1.5f;

    /// <summary>
    /// Minimum spacing between effects that share lastInfoEffectTime. If the last one was queued to
    /// start at 10.0 and a new call comes at 10.5, the gap is 0.5, so the new effect waits 0.833
    /// and lastInfoEffectTime becomes 11.333. A third call, also at 10.5, finds a gap of -0.833 and
    /// waits 2.166.
    /// </summary>
    protected static float minInfoEffectTime = 1.333f;

    /// <summary>
    /// Vertical position of info effects as a fraction of parent height, like clockAnimOffsetY. The
    /// statics below set the slide timing and the horizontal distance in label widths.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float infoAnimOffsetY = -0.333f;
    private static float infoAnimTimeIn = 1.0f;
    private static float infoAnimTimeOut = 0.5f;
    private static float infoAnimDelay = 0.667f;
    private static float infoAnimDist = 1.5f;

    /// <summary>
    /// Vertical position for bonus and sprite effects. The statics below set their slide-in, hold
    /// and slide-out times and their horizontal distance.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float bonusAnimOffsetY = -0.333f;
    private static float bonusAnimTimeIn = 1.0f;
    private static float bonusAnimTimeOut = 0.5f;
    private static float bonusAnimDelay = 0.5f;
    private static float bonusAnimDist = 2f;

    /// <summary>
    /// Grow range of bonus and sprite effects. The maximum is multiplied by the caller's
    /// extraScale.
    /// </summary>
    [FoldoutGroup ("Animation")]
    public float bonusAnimScaleMin = 1.0f;

    [FoldoutGroup ("Animation")]
    public float bonusAnimScaleMax = 1.5f;

    /// <summary>
    /// Number of instances warmup pre-creates for each pooled prefab.
    /// </summary>
    [FoldoutGroup ("Prefabs")]
    public int poolSizeInfo = 4;
    [FoldoutGroup ("Prefabs")]
    public int poolSizeBonusAdd = 4;
    [FoldoutGroup ("Prefabs")]
    public int poolSizeScoreAdd = 8;

    /// <summary>
    /// Optional. Every sound call is skipped when it is null.
    /// </summary>
    [FoldoutGroup ("Refs")]
    public TimerAudioModel audioModel;
    [FoldoutGroup ("Refs")]
    public Text pointer;
    /// <summary>
    /// Optional in the timer code, which checks it before each use.
    /// </summary>
    [FoldoutGroup ("Refs")]
    public TMP_Text timer;
    [FoldoutGroup ("Refs")]
    public Image timeIcon;
    [FoldoutGroup ("Refs")]
    public Image timeBG;

    /// <summary>
    /// Must be assigned. The flying styles read its world rect, and the counting code sets its
    /// color without a null check.
    /// </summary>
    [FoldoutGroup ("Refs")]
    public TMP_Text score;
    [FoldoutGroup ("Refs")]
    public Image scoreIcon;
    [FoldoutGroup ("Refs")]
    public Image scoreBG;

    /// <summary>
    /// infoPrefab, scoreAddPrefab and bonusAddPrefab need a TMP_Text or Text child, because
    /// setText's result is colored and faded directly. bonusAddPrefab also needs an Image child for
    /// its sprite.
    /// </summary>
    [FoldoutGroup ("Prefabs")]
    public GameObject infoPrefab;
    [FoldoutGroup ("Prefabs")]
    public GameObject scoreAddPrefab;
    [FoldoutGroup ("Prefabs")]
    public GameObject bonusAddPrefab;
    [FoldoutGroup ("Prefabs")]
    public GameObject outOfMovesPrefab;
    [FoldoutGroup ("Prefabs")]
    public GameObject timesUpPrefab;
    [FoldoutGroup ("Prefabs")]
    public GameObject warnSecsPrefab;
    [FoldoutGroup ("Prefabs")]
    public GameObject gameCompletePrefab;

    [FoldoutGroup ("Refs")]
    public Text timeBonusLabel;
    [FoldoutGroup ("Refs")]
    public Text timeBonusValue;

    /// <summary>
    /// Enables the round announcement in setStage. setRound announces regardless of this flag.
    /// </summary>
    [FoldoutGroup ("Settings")]
    public bool showStages;
    /// <summary>
    /// Enables the 3, 2, 1 countdown digits over the timer during the last seconds.
    /// </summary>
    [FoldoutGroup ("Settings")]
    public bool showSecondWarnings;

    /// <summary>
    /// When unassigned, setStage skips the label, color and streak work but still runs the round
    /// announcement. stageBG must be assigned whenever this is.
    /// </summary>
    [FoldoutGroup ("Refs")]
    public Text stageLabel;
    [FoldoutGroup ("Refs")]
    public Image stageIcon;
    [FoldoutGroup ("Refs")]
    public Image stageBG;
    /// <summary>
    /// Updated by setStage and setRound and reset to zero in Start. setStage measures its delta
    /// against it.
    /// </summary>
    [FoldoutGroup ("Settings")]
    public int stagesDone;
    /// <summary>
    /// Total count used to turn a stage or round into the announced round number.
    /// </summary>
    [FoldoutGroup ("Settings")]
    public int stagesMax;

    /// <summary>
    /// Switches score colors from green and light red to colorScoreAdd and colorScoreRemove.
    /// </summary>
    [FoldoutGroup ("Colors")]
    public bool customScoreColors;

    /// <summary>
    /// Reused buffers for GetWorldCorners in ClampToWindow. Unity fills them bottom-left, top-left,
    /// top-right, bottom-right, so index 0 is the minimum corner and index 2 the maximum.
    /// </summary>
    private Vector3[] corners1 = new Vector3[4];
    private Vector3[] corners2 = new Vector3[4];

    /// <summary>
    /// Source of every spawned effect object. It is created lazily by Awake or warmup, whichever
    /// runs first.
    /// </summary>
    protected PrefabPool prefabPool;

    /// <summary>
    /// cameraUI turns pooled labels into screen rects and casts the ray for FlyToScore3D. camera3D
    /// projects 3D scene points to the screen.
    /// </summary>
    [FoldoutGroup ("Refs")]
    public Camera cameraUI;
    [FoldoutGroup ("Refs")]
    public Camera camera3D;
    /// <summary>
    /// Parent for spawned effects. Score, info, bonus and sprite effects fall back to this object's
    /// grandparent when it is null; the times-up, out-of-moves and game-complete objects always use
    /// it.
    /// </summary>
    [FoldoutGroup ("Refs")]
    public Transform fxParent;

    /// <summary>
    /// Uses the same lazy guard as warmup, so either one can run first without building a second
    /// pool.
    /// </summary>
    void Awake ()
    {
        if (prefabPool == null) {
            prefabPool = new PrefabPool (this.transform);
        }
    }

    public void setDelegate (ITimerViewDelegate del)
    {
        timeDelegate = del;
    }

    /// <summary>
    /// lastTime is left as it was, so the next setTimer redraws the text only once its minute or
    /// second differs from the last value seen.
    /// </summary>
    public void clearTimer ()
    {
        if (timer != null) {
            timer.text = "-";
        }
    }

    /// <summary>
    /// Virtual so a subclass can warm more prefabs. Calling it again calls prefabPool.warmup again
    /// with the same sizes.
    /// </summary>
    public virtual void warmup ()
    {
        if (prefabPool == null) {
            prefabPool = new PrefabPool (this.transform);
        }
        prefabPool.warmup (infoPrefab, poolSizeInfo);
        prefabPool.warmup (scoreAddPrefab, poolSizeScoreAdd);
        prefabPool.warmup (bonusAddPrefab, poolSizeBonusAdd);
        prefabPool.warmup (outOfMovesPrefab, 1);
        prefabPool.warmup (timesUpPrefab, 1);
        prefabPool.warmup (warnSecsPrefab, 1);

    }

    /// <summary>
    /// Set by hideTimeDisplay. While true, setTimer shows "-" until time drops below timeMax.
    /// </summary>
    private bool timeHidden = false;

    public void hideTimeDisplay ()
    {
        timeHidden = true;
    }

    public void unhideTimeDisplay ()
    {
        timeHidden = false;
    }

    /// <summary>
    /// Takes the remaining seconds and the full duration. Animated calls may raise warnings;
    /// non-animated calls only redraw.
    /// </summary>
    public void setTimer (float time, float timeMax, bool animated = false)
    {
        // Returning here also leaves lastTime untouched, so the first visible call compares
        // against the time seen before hiding.
        if (timeHidden && time >= timeMax && timer != null) {
            timer.text = "-";
            return;
        }

        // Splits both times into whole minutes and seconds: 125.4 gives 2 and 5.
        int lastMins = Mathf.FloorToInt (lastTime / 60.0f);
        int lastSecs = Mathf.FloorToInt (lastTime - lastMins * 60.0f);
        int currentMins = Mathf.FloorToInt (time / 60.0f);
        int currentSecs = Mathf.FloorToInt (time - currentMins * 60.0f);

        // Warnings come from comparing with the previous call, so a call must land inside the 30
        // or 10 second mark for that warning to fire. Jumping from 31.2 to 29.8 passes 30 without
        // one.
        if (animated) {
            bool newMinWarning = false;
            // Zero and negative times raise no warning.
            if (time > 0f) {
                string infoText = string.Empty;
                // A drop in whole minutes announces the minute just entered plus one. 120.2 to
                // 119.9 gives currentMins 1 and "2 minutes left"; 60.1 to 59.9 gives "1 minute
                // left". A jump over several minutes raises a single warning.
                if (lastMins > currentMins) {
                    newMinWarning = true;
                    if (currentMins == 0) {
                        infoText = "1 minute left";
                    } else {
                        infoText = Formatter.commaSep (currentMins + 1) + " minutes left";
                    }
                } else if (currentMins < 1 && currentSecs != lastSecs) {
                    if (currentSecs == 30 || currentSecs == 10) {
                        newMinWarning = true;
                        infoText = Formatter.commaSep (currentSecs, 0) + " seconds left";
                    }
                    // The countdown digits for 3, 2 and 1 depend on neither newMinWarning nor
                    // showMinuteWarnings.
                    if (showSecondWarnings && currentSecs < 4 && currentSecs > 0) {
                        spawnSecondWarnings (currentSecs);
                    }
                }

                if (newMinWarning) {
                    if (audioModel != null) {
                        // The sound is picked from the minute just left. Above one plays the
                        // several-minutes cue, but only with showMinuteWarnings. Exactly one plays
                        // the last-minute cue. Zero means a 30 or 10 second mark, chosen by
                        // currentSecs.
                        if (lastMins > 1) {
                            if (showMinuteWarnings) {
                                audioModel.Play (audioModel.timeWarnMinutes);
                            }
                        } else if (lastMins == 1) {
                            audioModel.Play (audioModel.timeWarnMinute1);
                        } else if (currentSecs >= 30) {
                            audioModel.Play (audioModel.timeWarn30s);
                        } else if (currentSecs <= 10) {
                            audioModel.Play (audioModel.timeWarn10s);
                        }
                    }

                    if (timeDelegate != null) {
                        timeDelegate.warnTime (currentMins, currentSecs);
                    }

                    // Pulses the timer from timeScaleMax back to 1 with a spring over 0.7 s.
                    if (timer != null) {
                        StartCoroutine (Anims.scale (timer.transform, timeScaleMax, scale : 1.0f, time : 0.7f, delay : 0, mode : Anims.Modes.Spring));
                    }

                    // When false, this also hides the 30 and 10 second labels, though their sounds
                    // still play.
                    if (showMinuteWarnings) {
                        spawnTimeEffect (infoText);
                    }
                }
            }
        }

        // Updated on every call that gets past the hidden check, animated or not. A silent call
        // can therefore absorb a boundary that a later animated call would have warned about.
        lastTime = time;

        // Text and color are rebuilt only when a whole minute or second changes, not every frame.
        if (currentMins != lastMins || currentSecs != lastSecs) {
            string str;

            // Seconds are zero-padded, and minutes are dropped below one minute: 125 shows "2:05",
            // 45 shows ":45", 9.7 shows ":09".
            if (currentMins > 0) {
                if (currentSecs >= 10) {
                    str = currentMins.ToString () + ":" + currentSecs.ToString ();
                } else {
                    str = currentMins.ToString () + ":0" + currentSecs.ToString ();
                }
            } else {
                if (currentSecs >= 10) {
                    str = ":" + currentSecs.ToString ();
                } else {
                    str = ":0" + currentSecs.ToString ();
                }
            }
            if (timer != null) {
                timer.text = str;
            }

            // Color follows the fraction of timeMax left. With 120 total, 30 s (0.25) takes
            // colorTimeMid and 20 s (0.167) takes colorTimeMin. It is only reapplied on frames
            // where the text changes.
            if (colorTimer) {
                float ratio = time / timeMax;

                Color warningColor;
                if (ratio < 0.2f) {
                    warningColor = colorTimeMin;
                } else if (ratio < 0.5f) {
                    warningColor = colorTimeMid;
                } else {
                    warningColor = ColorController.textPrimary ();
                }

                if (timer != null) {
                    timer.color = warningColor;
                }
                if (timeIcon != null) {
                    timeIcon.color = warningColor;
                }
            }
        }
    }

    /// <summary>
    /// Prefers a TMP_Text anywhere under go, then a legacy Text. Returns the Graphic it wrote so
    /// callers can color and fade it, or null when neither exists.
    /// </summary>
    protected Graphic setText (GameObject go, string str)
    {
        TMP_Text comp = go.GetComponentInChildren<TMP_Text> ();
        if (comp != null) {
            comp.text = str;
            return comp;
        }
        Text comp2 = go.GetComponentInChildren<Text> ();
        if (comp2 != null) {
            comp2.text = str;
            return comp2;
        }

        return null;
    }


    /// <summary>
    /// Shows one countdown digit at the timer. It fades in over 0.2 s and, after a 0.5 s hold, out
    /// over 0.3 s, while springing up from zero scale and dropping 70 units in 0.3 s.
    /// </summary>
    public void spawnSecondWarnings (int secs)
    {
        GameObject warnSecs = prefabPool.getInstance (warnSecsPrefab);
        if (warnSecs != null) {
            setText (warnSecs, Formatter.commaSep (secs));

            Vector3 animOffset = new Vector3 (0f, 0f);
            Vector3 animOffset2 = new Vector3 (0f, -70f);
            Transform xform = warnSecs.transform;
            // Without a timer, the digit animates from wherever the instance already is.
            if (timer != null) {
                xform.position = timer.transform.position;
            }
            Vector3 startPos = xform.position + animOffset;
            Vector3 midPos = xform.position + animOffset2;

            float fadeInTime = 0.2f;

            float fadeOutTime = 0.3f;
            float delay = 0.5f;

            StartCoroutine (Anims.fadeIn (warnSecs, fadeInTime, 0.0f, Anims.Modes.EaseInOut, delegate {
                StartCoroutine (Anims.fadeOut (warnSecs, fadeOutTime, delay, Anims.Modes.EaseInOut));
            }));

            float scaleTime = 0.7f;

            StartCoroutine (Anims.scale (xform, 0f, 1.0f, scaleTime, 0f, Anims.Modes.Spring, null, null));
            StartCoroutine (Anims.move (xform, startPos, midPos, 0.3f, 0f, Anims.Modes.EaseOut, null));
        }
    }

    /// <summary>
    /// With colorFrame, only the background takes the color; otherwise only the timer text and icon
    /// do. timeBG must be assigned for the first case.
    /// </summary>
    public void setTimerColor (Color color, bool colorFrame)
    {
        if (colorFrame) {
            timeBG.color = color;
        } else {
            if (timer != null) {
                timer.color = color;
            }
            if (timeIcon != null) {
                timeIcon.color = color;
            }
        }
    }

    /// <summary>
    /// Resets stage and score state to zero so counting starts from a clean target. Virtual for
    /// subclasses.
    /// </summary>
    protected virtual void Start ()
    {
        stagesDone = 0;
        displayScore = 0f;
        currentScore = 0f;
        collectTarget = 0f;
        if (stageLabel != null) {
            stageLabel.text = "-";
        }
        SetScoreText ("0");
    }

    /// <summary>
    /// Drives score counting only while a count is in progress.
    /// </summary>
    void Update ()
    {
        if (collecting) {
            updateScoreCollection ();
        }
    }

    /// <summary>
    /// delta is measured against stagesDone before it is overwritten, so passing the same stage
    /// twice spawns no streak label.
    /// </summary>
    public void setStage (int newStage, bool animated, Vector3 atPos, float delay = 0f)
    {
        int delta = newStage - stagesDone;

        stagesDone = newStage;

        if (stageLabel != null) {
            // A negative stage hides the label and its background. Zero or more shows them with
            // the number.
            if (newStage < 0) {
                stageBG.gameObject.Deactivate ();
                stageLabel.gameObject.Deactivate ();                
            } else {
                stageBG.gameObject.Activate ();
                stageLabel.gameObject.Activate ();
                stageLabel.text = stagesDone.ToString ();
            }

            if (colorStage && newStage > 0) {
                stageLabel.color = Colors.green ();
                if (stageIcon != null) {
                    stageIcon.color = Colors.green ();
                }
            } else {
                stageLabel.color = ColorController.textPrimary ();
                if (stageIcon != null) {
                    stageIcon.color = stageLabel.color;
                }
            }

            // spawnStageDeltaEffect shows "Streak" with stage plus one, not the delta.
            if (animated && delta != 0) {
                spawnStageDeltaEffect (delta, newStage, atPos);
            }
        }

        // Here newStage counts stages left. With stagesMax 5, newStage 5 announces "Round 1", 3
        // announces "Round 3", and 1 or less "Final Round". Color -1 keeps the prefab's own text
        // color.
        if (animated && showStages) {
            StartCoroutine (Anims.delay (delay, delegate () {
                if (newStage <= 1) {
                    spawnInfoEffect ("Final Round");
                } else {
                    spawnInfoEffect ("Round " + (stagesMax - newStage + 1).ToString (), -1);
                }
            }));
        }
    }

    /// <summary>
    /// Unlike setStage, the label shows rounds left and visibility and colors are untouched. With
    /// stagesMax 5, round 2 shows "3" and announces "Round 3"; once one or no round remains it
    /// announces "Final Round".
    /// </summary>
    public virtual void setRound (int round, bool animated, float delay = 0f)
    {
        int turns = stagesMax - round;
        stagesDone = round;

        if (stageLabel != null) {
            stageLabel.text = turns.ToString ();
        }

        if (animated) {
            StartCoroutine (Anims.delay (delay, delegate () {
                if (turns <= 1) {
                    spawnInfoEffect ("Final Round");
                } else {
                    spawnInfoEffect ("Round " + (round + 1).ToString (), -1);
                }
            }));
        }
    }

    /// <summary>
    /// Vector3.zero marks "no source position". Styles that check for it start the label at the
    /// score instead.
    /// </summary>
    public float setScore (float newScore, bool animated, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {
        return setScore (newScore, animated, Vector3.zero, style);
    }

    /// <summary>
    /// Changes below Mathf.Epsilon are ignored and return 0. Otherwise the method returns the
    /// difference: 100 to 250 gives 150.
    /// </summary>
    public float setScore (float newScore, bool animated, Vector3 atPos, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {

        if (Mathf.Abs (currentScore - newScore) < Mathf.Epsilon) {
            return 0.0f;
        }

        float delta = newScore - currentScore;

        // When animated, currentScore jumps at once, while startCollecting adds delta to
        // collectTarget so the display counts on from where it is, even mid-count.
        if (animated) {
            startCollecting (delta);
            spawnScoreDeltaEffect (delta, atPos, style);
            currentScore = newScore;
        } else {
            // When instant, all three values match. collectTarget must be set before
            // stopCollecting, which copies it into displayScore.
            currentScore = newScore;
            displayScore = newScore;
            collectTarget = newScore;
            SetScoreText (Formatter.commaSep (Mathf.RoundToInt (displayScore)));
            stopCollecting ();
        }

        return delta;
    }

    /// <summary>
    /// The single place the score string reaches the screen, so a subclass can override how it is
    /// shown.
    /// </summary>
    protected virtual void SetScoreText (string text)
    {
        if (score != null) {
            score.text = text;
        }
    }

    /// <summary>
    /// Positive deltas get a "+" and Formatter.commaSep. Zero and negative deltas use plain
    /// ToString, whose minus sign comes from the number (-42.4 shows "-42"), and they take the
    /// remove color.
    /// </summary>
    protected void spawnScoreDeltaEffect (float delta, Vector3 fromPos, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {
        string deltaStr;
        Color color;
        if (delta > 0.0f) {
            deltaStr = "+" + Formatter.commaSep (Mathf.RoundToInt (delta));
            if (customScoreColors) {
				color = this.colorScoreAdd;
            } else {
				color = Colors.green ();
            }
        } else {
            deltaStr = Mathf.RoundToInt (delta).ToString ();
            if (customScoreColors) {
				color = this.colorScoreRemove;
            } else {
				color = Colors.redLt ();
            }
        }
        spawnDeltaEffect (deltaStr, color, fromPos, style);
    }

    /// <summary>
    /// Virtual hook; here it behaves the same as FloatUp.
    /// </summary>
    protected virtual void animateDeltaEffectFloatDown (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
		this.animateDeltaEffectFloatUp (go, got, delay, fromPos);
    }

	/// <summary>
	/// Grows from scoreScaleMin to scoreScaleMax while rising a random scoreFloatDistMin to
	/// scoreFloatDistMax above fromPos, then fades out over 0.2 s and deactivates.
	/// </summary>
	protected void animateDeltaEffectFloatUp (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
        Vector3 deltaOffset = fromPos;
        Vector3 endOffset = deltaOffset;
        endOffset += Vector3.up * Mathf.Lerp (scoreFloatDistMin, scoreFloatDistMax, UnityEngine.Random.value);

        StartCoroutine (Anims.scale (go.transform, scoreScaleMin, scoreScaleMax, scoreScaleTime, delay, scoreScaleMode));
        StartCoroutine (Anims.move (go.transform, deltaOffset, endOffset, scoreAnimTime, delay, scoreFloatMode));
        StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut, delegate {
            // The fade-out waits so that it ends around scoreAnimTime after the label appears.
            StartCoroutine (Anims.fadeOut (got, 0.2f, scoreAnimTime - 0.3f, Anims.Modes.EaseIn, delegate {
                go.SetActive (false);
            }));
        }));
    }

    /// <summary>
    /// Virtual hook; here it behaves the same as Static.
    /// </summary>
    protected virtual void animateDeltaEffectStaticSpring (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
		this.animateDeltaEffectStatic (go, got, delay, fromPos);
    }

	/// <summary>
	/// Like FloatUp, but it drifts only 0 to 10 units up and scales over scoreAnimTime, so the
	/// label stays almost in place.
	/// </summary>
	protected void animateDeltaEffectStatic (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
        Vector3 deltaOffset = fromPos;
        Vector3 endOffset = deltaOffset;
        endOffset += Vector3.up * Mathf.Lerp (0, 10f, UnityEngine.Random.value);

        Anims.Modes mode = Anims.Modes.EaseOut;

        StartCoroutine (Anims.scale (go.transform, scoreScaleMin, scoreScaleMax, scoreAnimTime, delay, scoreScaleMode));
        StartCoroutine (Anims.move (go.transform, deltaOffset, endOffset, scoreAnimTime, delay, mode));
        StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut, delegate {
            StartCoroutine (Anims.fadeOut (got, 0.2f, scoreAnimTime - 0.3f, Anims.Modes.EaseIn, delegate {
                go.SetActive (false);
            }));
        }));
    }

    /// <summary>
    /// The target is 75% of the way from the score's left edge to its center, jittered ±10
    /// vertically and pushed sideways. A rect from x 100 to 300 gives 175; adding 75 to 120 with
    /// scoreOffsetSide 1 gives 250 to 295, and the final slide ends at 220 to 265.
    /// </summary>
    protected void animateDeltaEffectFloatFly (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
		Vector3 deltaOffset;
		Anims.Modes mode;
        Rect scoreWorldRect = score.transform.worldRect ();
        deltaOffset = fromPos;
        Vector3 endOffset = new Vector3 (Mathf.Lerp (scoreWorldRect.xMin, scoreWorldRect.center.x, 0.75f), scoreWorldRect.center.y, 0f);
        endOffset += (Vector3.up) * Mathf.Lerp (-10f, 10f, UnityEngine.Random.value);
        endOffset += Vector3.right * scoreOffsetSide * Mathf.Lerp (scoreSideOffsetMin, scoreSideOffsetMax, UnityEngine.Random.value);
        mode = Anims.Modes.EaseOut;
        Vector3 endOffset2 = endOffset - Vector3.right * 30f * scoreOffsetSide;

        StartCoroutine (Anims.scale (go.transform, scoreScaleMax, 1.0f, scoreAnimTime, delay, Anims.Modes.EaseOut));
        StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

        // Only the move waits the extra scoreAnimFloatDelay, so the label scales and fades in in
        // place first.
        StartCoroutine (Anims.move (go.transform, deltaOffset, endOffset, scoreAnimTime, delay + scoreAnimFloatDelay, mode, delegate
        {
            StartCoroutine (Anims.move (go.transform, endOffset, endOffset2, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
            StartCoroutine (Anims.fadeOut (got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, delegate {
                go.SetActive (false);
            }));
        }));
    }

	/// <summary>
	/// Without a source position the label starts at the jittered score center; with one, the
	/// jitter goes to the end point instead. Either way it lands scoreSideOffsetMin times
	/// scoreOffsetSide right of center, then slides back 30 units and fades.
	/// </summary>
	protected void animateDeltaEffectFloatMid (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
		Vector3 deltaOffset;
		Anims.Modes mode;
        Rect scoreWorldRect = score.transform.worldRect ();
        Vector3 endOffset = scoreWorldRect.center;

        if (fromPos.sqrMagnitude <= Mathf.Epsilon) {
            deltaOffset = scoreWorldRect.center;
            deltaOffset += (Vector3.up) * Mathf.Lerp (-10f, 10f, UnityEngine.Random.value);
        } else {
            deltaOffset = fromPos;
            endOffset += (Vector3.up) * Mathf.Lerp (-10f, 10f, UnityEngine.Random.value);
        }
        endOffset += Vector3.right * scoreOffsetSide * scoreSideOffsetMin;
        mode = Anims.Modes.EaseOut;
        Vector3 endOffset2 = endOffset - Vector3.right * 30f * scoreOffsetSide;

        StartCoroutine (Anims.scale (go.transform, scoreScaleMax, 1.0f, scoreAnimTime, delay, scoreScaleMode));
        StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

        StartCoroutine (Anims.move (go.transform, deltaOffset, endOffset, scoreAnimTime, delay, mode, delegate
        {
            StartCoroutine (Anims.move (go.transform, endOffset, endOffset2, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
            StartCoroutine (Anims.fadeOut (got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, delegate {
                go.SetActive (false);
            }));
        }));
    }

    /// <summary>
    /// Returns the shift that pulls wsRect back inside fitInsidePanel. min_delta is how far its
    /// bottom-left corner sits left of or below the panel's; max_delta is how far its top-right
    /// corner sticks past. A panel spanning x 0 to 1000 and a label spanning -20 to 80 give +20. A
    /// label wider than the panel gets both terms, which partly cancel.
    /// </summary>
    private Vector3 ClampToWindow (RectTransform fitInsidePanel, RectTransform wsRect)
    {
        wsRect.GetWorldCorners (corners1);
        fitInsidePanel.GetWorldCorners (corners2);

        Vector3 min_delta = Vector3.Max (corners2 [0] - corners1 [0], Vector3.zero);
        Vector3 max_delta = Vector3.Max (corners1 [2] - corners2 [2], Vector3.zero);

        return min_delta - max_delta;
    }

    /// <summary>
    /// With a source position, the label flies from it toward the score target like FloatThenFly.
    /// With none, it pops at the score center, slides right, then sinks while fading.
    /// </summary>
    protected void animateDeltaEffectFlyToScore (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
        Vector3 deltaOffset;
        Vector3 endOffset;
        Anims.Modes mode;
        Rect scoreWorldRect = score.transform.worldRect ();

        if (fromPos.sqrMagnitude > Mathf.Epsilon) {
            deltaOffset = fromPos;
            endOffset = new Vector3 (Mathf.Lerp (scoreWorldRect.xMin, scoreWorldRect.center.x, 0.75f), scoreWorldRect.center.y, 0f);
            endOffset += (Vector3.up) * Mathf.Lerp (-10f, 10f, UnityEngine.Random.value);
            endOffset += Vector3.right * scoreOffsetSide * Mathf.Lerp (scoreSideOffsetMin, scoreSideOffsetMax, UnityEngine.Random.value);
            mode = Anims.Modes.EaseOut;

            // Both endpoints are clamped by moving the object to each in turn and measuring it,
            // with scale reset to one first so a leftover scale does not enlarge the rect. The
            // object ends at the corrected start. Only RectTransforms under a SmartCanvas are
            // clamped.
            SmartCanvas smCanvas = go.GetComponentInParent<SmartCanvas> ();
            if (go.transform is RectTransform && smCanvas != null) {
                go.transform.localScale = Vector3.one;
                go.transform.position = deltaOffset;
                Vector3 d = ClampToWindow (smCanvas.transform as RectTransform, go.transform as RectTransform);
                deltaOffset += d;
                go.transform.position = endOffset;
                Vector3 d2 = ClampToWindow (smCanvas.transform as RectTransform, go.transform as RectTransform);
                endOffset += d2;
                go.transform.position = deltaOffset;
            }

            Vector3 endOffset2 = endOffset - Vector3.right * 30f * scoreOffsetSide;

            StartCoroutine (Anims.scale (go.transform, scoreScaleMax, 1.0f, scoreScaleTime, delay, scoreScaleMode));
            StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut));

            StartCoroutine (Anims.move (go.transform, deltaOffset, endOffset, scoreAnimTime, delay, mode, delegate
            {
                StartCoroutine (Anims.move (go.transform, endOffset, endOffset2, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
                StartCoroutine (Anims.fadeOut (got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, delegate {
                    go.SetActive (false);
                }));
            }));
            return;
        }
        // No-position path: slide right by 70% to 100% of the score's width in 0.3 s, clamped to
        // the canvas, then fall three score heights over scoreAnimTime while fading.
        deltaOffset = scoreWorldRect.center;
        deltaOffset += (Vector3.up) * Mathf.Lerp (-10f, 10f, UnityEngine.Random.value);

        Vector3 slideRight = deltaOffset + Vector3.right * Mathf.Lerp (scoreWorldRect.width * 0.7f, scoreWorldRect.width, UnityEngine.Random.value);

        SmartCanvas smCanvas2 = go.GetComponentInParent<SmartCanvas> ();
        if (go.transform is RectTransform && smCanvas2 != null) {
            go.transform.localScale = Vector3.one;
            go.transform.position = slideRight;
            Vector3 d = ClampToWindow (smCanvas2.transform as RectTransform, go.transform as RectTransform);
            slideRight += d;

            go.transform.position = deltaOffset;
        }

        endOffset = slideRight;
        endOffset += Vector3.down * scoreWorldRect.height * 3f;
        mode = Anims.Modes.EaseOut;
        StartCoroutine (Anims.scale (go.transform, scoreScaleMax, 1.0f, 0.3f, delay, scoreScaleMode));
        StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut));
        StartCoroutine (Anims.move (go.transform, deltaOffset, slideRight, 0.3f, delay, mode, delegate
        {
            StartCoroutine (Anims.fadeOut (got, scoreAnimTime, 0.05f, Anims.Modes.EaseInOut, delegate {
                go.SetActive (false);
            }));
            StartCoroutine (Anims.move (go.transform, slideRight, endOffset, scoreAnimTime, 0.0f, Anims.Modes.Linear));
        }));
    }

    /// <summary>
    /// Moves in two hops: first a random offset from fromPos set by scoreFloatSide and
    /// scoreFloatVert, then to the score target. The second move also receives delay, so that wait
    /// happens twice. With no source position it falls back to FlyToScore's no-position path.
    /// </summary>
    protected void animateDeltaEffectFlyToScoreDelayed (GameObject go, Graphic got, float delay, Vector3 fromPos)
    {
        if (fromPos.sqrMagnitude > Mathf.Epsilon) {
            StartCoroutine (Anims.scale (go.transform, scoreScaleMax, 1.0f, scoreScaleTime, delay, scoreScaleMode));
            StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut));
            Rect scoreWorldRect = score.transform.worldRect ();
            Vector3 deltaOffset = fromPos;
            Vector3 end1 = deltaOffset + new Vector3 (UnityEngine.Random.Range (scoreFloatSide.x, scoreFloatSide.y), UnityEngine.Random.Range (scoreFloatVert.x, scoreFloatVert.y), 0);
            Vector3 end2 = new Vector3 (Mathf.Lerp (scoreWorldRect.xMin, scoreWorldRect.center.x, 0.75f), scoreWorldRect.center.y, 0f);
            end2 += (Vector3.up) * Mathf.Lerp (-10f, 10f, UnityEngine.Random.value);
            end2 += Vector3.right * scoreOffsetSide * Mathf.Lerp (scoreSideOffsetMin, scoreSideOffsetMax, UnityEngine.Random.value);
            Anims.Modes mode = Anims.Modes.EaseOut;
            Vector3 end3 = end2 - Vector3.right * 30f * scoreOffsetSide;
            StartCoroutine (Anims.move (go.transform, deltaOffset, end1, scoreAnimTime, delay, mode, delegate
            {
                StartCoroutine (Anims.move (go.transform, end1, end2, scoreAnimTime, delay, mode, delegate
                {
                    StartCoroutine (Anims.move (go.transform, end2, end3, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
                    StartCoroutine (Anims.fadeOut (got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, delegate {
                        go.SetActive (false);
                    }));
                }));
            }));
            return;
        }
        animateDeltaEffectFlyToScore (go, got, delay, fromPos);
    }

    /// <summary>
    /// fromPos3D is a point in the 3D scene. camera3D turns it into a screen point, and a ray from
    /// cameraUI is cut against a plane through the score facing -z, which puts the start at the
    /// score's depth.
    /// </summary>
    protected void animateDeltaEffectFlyToScore3D (GameObject go, Graphic got, float delay, Vector3 fromPos3D)
    {
        Vector3 deltaOffset;
        Vector3 endOffset;
        Anims.Modes mode;
        Rect scoreWorldRect = score.transform.worldRect ();
        Vector3 fromCenter = score.transform.position;

        Vector3 fromPos = camera3D.WorldToScreenPoint (fromPos3D);
        Ray ray = cameraUI.ScreenPointToRay (fromPos);
        Plane plane = new Plane (Vector3.back, fromCenter);
        float t = 0.0f;
        if (plane.Raycast (ray, out t)) {
            deltaOffset = ray.GetPoint (t);
        } else {
            deltaOffset = cameraUI.ScreenToWorldPoint (fromPos);
        }
        endOffset = new Vector3 (Mathf.Lerp (scoreWorldRect.xMin, scoreWorldRect.center.x, 0.75f), scoreWorldRect.center.y, 0f);
        endOffset += (Vector3.up) * Mathf.Lerp (-10f, 10f, UnityEngine.Random.value);
        endOffset += Vector3.right * scoreOffsetSide * Mathf.Lerp (scoreSideOffsetMin, scoreSideOffsetMax, UnityEngine.Random.value);
        mode = Anims.Modes.EaseOut;
        Vector3 endOffset2 = endOffset - Vector3.right * 30f * scoreOffsetSide;
        StartCoroutine (Anims.scale (go.transform, scoreScaleMax, 1.0f, scoreAnimTime, delay, scoreScaleMode));
        StartCoroutine (Anims.fadeIn (got, scoreFadeTime, delay, Anims.Modes.EaseInOut));
        StartCoroutine (Anims.move (go.transform, deltaOffset, endOffset, scoreAnimTime, delay, mode, delegate
        {
            StartCoroutine (Anims.move (go.transform, endOffset, endOffset2, scoreAnimSlideTime, 0.0f, Anims.Modes.Linear));
            StartCoroutine (Anims.fadeOut (got, scoreAnimSlideTime, 0.05f, Anims.Modes.EaseIn, delegate {
                go.SetActive (false);
            }));
        }));
    }

    /// <summary>
    /// Puts a pooled label under fxParent, or under the grandparent when fxParent is null, keeping
    /// local values and then resetting scale and position.
    /// </summary>
    protected GameObject spawnScoreAdd ()
    {
        GameObject scoreAdd = prefabPool.getInstance (scoreAddPrefab);

        Transform xform = scoreAdd.transform;
        xform.SetAsLastSibling ();
        xform.SetParent (fxParent != null ? fxParent : transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        return scoreAdd;
    }

    /// <summary>
    /// The label gets its text and color before the style runs. Tools.getDelayTime updates
    /// lastEffectTime through ref, so labels spawned in a burst start staggered.
    /// </summary>
    protected void spawnDeltaEffect (string content, Color color, Vector3 fromPos, ScoreDeltaStyle style = ScoreDeltaStyle.Default)
    {
        DeviceMonitor.highFPS ();

        GameObject scoreAdd = spawnScoreAdd ();
        Graphic got = setText (scoreAdd, content);
        got.color = color;

        float delay = Tools.getDelayTime (ref lastEffectTime, minEffectTime);
        // Default resolves to scoreStyleDefault. Anything without a case, FlyToScore included,
        // uses animateDeltaEffectFlyToScore.
        switch (style == ScoreDeltaStyle.Default ? scoreStyleDefault : style) {
        case ScoreDeltaStyle.FloatUp:
            animateDeltaEffectFloatUp (scoreAdd, got, delay, fromPos);
            break;
        case ScoreDeltaStyle.Static:
            animateDeltaEffectStatic (scoreAdd, got, delay, fromPos);
            break;
        case ScoreDeltaStyle.FloatThenFly:
            animateDeltaEffectFloatFly (scoreAdd, got, delay, fromPos);
            break;
        case ScoreDeltaStyle.FlyToMid:
            animateDeltaEffectFloatMid (scoreAdd, got, delay, fromPos);
            break;
        case ScoreDeltaStyle.FlyToScore3D:
            animateDeltaEffectFlyToScore3D (scoreAdd, got, delay, fromPos);
            break;
        case ScoreDeltaStyle.FlyToScoreDelayed:
            animateDeltaEffectFlyToScoreDelayed (scoreAdd, got, delay, fromPos);
            break;
        case ScoreDeltaStyle.StaticSpring:
            animateDeltaEffectStaticSpring(scoreAdd, got, delay, fromPos);
            break;
        case ScoreDeltaStyle.FloatDown:
            animateDeltaEffectFloatDown(scoreAdd, got, delay, fromPos);
            break;
        default:
            animateDeltaEffectFlyToScore (scoreAdd, got, delay, fromPos);
            break;
        }
    }

    /// <summary>
    /// Queues behind earlier info effects (see minInfoEffectTime). It then slides a text label in
    /// from the left on a tight spring, holds, and slides out to the mirror point on the right.
    /// </summary>
    protected virtual void spawnTimeEffect (string text)
    {
        DeviceMonitor.highFPS ();

        float delay = 0.0f;
        float time = Time.timeSinceLevelLoad - this.lastInfoEffectTime;
        this.lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > time) {
            delay = minInfoEffectTime - time;
        }
        this.lastInfoEffectTime += delay;

        GameObject go = spawnScoreAdd ();
        Transform xform = go.transform;
        Graphic got = setText (go, text);
        got.color = ColorController.textPrimary ();

        // The parent must be a RectTransform. y is the parent's height times clockAnimOffsetY plus
        // clockAnimOffsetYPos, and x reaches clockAnimDist label widths from center on each side.
        Rect parentWorld = ((RectTransform)xform.parent).rect;
        Rect rect = xform.screenRect (this.cameraUI);
        Vector3 ptS = new Vector3 (-clockAnimDist * rect.width, (parentWorld.height * clockAnimOffsetY) + clockAnimOffsetYPos, 0);
        Vector3 ptM = new Vector3 (0, (parentWorld.height * clockAnimOffsetY) + clockAnimOffsetYPos, 0);
        Vector3 ptE = new Vector3 (-ptS.x, (parentWorld.height * clockAnimOffsetY) + clockAnimOffsetYPos, 0);

        StartCoroutine (Anims.fadeIn (got, 0.25f, delay, Anims.Modes.EaseInOut));
        StartCoroutine (Anims.scale (xform, clockAnimScaleMin, clockAnimScaleMax, 0.25f, delay, Anims.Modes.EaseOut));

        StartCoroutine (Anims.localMove (xform, ptS, ptM, time : clockAnimTimeIn, delay : delay, mode : Anims.Modes.SpringTight, onDone: delegate {
            DeviceMonitor.highFPS ();
            // With the defaults, the fade waits 0.5 + 0.25 = 0.75 s and lasts 0.25 s. It and the
            // shrink end at 1.0 s, together with the 0.5 s move that starts after the 0.5 s hold.
            float delayFade = clockAnimDelay + clockAnimTimeOut * 0.5f;
            StartCoroutine (Anims.fadeOut (got, clockAnimTimeOut * 0.5f, delayFade, Anims.Modes.EaseIn));

            StartCoroutine (Anims.scale (rectTransform : xform, scaleMin : clockAnimScaleMax, scaleMax: clockAnimScaleMin, time : clockAnimTimeOut * 0.5f, delay : delayFade, mode : Anims.Modes.EaseIn));
            StartCoroutine (Anims.localMove (xform, ptM, ptE, time : clockAnimTimeOut, delay : clockAnimDelay, mode : Anims.Modes.EaseIn, onDone: delegate {
                go.SetActive (false);
            })); }));
    }

    /// <summary>
    /// Uses the same queue and slide as spawnTimeEffect, with infoPrefab and the info settings.
    /// </summary>
    public void spawnInfoEffect (string text, int color = 0)
    {
        DeviceMonitor.highFPS ();

        float delay = 0f;
        float time = Time.timeSinceLevelLoad - lastInfoEffectTime;
        lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > time) {
            delay = minInfoEffectTime - time;
        }
        lastInfoEffectTime += delay;

        GameObject go = prefabPool.getInstance (infoPrefab);
        Transform xform = go.transform;
        xform.SetParent (fxParent != null ? fxParent : transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        Graphic got = setText (go, text);

        // Color 1 takes hue 0 with Colors.randomSat and Colors.randomVal, 0 gives white, -1 keeps
        // the prefab's color, and anything else gives green.
        switch (color) {
        case 1:
                got.color = Color.HSVToRGB (0f, Colors.randomSat, Colors.randomVal);
            break;
        case 0:
                got.color = Colors.white ();
            break;
        case -1:
            break;
        default:
                got.color = Colors.green ();
            break;
        }

        Rect parentWorld = ((RectTransform)xform.parent).rect;
        Rect rect = xform.screenRect (cameraUI);
        Vector3 ptS = new Vector3 (-infoAnimDist * rect.width, (parentWorld.height * infoAnimOffsetY) + infoAnimOffsetYPos, 0);
        Vector3 ptM = new Vector3 (0, (parentWorld.height * infoAnimOffsetY) + infoAnimOffsetYPos, 0);
        Vector3 ptE = new Vector3 (-ptS.x, (parentWorld.height * infoAnimOffsetY) + infoAnimOffsetYPos, 0);

        StartCoroutine (Anims.fadeIn (got, 0.25f, delay, Anims.Modes.EaseInOut));
        StartCoroutine (Anims.scale (xform, infoAnimScaleMin, infoAnimScaleMax, 0.25f, delay, Anims.Modes.EaseOut));
        StartCoroutine (Anims.localMove (xform, ptS, ptM, time : infoAnimTimeIn, delay : delay, mode : Anims.Modes.SpringTight, onDone: delegate {
            DeviceMonitor.highFPS ();
            // The fade waits 0.667 + 0.25 = 0.917 s and lasts 0.25 s, ending at 1.167 s together
            // with the slide out.
            float delayFade = infoAnimDelay + infoAnimTimeOut * 0.5f;
            StartCoroutine (Anims.fadeOut (got, infoAnimTimeOut * 0.5f, delayFade, Anims.Modes.EaseIn));
            StartCoroutine (Anims.scale (xform, infoAnimScaleMax, infoAnimScaleMin, infoAnimTimeOut * 0.5f, delayFade, Anims.Modes.EaseIn));
            StartCoroutine (Anims.localMove (xform, ptM, ptE, time : infoAnimTimeOut, delay : infoAnimDelay, mode : Anims.Modes.EaseIn, onDone: delegate {
                go.SetActive (false);
            })); }));
    }

    /// <summary>
    /// currentScore changes now, but the delta label and counting start only when the bonus effect
    /// calls back, after its slide-in and bonusAnimDelay. The delta is captured for that callback.
    /// </summary>
    public void setScoreWithBonus (float newScore, int bonusIndex, bool combo = true, float extraScale = 1.0f)
    {

        if (Mathf.Abs (currentScore - newScore) < Mathf.Epsilon) {
            return;
        }

        float delta = newScore - currentScore;
        spawnBonusEffect (delta, bonusIndex, combo, extraScale, delegate(Vector3 pos)
        {
            spawnScoreDeltaEffect (delta, pos);
            startCollecting (delta);
        });
        currentScore = newScore;
    }

    /// <summary>
    /// Shows a delta label at pos and counts it into the display. currentScore is not changed.
    /// </summary>
    public void collectScoreDelta (Vector3 pos, float delta)
    {

        if (Mathf.Abs (delta) < Mathf.Epsilon) {
            return;
        }

        spawnScoreDeltaEffect (delta, pos);
        startCollecting (delta);
    }

    /// <summary>
    /// Shows a bonus card with "+delta" text and a sprite chosen by bonusIndex. After sliding in
    /// and holding, it hands its text's world position to onDone, so the score label starts where
    /// the card fades.
    /// </summary>
    public void spawnBonusEffect (float delta, int bonusIndex, bool combo, float extraScale, Action<Vector3> onDone)
    {
        DeviceMonitor.highFPS ();

        float delay = 0f;
        float time = Time.timeSinceLevelLoad - lastInfoEffectTime;
        lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > time) {
            delay = minInfoEffectTime - time;
        }
        lastInfoEffectTime += delay;

        GameObject go = prefabPool.getInstance (bonusAddPrefab);
        Transform xform = go.transform;
        xform.SetParent (fxParent != null ? fxParent : transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        string deltaStr = "+" + Formatter.commaSep (Mathf.RoundToInt (delta));
        Graphic got = setText (go, deltaStr);
        got.color = ColorController.textPrimary ();

        Image background = go.GetComponentInChildren<Image> ();
        if (combo) {
            // Out-of-range indexes are clamped: 7 with four combo sprites uses index 3, and
            // negatives use 0.
            int comboIndex = Mathf.Clamp (bonusIndex, 0, comboSprites.Length - 1);
            background.sprite = comboSprites [comboIndex];
        } else {
            int streakIndex = Mathf.Clamp (bonusIndex, 0, streakSprites.Length - 1);
            background.sprite = streakSprites [streakIndex];
        }

        Rect parentWorld = ((RectTransform)xform.parent).rect;
        Rect rect = xform.screenRect (cameraUI);
        Vector3 ptS = new Vector3 (-bonusAnimDist * rect.width, (parentWorld.height * bonusAnimOffsetY) + bonusAnimOffsetYPos, 0);
        Vector3 ptM = new Vector3 (0, (parentWorld.height * bonusAnimOffsetY) + bonusAnimOffsetYPos, 0);
        Vector3 ptE = new Vector3 (-ptS.x, (parentWorld.height * bonusAnimOffsetY) + bonusAnimOffsetYPos, 0);

        float scaleMax = bonusAnimScaleMax * extraScale;

        StartCoroutine (Anims.fadeIn (got, 0.25f, delay, Anims.Modes.EaseInOut));
        StartCoroutine (Anims.scale (xform, bonusAnimScaleMin, scaleMax, 0.25f, delay, Anims.Modes.EaseOut));
        StartCoroutine (Anims.localMove (xform, ptS, ptM, time : bonusAnimTimeIn, delay : delay, mode : Anims.Modes.SpringTight, onDone: delegate {
            DeviceMonitor.highFPS ();

            // The text fades out over 0.1 s at the moment onDone fires. The card then shrinks and
            // slides out over bonusAnimTimeOut.
            StartCoroutine (Anims.fadeOut (got, 0.1f, bonusAnimDelay, Anims.Modes.EaseInOut));

            if (onDone != null) {
                StartCoroutine (Anims.delay (bonusAnimDelay, delegate {
                    onDone (got.transform.position);
                }));
            }

            StartCoroutine (Anims.scale (xform, scaleMax, bonusAnimScaleMin, bonusAnimTimeOut, bonusAnimDelay, Anims.Modes.EaseIn));
            StartCoroutine (Anims.localMove (xform, ptM, ptE, time : bonusAnimTimeOut, delay : bonusAnimDelay, mode : Anims.Modes.EaseIn, onDone: delegate {
                go.SetActive (false);
            })); }));
    }

    /// <summary>
    /// Pulls the prefab and puts it last among fxParent's children, so it draws over earlier
    /// siblings. Any further animation belongs to the prefab itself.
    /// </summary>
    public void spawnTimesUp (Action<Vector3> onDone = null)
    {
        DeviceMonitor.highFPS ();

        GameObject go = prefabPool.getInstance (timesUpPrefab);
        go.transform.SetParent (fxParent, false);
        go.transform.SetAsLastSibling ();
    }

    /// <summary>
    /// Uses the same placement as spawnTimesUp, for the out-of-moves prefab.
    /// </summary>
    public void spawnOutOfMoves (Action<Vector3> onDone = null)
    {
        DeviceMonitor.highFPS ();

        GameObject go = prefabPool.getInstance (outOfMovesPrefab);
        go.transform.SetParent (fxParent, false);
        go.transform.SetAsLastSibling ();
    }

    /// <summary>
    /// Uses the same placement as spawnTimesUp, for the game-complete prefab.
    /// </summary>
    public void spawnGameComplete (Action<Vector3> onDone = null)
    {
        DeviceMonitor.highFPS ();

        GameObject go = prefabPool.getInstance (gameCompletePrefab);
        go.transform.SetParent (fxParent, false);
        go.transform.SetAsLastSibling ();
    }

    /// <summary>
    /// Runs the bonus slide path on an object the caller supplies, with no text or fade. It is
    /// queued with the info effects.
    /// </summary>
    public void spawnSpriteEffect (GameObject go, float extraScale, Action<Vector3> onDone)
    {
        float delay = 0f;
        float time = Time.timeSinceLevelLoad - lastInfoEffectTime;
        lastInfoEffectTime = Time.timeSinceLevelLoad;
        if (minInfoEffectTime > time) {
            delay = minInfoEffectTime - time;
        }
        lastInfoEffectTime += delay;

        Transform xform = go.transform;
        xform.SetParent (fxParent != null ? fxParent : transform.parent.parent, false);
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;

        Rect parentWorld = ((RectTransform)xform.parent).rect;
        Rect rect = xform.screenRect (cameraUI);
        Vector3 ptS = new Vector3 (-bonusAnimDist * rect.width, (parentWorld.height * bonusAnimOffsetY) + bonusAnimOffsetYPos, 0);
        Vector3 ptM = new Vector3 (0, (parentWorld.height * bonusAnimOffsetY) + bonusAnimOffsetYPos, 0);
        Vector3 ptE = new Vector3 (-ptS.x, (parentWorld.height * bonusAnimOffsetY) + bonusAnimOffsetYPos, 0);

        // Passes the full duration: with the defaults, delay plus 1 + 0.5 + 0.5 = 2 s.
        DeviceMonitor.highFPS (delay + bonusAnimTimeIn + bonusAnimDelay + bonusAnimTimeOut);

        float scaleMax = bonusAnimScaleMax * extraScale;
        StartCoroutine (Anims.scale (xform, bonusAnimScaleMin, scaleMax, 0.25f, delay, Anims.Modes.EaseOut));
        StartCoroutine (Anims.localMove (xform, ptS, ptM, time : bonusAnimTimeIn, delay : delay, mode : Anims.Modes.SpringTight, onDone: delegate {
            DeviceMonitor.highFPS ();

            StartCoroutine (Anims.scale (xform, scaleMax, bonusAnimScaleMin, bonusAnimTimeOut, bonusAnimDelay, Anims.Modes.EaseIn));
            StartCoroutine (Anims.localMove (xform, ptM, ptE, time : bonusAnimTimeOut, delay : bonusAnimDelay, mode : Anims.Modes.EaseIn, onDone: delegate {
                go.SetActive (false);
            })); }));
    }

    /// <summary>
    /// delta is not used. Stage 2 shows "Streak 3" in green with the default style.
    /// </summary>
    public void spawnStageDeltaEffect (int delta, int stage, Vector3 atPos)
    {
        string deltaStr = "Streak " + (stage + 1).ToString ();
        Color color = Colors.green ();
        spawnDeltaEffect (deltaStr, color, atPos);
    }

    /// <summary>
    /// The rate is picked from the distance still to count, including delta. Between the bounds the
    /// Lerp gives back the distance itself, so any such count takes about one second: 1025 points
    /// count at 1025 per second. Under 50 the rate stays 50, so 30 points take 0.6 s. Over 2000 it
    /// is capped, so 5000 points take 2.5 s.
    /// </summary>
    protected void startCollecting (float delta)
    {
        float scoreDist = Mathf.Abs (collectTarget + delta - displayScore);
        float scoreDistRatio;
        if (scoreDist < collectionRateMin) {
            scoreDistRatio = 0f;
        } else if (scoreDist > collectionRateMax) {
            scoreDistRatio = 1f;
        } else {
            scoreDistRatio = (scoreDist - collectionRateMin) /
            (collectionRateMax - collectionRateMin);
        }

        collectionRate = Mathf.Lerp (collectionRateMin, collectionRateMax,
            scoreDistRatio);

        // Added after the rate is chosen, since the distance above already included delta.
        collectTarget += delta;
        collecting = true;
        // The tint follows the sign of this delta; updateScoreCollection then re-tints by
        // direction each frame.
        if (colorScoreCounting) {
            if (customScoreColors) {
                score.color = delta > 0.0f ? colorScoreAdd : colorScoreRemove;
            } else {
                score.color = delta > 0.0f ? Colors.green () : Colors.redLt ();
            }
        }

        if (audioModel != null) {
            audioModel.PlayLoop (audioModel.scoreCountingLoop);
        }
    }

    /// <summary>
    /// Snaps the display to collectTarget and resets the score color even when colorScoreCounting
    /// is false.
    /// </summary>
    private void stopCollecting ()
    {
        score.color = ColorController.textPrimary ();
        displayScore = collectTarget;
        collecting = false;

        if (audioModel != null) {
            audioModel.StopLoop (audioModel.scoreCountingLoop);
        }
    }

    /// <summary>
    /// Moves displayScore by rate times frame time and stops once it passes the target. Counting
    /// from 100 toward 150 at 50 per second with a 0.02 s frame gives 101.
    /// </summary>
    protected void updateScoreCollection ()
    {
        float delta = collectionRate * Time.deltaTime;

        float target = collectTarget - displayScore;

        if (target < 0.0f) {
            // collecting negative
            displayScore -= delta;
            // Overshooting the target ends the count, and stopCollecting snaps back so the last
            // text drawn is exactly collectTarget, rounded.
            if (displayScore < collectTarget) {
                stopCollecting ();
            } else if (colorScoreCounting) {
                score.color = customScoreColors ? colorScoreRemove : Colors.redLt ();
            }
        } else if (target > 0.0f) {
            displayScore += delta;
            if (displayScore > collectTarget) {
                stopCollecting ();
            } else if (colorScoreCounting) {
                score.color = customScoreColors ? colorScoreAdd : Colors.green ();
            }
        } else {
            stopCollecting ();
        }
        // Drawn after any stop, so the final frame shows the snapped value.
        SetScoreText (Formatter.commaSep (Mathf.RoundToInt (displayScore)));
    }

    /// <summary>
    /// The text color goes to the timer, icons and labels, and the background color to the
    /// backgrounds. Stage parts are set only when stageLabel is assigned. timeBG, score and scoreBG
    /// must be assigned.
    /// </summary>
    public virtual void setColors (Color colorText, Color colorBackground)
    {
        if (timer != null) {
            timer.color = colorText;
        }
        timeBG.color = colorBackground;
        if (timeIcon != null) {
            timeIcon.color = colorText;
        }

        if (stageLabel != null) {
            stageLabel.color = colorText;
            stageBG.color = colorBackground;
            if (stageIcon != null) {
                stageIcon.color = colorText;
            }
        }

        score.color = colorText;
        scoreBG.color = colorBackground;
        if (scoreIcon != null) {
            scoreIcon.color = colorText;
        }
    }
}
