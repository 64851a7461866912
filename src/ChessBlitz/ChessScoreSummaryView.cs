/*
 * Show stores the delegate that the buttons call, fills the labels from the end reason and scores,
 * and fades the panel in. hide either fades it out, which also deactivates it, or deactivates it
 * at once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBlitz
{
    /// <summary>
    /// The end of a round: why it ended, the score with its bonuses, the high score and today's
    /// best; its buttons hand the choice back to the game's controller.
    /// </summary>
    public class ChessScoreSummaryView : MonoBehaviour
    {
        // Titles in the order of GameSession.EndGameReason.
        private static readonly string[] titles = { "Time's Up!", "Out of Moves", "Game Over", "Path Complete!", "Game Over" };

        public TMP_Text titleLabel;
        public TMP_Text scoreLabel;
        public TMP_Text timeBonusLabel;
        public TMP_Text movesBonusLabel;
        public TMP_Text hiScoreLabel;
        public TMP_Text topScoreTodayLabel;
        public Button newGameButton;
        public Button saveButton;
        public Button exitButton;

        private IGameControllerDelegate gameDelegate;

        void Awake()
        {
            // The listeners read gameDelegate at click time, so they call whichever delegate the
            // latest Show passed in.
            newGameButton.onClick.AddListener(delegate { gameDelegate.startNewGame(); });
            saveButton.onClick.AddListener(delegate { gameDelegate.saveGame(); });
            exitButton.onClick.AddListener(delegate { gameDelegate.exitGame(); });
        }

        public void Show(IGameControllerDelegate gameDelegate, GameSession.EndGameReason reason, int score, int timeBonus, int movesBonus, int hiScore, int topScoreToday)
        {
            this.gameDelegate = gameDelegate;

            // The reason's integer value indexes titles, so a value outside 0 to 4 throws.
            titleLabel.text = titles[(int)reason];
            scoreLabel.text = Formatter.commaSep(score);
            timeBonusLabel.text = Formatter.commaSep(timeBonus);
            movesBonusLabel.text = Formatter.commaSep(movesBonus);
            hiScoreLabel.text = Formatter.commaSep(hiScore);
            topScoreTodayLabel.text = Formatter.commaSep(topScoreToday);

            // StartCoroutine needs the panel active in hierarchy, so the caller must activate it
            // before calling Show.
            StartCoroutine(Anims.fadeIn(gameObject, 0.3f, 0f, Anims.Modes.EaseOut));
        }

        public void hide(bool animated)
        {
            // Both branches leave the panel inactive; the animated one waits 0.3 seconds first.
            if (animated)
                StartCoroutine(Anims.fadeOut(gameObject, 0.3f, 0f, Anims.Modes.EaseIn));
            else
                gameObject.SetActive(false);
        }
    }
}
