/*
 * Shows whose turn it is and how many action points remain, updated only through signals. Awake
 * binds the listeners and clears every pip's color. The session-initialized signal stores the
 * session, and the start-turn and consume-action signals then relabel the turn and recolor the
 * pips. SetActionPoints reads the stored session, so it needs SessionInitializedSignal to have
 * arrived first.
 */
using SimpleSignals;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ChessBlitz
{
    public class TurnIndicator : MonoBehaviour
    {
        public TMP_Text TurnValueLabel;
        public Color ComputerColor;
        public Color PlayerColor;
        public Image[] ActionPointPips;

        ChessTeamEnum currentTeam;
        ChessBlitzGameSession session;

        void Awake()
        {
            GlobalContext.BindSignals(this); // Setup Signals that this View should listen to

            // Hide Pips by Default
            foreach (var pip in ActionPointPips)
            {
                pip.color = Color.clear;
            }
        }

        #region Listeners
        [ListenTo(typeof(SessionInitializedSignal))]
        public void OnSessionInitializedSignal(ChessBlitzGameSession session)
        {
            this.session = session;
            // Stores the team without relabeling, so the label keeps its existing text until the
            // first StartTurnSignal.
            this.currentTeam = session.currentTurnTeam;
            SetActionPoints(session.currentTurnNumActions);
        }

        [ListenTo(typeof(StartTurnSignal))]
        public void OnStartTurnSignal(ChessTeamEnum currentTeam)
        {
            SetCurrentTeam(currentTeam);
            if (session != null)
            {
                // Passes the full actionPointCount, so every shown pip starts in the team color
                // for the new turn.
                SetActionPoints(session.actionPointCount);
            }
        }

        [ListenTo(typeof(ConsumeTurnActionSignal))]
        public void OnConsumeTurnActionsSignal(int numActionsToConsume)
        {
            // Shows one fewer than session.currentTurnNumActions, whatever count the signal
            // carries. With 3 actions, pips 0 and 1 keep the team color and pip 2 gets the
            // zero-alpha color.
            SetActionPoints(session.currentTurnNumActions - 1);
        }

        #endregion

        #region Setters
        public void SetActionPoints(int numActionPointsRemaining)
        {
            // Special case, leave the pips untouched when there is at most a single action point
            if (session.actionPointCount <= 1)
            {
                return;
            }

            for (var i = 0; i < ActionPointPips.Length; i++)
            {
                var pip = ActionPointPips[i];

                // Pips at or past actionPointCount are deactivated, and a pip array of length one
                // is always deactivated.
                if (i < session.actionPointCount && ActionPointPips.Length > 1)
                {
                    pip.gameObject.Activate();
                    // Set New Color / Alpha Values
                    pip.color = (currentTeam == ChessTeamEnum.Computer)
                        ? ComputerColor
                        : PlayerColor;

                    // Pips at or past numActionPointsRemaining stay active but take alpha(0.0f) of
                    // the team color. With 4 points and 3 remaining, only pip 3 changes.
                    pip.color = (i < numActionPointsRemaining) ? pip.color : pip.color.alpha(0.0f);
                }
                else
                {
                    pip.gameObject.Deactivate();
                }
            }
        }

        public void SetCurrentTeam(ChessTeamEnum currentTeam)
        {
            this.currentTeam = currentTeam;

            switch (currentTeam)
            {
                case ChessTeamEnum.Player: {
                    TurnValueLabel.text = "PLAYER";
                    TurnValueLabel.color = PlayerColor;
                }
                break;
                case ChessTeamEnum.Computer: {
                    TurnValueLabel.text = "COMPUTER";
                    TurnValueLabel.color = ComputerColor;
                }
                break;
            }
        }

        #endregion
    }
}
