/*
 * Runs one timed chess round in which the player's moves score only when the King moves, and the
 * computer answers each player turn with its best available capture. Unity's Awake and Start
 * obtain the shared session, read the match's game type and start BeginGame, which resets the
 * grid, score, turn state and timer before enabling input. Piece moves, captures and turn changes
 * come in through bound signals: every move raises ConsumeTurnActionSignal, whose handler flips
 * the turn team and raises StartTurnSignal, and the computer's turn is driven from that handler. A
 * round ends through confirmEndGame, reached from timeout, the Goal being captured or a manual
 * end, which adds end bonuses, records high scores and shows the summary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleSignals;
using ChessBlitz;
using Sirenix.OdinInspector;
using SkillzSDK.Internal.API;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace ChessBlitz
{ 
    /// <summary>
    /// Acts as the game's controller and as the listener for the chess signals bound in Start,
    /// while TimedGameController supplies the round timer, input pausing and app pause hooks.
    /// </summary>
    public class ChessBlitzGameController : TimedGameController, IGameControllerDelegate
    {
        /// <summary>
        /// Selects scoring rules; NoMoveBonus withholds the move-tier bonus that confirmEndGame
        /// otherwise adds on completion.
        /// </summary>
        public enum GameTypeEnum
        {
            Default,
            NoMoveBonus
        }

        [FoldoutGroup("Refs")]
        public ChessBlitzGameGrid gameGrid;
        [FoldoutGroup("Refs")]
        public ChessScoreSummaryView scoreSummaryView;
        [FoldoutGroup("Refs")]
        public BackgammonAudioModel audioModel;
        [FoldoutGroup("Refs")]
        public Button undoButton;

        /// <summary>
        /// Left as set in the inspector unless a multiplayer match is in progress, in which case
        /// GetGameParameters sets it.
        /// </summary>
        public GameTypeEnum GameType;
        /// <summary>
        /// Refers to the static ChessBlitzGameSession.ActiveGame, so score and turn state outlive
        /// this component and are reset by BeginGame, not recreated.
        /// </summary>
        public ChessBlitzGameSession session;

        /// <summary>
        /// Makes confirmEndGame run once per round; BeginGame clears it so NextBoard can play
        /// another round.
        /// </summary>
        private bool gameEnded;
        
        /// <summary>
        /// Filled by RecordHiScore and then passed to the summary view, so it is only meaningful
        /// after that call.
        /// </summary>
        private int topScoreToday;
        private int movesRemaining;

        [FoldoutGroup("Animation")]
        public float gameEndDelay = 2f;
        
        /// <summary>
        /// Number of actions each side gets per turn; with the default of 1, every single move
        /// hands the turn to the other team.
        /// </summary>
        [FoldoutGroup("Settings")]
        public int actionPointCount = 1;

        void Awake()
        {
            // Reuses an existing session rather than replacing it, so a session created earlier
            // survives into this scene.
            if (ChessBlitzGameSession.ActiveGame == null)
            {
                ChessBlitzGameSession.ActiveGame        = new ChessBlitzGameSession();
            }

            session = ChessBlitzGameSession.ActiveGame;
        }

        void Start()
        {
            // Signals are registered before BindSignals so the ListenTo handlers below have signal
            // types to attach to.
            GlobalContext.RegisterSignals(new ChessBlitzSignals());
            
            // Input stays paused until BeginGame finishes its delay, so nothing can be moved while
            // the board is built.
            inputPause(true);
            GetGameParameters();
            StartCoroutine(BeginGame(1f));

            GlobalContext.BindSignals(this);
        }
        
        /// <summary>
        /// Holds moves for UndoLastMove; BeginGame clears it and disables the undo button at every
        /// round start.
        /// </summary>
        private Stack<ChessMove> UndoMoves = new Stack<ChessMove>(10);

        private void GetGameParameters()
        {
            // Outside a match GameType keeps its inspector value; inside one it falls back to
            // Default unless the rules name another type.
            if (MultiplayerModel.IsMatchInProgress())
            {
                GameType = GameTypeEnum.Default;
                
                var matchRules = MultiplayerModel.GetMatchRules();
                if (matchRules != null)
                {
                    if (matchRules.TryGetValue("gameType", out var typeString))
                    {
                        // Enum.Parse is case-sensitive here and throws ArgumentException when the
                        // rule string names no GameTypeEnum member.
                        GameType = (GameTypeEnum)Enum.Parse(typeof(GameTypeEnum), typeString);
                    }
                }
            }
        }
    
        /// <summary>
        /// Steps run in this order: hide summary, pause input, rebuild the grid, reset timer, score
        /// and turn state, wait, then announce the session and enable input and timer. reuseBoard
        /// is passed to SetupGrid.
        /// </summary>
        private IEnumerator BeginGame(float delay, bool reuseBoard = false)
        {
            scoreSummaryView.hide(false);
            
            inputPause(true);
            
            // reset current game stats
            gameGrid.Reset();

            // initialize the challenges for this session
            gameGrid.SetupGrid(session, reuseBoard);
            

            
            gameEnded = false;

            // time management
            setRoundTime(180f);
            // The round length is set before the reset so the timer restarts at 180 seconds.
            timerReset();

            GlobalContext.Invoke<StartTurnSignal>(ChessTeamEnum.Player);
            timerView.setScore(0f, false);

            // score is reset for this round
            session.resetScore();


            
            movesRemaining = 10;
            
            UndoMoves.Clear();
            undoButton.interactable = false;

            // The player always opens a round with a full set of action points.
            session.currentTurnNumActions = actionPointCount;
            session.currentTurnTeam = ChessTeamEnum.Player;
            session.actionPointCount = actionPointCount;

            // let the grid set itself up, then round starts
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            else
                yield return 0;

            // Raised only after the delay, when the grid has had time to lay itself out.
            GlobalContext.Invoke<SessionInitializedSignal>(session);

            inputStart();
            timerStart();
        }


        #region Pause/Menus

        [ListenTo(typeof(RequestEndGameSignal))]
        public void OnRequestEndGameSignal()
        {
            // Ignored while input is paused, so repeated requests during a pause or the end
            // sequence do nothing.
            if (!isInputActive())
                return;

            audioModel.Play(audioModel.buttonTapped);
            audioModel.PauseMusic();
            
            
            
            inputPause(true);
            conditionalTimerPause();
        }
        
        [ListenTo(typeof(ResumeGameSignal))]
        public void OnResumeGameSignal()
        {
            inputStart();
            timerStart();

            audioModel.Play(audioModel.buttonTapped);
        }
        
        [ListenTo(typeof(EndGameSignal))]
        public void OnEndGameSignal()
        {
            // Reason code 2 maps to EndGameReason.Manual in confirmEndGame.
            confirmEndGame(2);
        }

        [ListenTo(typeof(ChessPieceSignals.ChessPieceSelectedSignal))]
        public void OnChessPieceSelectedSignal(ChessPiece piece, ChessPiece wasSelected)
        {
            if (piece != null)
                audioModel.Play(audioModel.stackSelect);
        }

        [ListenTo(typeof(ChessPieceSignals.ChessPieceMovedSignal))]
        public void OnChessPieceMovedSignal(ChessPiece piece, GridPosition previousGridPosition, int moveIndex, int numMoves)
        {
            AudioModel.TriggerImpact(AudioModel.Impact.Light) ;
            
            audioModel.Play(audioModel.playerCheckPlaced);

            // Every player move counts; a King move scores by the moves made since the last one.
            if (piece.Team == ChessTeamEnum.Player)
            {
                session.totalMoves++;
                if (piece.Type == ChessPieceEnum.King)
                {
                    // The bonus index is capped at the table's last entry; with a five-entry table
                    // and 7 moves since the last King move, Min(7, 4) picks index 4, so long runs
                    // all earn the last entry.
                    session.score += session.kingMovesBonus[Mathf.Min((int)session.movesSinceLastKingMove, session.kingMovesBonus.Length - 1)];
                    session.movesSinceLastKingMove = 0;
                    timerView.setScore(session.score, true);
                }
                else
                {
                    session.movesSinceLastKingMove++;
                }
            }
            // Both teams' moves are counted here, which is what advances turns for the computer as
            // well as the player.
            GlobalContext.Invoke<ConsumeTurnActionSignal>(1);
        }

        [ListenTo(typeof(ChessPieceSignals.ChessPieceCapturedSignal))]
        public void OnChessPieceCapturedSignal(ChessPiece piece, ChessPiece capturedByPiece)
        {
            // Only the player's King can take the Goal: it has completed the path.
            if (piece.Type == ChessPieceEnum.Goal)
                OnPathCompleteSignal();

            // Moving the captured piece to the last sibling draws it above the board while it
            // floats away.
            piece.mTransform.SetAsLastSibling();
            // The fade lasts 0.49 seconds against the 0.5-second rise, so the piece is transparent
            // just before the move's callback deactivates it.
            StartCoroutine(FadeOutCanvasGroup(piece.canvasGroup, 0.49f));
            var t = piece.transform;
            StartCoroutine(Anims.move(t, t.position, t.position + new Vector3(0, 50f), 0.5f, 0f, Anims.Modes.Linear, delegate
            {
                    piece.gameObject.Deactivate();
            }));
        }

        [ListenTo(typeof(ConsumeTurnActionSignal))]
        public void OnConsumeTurnActionSignal(int numActionsToConsume)
        {
            // When actions run out the counter is refilled before the team flips, so the next team
            // starts with actionPointCount actions.
            session.currentTurnNumActions -= numActionsToConsume;
            if (session.currentTurnNumActions <= 0)
            {
                session.currentTurnNumActions = actionPointCount;
                // Toggles between the two teams; any team other than Computer hands the turn to
                // Computer.
                session.currentTurnTeam = session.currentTurnTeam == ChessTeamEnum.Computer ? ChessTeamEnum.Player : ChessTeamEnum.Computer;
                GlobalContext.Invoke<StartTurnSignal>(session.currentTurnTeam);
            }
        }

        [ListenTo(typeof(StartTurnSignal))]
        public void OnStartTurnSignal(ChessTeamEnum currentTurnTeam)
        {
            if (currentTurnTeam == ChessTeamEnum.Computer)
            {
                ChessCaptureMove? move = null;
                // When no capture exists, the computer spends its remaining actions, which hands
                // the turn back to the player.
                if (TryGetCaptureMove(ref move))
                {
                    StartCoroutine(AnimateComputerMove(move.Value));
                }
                else
                {
                    GlobalContext.Invoke<ConsumeTurnActionSignal>(session.currentTurnNumActions);
                }
            }
        }

        /// <summary>
        /// Highlights the capturing piece, its origin and then its target with short pauses before
        /// making the move instantly, since moveTime is 0.
        /// </summary>
        private IEnumerator AnimateComputerMove(ChessCaptureMove capture)
        {
            capture.MovePiece.SetGlow(true);
            gameGrid.ShowGlowAt(capture.ChessMove.FromPosition, capture.MovePiece);
            yield return new WaitForSeconds(0.4f);
            gameGrid.ShowGlowAt(capture.ChessMove.ToPosition, capture.MovePiece);
            yield return new WaitForSeconds(0.45f);
            gameGrid.ResetGlows();
            
            float moveTime = 0;
            // The move callback raises ChessPieceMovedSignal, which consumes one computer action
            // and may already hand the turn back to the player.
            yield return StartCoroutine(gameGrid.MoveToGridPos(capture.MovePiece, capture.ChessMove.ToPosition, moveTime, delegate { GlobalContext.Invoke<ChessPieceSignals.ChessPieceMovedSignal>(capture.MovePiece, capture.ChessMove.FromPosition, 0, 1); }));
            
            capture.MovePiece.SetGlow(false);

            // With action points left, the computer goes on with its turn.
            if (session.currentTurnTeam == ChessTeamEnum.Computer)
                OnStartTurnSignal(ChessTeamEnum.Computer);
        }

        /// <summary>
        /// Collects every capture available to the computer, ranks them and returns the top one
        /// through bestCapture; it returns false and leaves bestCapture untouched when no capture
        /// exists.
        /// </summary>
        private bool TryGetCaptureMove(ref ChessCaptureMove? bestCapture)
        {
            var validMoves = new List<ChessCaptureMove>();
            
            // Walks the piece types from Pawn through King by their ordinal; the Goal, last in
            // ChessPieceEnum, never moves.
            for (int pieceTypeValue = 0; pieceTypeValue <= (int)ChessPieceEnum.King; pieceTypeValue++)
            {
                var pieceType = (ChessPieceEnum) pieceTypeValue;
                var pieces = gameGrid.GetChessPieces(pieceType, ChessTeamEnum.Computer);

                foreach (var piece in pieces)
                {
                    // The true argument limits the result to capturing moves, so the target square
                    // is expected to hold a piece.
                    var moves = gameGrid.GetValidMoves(piece, true);
                    foreach (var captureMove in moves)
                    {
                        var otherPiece = gameGrid.pieces[captureMove.ToPosition.col, captureMove.ToPosition.row];
                        // A capture is worth the captured piece's ordinal, so later ChessPieceEnum
                        // members are preferred targets.
                        var value = (int)otherPiece.Type;
                        var captureMoveResult = new ChessCaptureMove
                        {
                            ChessMove = captureMove,
                            OtherPiece = otherPiece,
                            Value = value
                        };
                        validMoves.Add(captureMoveResult);
                    }
                }
            }
            
            
            // Sorts by Value descending, and on equal value by origin column ascending; two Pawn
            // captures from columns 5 and 2 put the column-2 move first.
            validMoves.Sort(delegate(ChessCaptureMove a, ChessCaptureMove b)
            {
                var result = a.Value.CompareTo(b.Value);
                if (result == 0)
                {
                    return a.ChessMove.FromPosition.col.CompareTo(b.ChessMove.FromPosition.col);
                }
                return result * -1;
            });

            if (0 < validMoves.Count)
            {
                bestCapture = validMoves[0];
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Lowers alpha linearly so it reaches zero after about duration seconds; starting at 1
        /// over 0.49 seconds removes about 2.04 alpha per second, scaled by each frame's deltaTime.
        /// </summary>
        private IEnumerator FadeOutCanvasGroup(CanvasGroup cg, float duration)
        {
            var startAlpha = cg.alpha;
            var step = startAlpha / duration;
            // The loop ends on the first frame alpha is at or below zero.
            while (cg.alpha > 0.0f)
            {
                cg.alpha -= step * Time.deltaTime;
                yield return 0;
            }
        }

        /// <summary>
        /// Reason code 3 maps to EndGameReason.Complete, given after a one-second pause.
        /// </summary>
        public void OnPathCompleteSignal()
        {
            StartCoroutine(DelayedEndGame(3, 1f));
        }

        /// <summary>
        /// Each undo gives back one of the remaining moves; the undo button is disabled once the
        /// stack is empty, including when it was already empty.
        /// </summary>
        public void UndoLastMove()
        {
            if (UndoMoves.Count > 0)
            {
                var move = UndoMoves.Pop();
                StartCoroutine(UndoMoveAnim(move));
                movesRemaining++;
            }

            if (UndoMoves.Count == 0)
            {
                undoButton.interactable = false;
            }
        }
        
        /// <summary>
        /// Selects the piece, glows its current and original squares, moves it back over 0.1
        /// seconds and then clears the glows.
        /// </summary>
        private IEnumerator UndoMoveAnim(ChessMove chessMove)
        {
            GlobalContext.Invoke<ChessPieceSignals.ChessPieceSelectedSignal>(chessMove.Piece, null);
            gameGrid.ShowGlowAt(chessMove.Piece.gridPosition);
            yield return new WaitForSeconds(.1f);
            gameGrid.ShowGlowAt(chessMove.FromPosition);
            yield return StartCoroutine(gameGrid.MoveToGridPos(chessMove.Piece, chessMove.FromPosition, .1f, delegate(GridPosition finalPos)
            {
                GlobalContext.Invoke<ChessPieceSignals.ChessPieceMoveUndoneSignal>(chessMove.Piece);
                GlobalContext.Invoke<ChessPieceSignals.ChessPieceSelectedSignal>(null, chessMove.Piece);
                AudioModel.TriggerImpact(AudioModel.Impact.Light) ;
                
                audioModel.Play(audioModel.playerCheckPlaced);
                // Undoing a move takes it back out of the count that sets the next King move's
                // bonus.
                session.movesSinceLastKingMove--;
            }));
            yield return new WaitForSeconds(.1f);
            gameGrid.ResetGlows();
        }

        /// <summary>
        /// Input and timer stop at once so nothing changes during the wait before the end is
        /// confirmed.
        /// </summary>
        private IEnumerator DelayedEndGame(int reasonCode,  float minDelay)
        {
            inputPause(true);
            timerPause();

            if (minDelay > 0)
                yield return new WaitForSeconds(minDelay);

            confirmEndGame(reasonCode);
        }
        
        /// <summary>
        /// Unlike the signal handler above, this path is called directly, yet does the same pause
        /// of audio, input and timer.
        /// </summary>
        public void requestEndGame()
        {
            if (!isInputActive())
                return;

            audioModel.Play(audioModel.buttonTapped);
            audioModel.PauseMusic();
            
            inputPause(true);
            conditionalTimerPause();
        }

        public void cancelEndGame()
        {
            inputStart();
            timerStart();

            audioModel.Play(audioModel.buttonTapped);
            audioModel.ResumeMusic();
        }

        /// <summary>
        /// Maps the reason code to a sound and an EndGameReason: 0 timeout, 1 no moves, 2 manual, 3
        /// complete, and any other value Unknown with the manual sound.
        /// </summary>
        public void confirmEndGame(int reasonCode = -1)
        {
            if (gameEnded)
                return;
            
            gameEnded = true;

            inputPause(true);
            timerPause();

            GameSession.EndGameReason reason;
            switch (reasonCode)
            {
                case 0:
                    audioModel.Play(audioModel.gameDoneTimeout);
                    reason = GameSession.EndGameReason.Timeout;
                    break;
                
                case 1:
                    audioModel.Play(audioModel.gameDoneNoMoves);
                    reason = GameSession.EndGameReason.NoMoves;
                    break;

                case 2:
                    audioModel.Play(audioModel.gameDoneManual);
                    reason = GameSession.EndGameReason.Manual;
                    break;

                case 3:
                    audioModel.Play(audioModel.gameDoneComplete);
                    reason = GameSession.EndGameReason.Complete;
                    break;

                default:
                    audioModel.Play(audioModel.gameDoneManual);
                    reason = GameSession.EndGameReason.Unknown;
                    break;
            }
            
            audioModel.PauseMusic(true);

            // stats
            if (reason == GameSession.EndGameReason.Complete)
            {
                // Only a completed path earns the time bonus and the move-tier bonus; other
                // endings keep the score as it stood.
                session.ScoreTimeBonus(timeNow);
                var moveTier = session.getMoveTier();
                // A tier at or beyond the table's length gets no bonus; with three tier scores,
                // tier 3 adds nothing.
                if (GameType != GameTypeEnum.NoMoveBonus && moveTier < session.moveTierScores.Length)
                {
                    session.movesBonus = session.moveTierScores[moveTier];
                    session.score += session.movesBonus;
                }
                timerView.setScore(session.score, true);
            }
            
            scoreSummaryView.gameObject.SetActive(true);
            // Arguments are evaluated left to right, so RecordHiScore runs before topScoreToday is
            // read and the passed daily best already includes this score.
            scoreSummaryView.Show(this, reason, Mathf.RoundToInt(session.score), Mathf.RoundToInt(session.timeBonus), Mathf.RoundToInt(session.movesBonus), RecordHiScore(), topScoreToday);
            
            var isCash = false;
            if (TetherSkillzDelegateCommon.lastMatchInfo != null)
            {
                if (TetherSkillzDelegateCommon.lastMatchInfo.IsCash != null)
                {
                    isCash = (bool)TetherSkillzDelegateCommon.lastMatchInfo.IsCash;
                }
                
                if (isCash)
                {
                    var entryCash = TetherSkillzDelegateCommon.lastMatchInfo.EntryCash;
                }
                else
                {
                    var points = TetherSkillzDelegateCommon.lastMatchInfo.EntryPoints;
                }
            }
        }
        
        /// <summary>
        /// Keeps an all-time best and a best for the current calendar day in PlayerPrefs and
        /// returns the all-time best after counting this score.
        /// </summary>
        private int RecordHiScore()
        {
            int hiScore = PlayerPrefs.GetInt("HIGHSCORE_sweeper", 0);
            int thisScore = Mathf.RoundToInt(session.score);
            if (hiScore < thisScore)
            {
                hiScore = thisScore;
                PlayerPrefs.SetInt("HIGHSCORE_sweeper", thisScore);
            }

            var currentDate = System.DateTime.Now;
            var topScoreDay = PlayerPrefs.GetInt("Sweeper_TopScoreTodayDay", -1);
            var topScoreYear = PlayerPrefs.GetInt("Sweeper_TopScoreTodayYear", -1);

            // The daily best resets whenever the stored day-of-year or year differs from today; a
            // score stored on day 40 is dropped on day 41 or in a later year on day 40.
            if (currentDate.DayOfYear != topScoreDay || currentDate.Year != topScoreYear)
            {
                topScoreToday = 0;
            }
            else
            {
                topScoreToday = PlayerPrefs.GetInt("Sweeper_TopScoreToday");
            }

            // Day and year are saved only with a new daily best, which is enough because an older
            // date already resets the daily best to 0.
            if (topScoreToday < thisScore)
            {
                topScoreToday = thisScore;
                PlayerPrefs.SetInt("Sweeper_TopScoreToday", topScoreToday);
                PlayerPrefs.SetInt("Sweeper_TopScoreTodayDay", currentDate.DayOfYear);
                PlayerPrefs.SetInt("Sweeper_TopScoreTodayYear", currentDate.Year);
            }

            return hiScore;
        }
        
        public void NextBoard()
        {
            // Starts a fresh round with no delay and a newly built board, keeping the same session
            // object.
            StartCoroutine(BeginGame(0,false));
        }
        
        public void saveGame()
        {
            audioModel.StopMusic(false);

            // Hands the session to the shared GameSession slot before the scene changes.
            GameSession.ActiveGame = this.session;

            if (MultiplayerModel.IsMatchInProgress())
            {
                // In a match the rounded score is reported once the blocker appears; otherwise the
                // app returns to the home scene.
                TransitionView.ShowBlocker(Colors.black(), delegate
                {
                    MultiplayerModel.ReportScore(Mathf.RoundToInt(session.score));
                });
            }
            else
            {
                TransitionView.LoadScene(true, AppModel.HomeScene, Colors.black());
            }
        }

        public void startNewGame()
        {
            NextBoard();
        }

        public void exitGame()
        {
            TransitionView.LoadScene(true, AppModel.HomeScene, Colors.black());
        }
        
        #endregion

        #region Timer

        /// <summary>
        /// Called when the round timer runs out; the summary follows gameEndDelay seconds after the
        /// time's-up display, with reason code 0.
        /// </summary>
        protected override void timeout()
        {
            inputPause(true);
            timerPause();

            timerView.spawnTimesUp();
            audioModel.Play(audioModel.timesUp);

            StartCoroutine(Anims.delay(gameEndDelay, delegate
            {
                confirmEndGame(0);
            }));
        }

        #endregion

        protected override void appPaused()
        {
            base.appPaused();

            audioModel.PauseMusic();
            GlobalContext.Invoke<PauseGameSignal>();
        }

        protected override void appResumed()
        {
            // Both flags are cleared before base.appResumed runs, so returning to the foreground
            // leaves input and timer paused; appPaused raised PauseGameSignal, and
            // requestUnpauseGame restarts them.
            timeResumeOnForeground = false;
            inputResumeOnForeground = false;

            base.appResumed();

            audioModel.ResumeMusic();
        }

        public void requestPauseGame()
        {
            if (!isInputActive())
                return;

            audioModel.Play(audioModel.buttonTapped);
            
            audioModel.PauseMusic();

            inputPause(true);
            // conditionalTimerPause is used here as in the end-game request, while the app-level
            // and end sequences call timerPause.
            conditionalTimerPause();
            
            GlobalContext.Invoke<PauseGameSignal>();
        }
        
        public void requestUnpauseGame()
        {
            inputStart();
            timerStart();

            audioModel.Play(audioModel.buttonTapped);
            
            audioModel.ResumeMusic();

            GlobalContext.Invoke<ResumeGameSignal>();
        }

    }
}
