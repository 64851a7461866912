/*
 * Load builds the round's screen in code: a canvas tree of timer HUD, board, turn indicator,
 * summary panel, audio models and controller, with templates parked under a separate Prefabs root.
 * Node, Label, Picture and Clip are the builders that every field goes through. The controller
 * ends up holding the timer view, grid, summary and game audio, and the grid holds the controller
 * back. Print reads the state back out of grid.pieces, the indicator's pips and every label on an
 * active object, so it shows whatever the frames run since Load have changed.
 */
using System;
using ChessBlitz;
using FlyingWormConsole3;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does what loading the ChessBlitz scene does in Unity: creates its objects, sets the references
/// between them, then activates them. Art is blank: images have no sprite, clips no sound.
/// </summary>
public class ChessBlitzScene
{
    /// <summary>
    /// Program compares this with the active scene's name after each command, and a difference ends
    /// its command loop.
    /// </summary>
    public const string Name = "ChessBlitz";

    public ChessBlitzGameController controller;
    public ChessBlitzGameGrid grid;
    public GameTimerView timerView;
    public TurnIndicator turnIndicator;
    public ChessScoreSummaryView summary;
    public BackgammonAudioModel audioModel;

    public static ChessBlitzScene Load(int actionPoints = 1)
    {
        SceneManager.LoadScene(Name);
        var scene = new ChessBlitzScene();

        // Built inactive, so that every reference is set before Awake, as a loaded scene has them.
        var canvas = Node("Canvas", null, 1080, 1920);
        canvas.SetActive(false);
        canvas.AddComponent<SmartCanvas>();
        // Prefabs is never activated, so the templates under it stay out of FindObjectsOfType and
        // Print, and AddComponent never wakes anything on them.
        var prefabs = Node("Prefabs", null, 0, 0);
        prefabs.SetActive(false);

        var hud = Node("HUD", canvas.transform, 1080, 200);
        // Effects covers the whole canvas and becomes the view's fxParent, so effect objects are
        // placed in front of the HUD's siblings created before it.
        var effects = Node("Effects", canvas.transform, 1080, 1920);
        var view = scene.timerView = hud.AddComponent<GameTimerView>();
        view.timer = Label("Timer", hud.transform, "");
        view.score = Label("Score", hud.transform, "");
        // The stage label is a legacy Text, not a TMP_Text, which is why Print walks both label
        // types.
        view.stageLabel = Node("Stage", hud.transform, 100, 50).AddComponent<Text>();
        view.timeIcon = Picture("TimeIcon", hud.transform);
        view.timeBG = Picture("TimeBG", hud.transform);
        view.scoreIcon = Picture("ScoreIcon", hud.transform);
        view.scoreBG = Picture("ScoreBG", hud.transform);
        view.stageIcon = Picture("StageIcon", hud.transform);
        view.stageBG = Picture("StageBG", hud.transform);
        view.fxParent = effects.transform;
        view.cameraUI = Node("UICamera", canvas.transform, 0, 0).AddComponent<Camera>();
        view.camera3D = Node("MainCamera", canvas.transform, 0, 0).AddComponent<Camera>();
        // One blank sprite each keeps both arrays non-empty.
        view.comboSprites = new[] { new Sprite() };
        view.streakSprites = new[] { new Sprite() };
        view.infoPrefab = Label("InfoLabel", prefabs.transform, "").gameObject;
        view.scoreAddPrefab = Label("ScoreAddLabel", prefabs.transform, "").gameObject;
        view.bonusAddPrefab = Label("BonusAddLabel", prefabs.transform, "").gameObject;
        // Only the bonus template carries an Image besides its label.
        view.bonusAddPrefab.AddComponent<Image>();
        view.outOfMovesPrefab = Label("OutOfMovesBanner", prefabs.transform, "OUT OF MOVES").gameObject;
        view.timesUpPrefab = Label("TimesUpBanner", prefabs.transform, "TIME'S UP").gameObject;
        view.warnSecsPrefab = Label("WarnSecsLabel", prefabs.transform, "").gameObject;
        view.gameCompletePrefab = Label("GameCompleteBanner", prefabs.transform, "GAME COMPLETE").gameObject;
        // The timer's own audio model is kept apart from the game audio model created further
        // down, and only the view references it.
        var timerAudio = view.audioModel = Node("TimerAudio", canvas.transform, 0, 0).AddComponent<TimerAudioModel>();
        timerAudio.timeWarnMinutes = Clip("timeWarnMinutes");
        timerAudio.timeWarnMinute1 = Clip("timeWarnMinute1");
        timerAudio.timeWarn30s = Clip("timeWarn30s");
        timerAudio.timeWarn10s = Clip("timeWarn10s");
        timerAudio.scoreCountingLoop = Clip("scoreCountingLoop");

        var board = Node("Board", canvas.transform, 800, 800);
        var grid = scene.grid = board.AddComponent<ChessBlitzGameGrid>();
        var piece = Node("Piece", prefabs.transform, 100, 100);
        piece.AddComponent<Image>();
        var chessPiece = piece.AddComponent<ChessPiece>();
        // All three references point inside the template, so Object.Instantiate remaps them to the
        // copy's own transform, group and glow when the template is copied.
        chessPiece.mTransform = piece.transform;
        chessPiece.canvasGroup = piece.AddComponent<CanvasGroup>();
        chessPiece.glow = Picture("Glow", piece.transform).gameObject;
        // The glow child starts inactive in every copy of the template as well.
        chessPiece.glow.SetActive(false);
        grid.piecePrefab = piece;
        grid.glowPrefab = Picture("CellGlow", prefabs.transform).gameObject;
        grid.playerGlowColor = Colors.green();
        grid.computerGlowColor = Colors.redLt();

        var indicator = scene.turnIndicator = Node("TurnIndicator", canvas.transform, 300, 60).AddComponent<TurnIndicator>();
        indicator.TurnValueLabel = Label("TurnLabel", indicator.transform, "");
        indicator.PlayerColor = Colors.white();
        indicator.ComputerColor = Colors.redLt();
        // One pip per action point: the default of 1 gives a single Pip1, which Print leaves out
        // because it lists pips only when there are two or more.
        indicator.ActionPointPips = new Image[actionPoints];
        for (int i = 0; i < actionPoints; i++)
            indicator.ActionPointPips[i] = Picture("Pip" + (i + 1), indicator.transform);

        var summary = scene.summary = Node("Summary", canvas.transform, 1080, 1920).AddComponent<ChessScoreSummaryView>();
        // The summary starts hidden; Program's Press refuses its buttons while it is not active in
        // hierarchy.
        summary.gameObject.SetActive(false);
        summary.titleLabel = Label("SummaryTitle", summary.transform, "");
        summary.scoreLabel = Label("SummaryScore", summary.transform, "");
        summary.timeBonusLabel = Label("SummaryTimeBonus", summary.transform, "");
        summary.movesBonusLabel = Label("SummaryMovesBonus", summary.transform, "");
        summary.hiScoreLabel = Label("SummaryHighScore", summary.transform, "");
        summary.topScoreTodayLabel = Label("SummaryTodaysBest", summary.transform, "");
        summary.newGameButton = Node("NewGameButton", summary.transform, 300, 100).AddComponent<Button>();
        summary.saveButton = Node("SaveButton", summary.transform, 300, 100).AddComponent<Button>();
        summary.exitButton = Node("ExitButton", summary.transform, 300, 100).AddComponent<Button>();

        var audio = scene.audioModel = Node("GameAudio", canvas.transform, 0, 0).AddComponent<BackgammonAudioModel>();
        audio.buttonTapped = Clip("buttonTapped");
        audio.stackSelect = Clip("stackSelect");
        audio.playerCheckPlaced = Clip("playerCheckPlaced");
        audio.timesUp = Clip("timesUp");
        audio.gameDoneTimeout = Clip("gameDoneTimeout");
        audio.gameDoneNoMoves = Clip("gameDoneNoMoves");
        audio.gameDoneManual = Clip("gameDoneManual");
        audio.gameDoneComplete = Clip("gameDoneComplete");

        // The controller is created after everything it references, and every link below is set
        // while the canvas is still inactive.
        var controller = scene.controller = Node("GameController", canvas.transform, 0, 0).AddComponent<ChessBlitzGameController>();
        controller.timerView = view;
        controller.gameGrid = grid;
        controller.scoreSummaryView = summary;
        controller.audioModel = audio;
        controller.undoButton = Node("UndoButton", canvas.transform, 100, 100).AddComponent<Button>();
        controller.actionPointCount = actionPoints;
        // Grid and controller reference each other, so both must be set here before activation.
        grid.gameController = controller;

        Node("ConsoleProRemoteServer", canvas.transform, 0, 0).AddComponent<ConsoleProRemoteServer>();

        // Prefabs and Summary stay inactive after this, because only the canvas itself is switched
        // on.
        canvas.SetActive(true);
        return scene;
    }

    /// <summary>
    /// Creates a named object with a size and optionally a parent; with parent null it becomes a
    /// root.
    /// </summary>
    private static GameObject Node(string name, Transform parent, float width, float height)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the local position stays at zero, so every node sits at
        // its parent's origin.
        go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        // The cast above needs the transform to be a RectTransform; every GameObject here gets one
        // when it is constructed.
        return go;
    }

    private static TMP_Text Label(string name, Transform parent, string text)
    {
        // Every label is 200 by 50 and every picture 100 by 100, whatever it shows.
        var label = Node(name, parent, 200, 50).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    private static Image Picture(string name, Transform parent)
    {
        return Node(name, parent, 100, 100).AddComponent<Image>();
    }

    private static AudioClip Clip(string name)
    {
        // A clip carries only its name and no samples.
        return new AudioClip { name = name };
    }

    /// <summary>
    /// The screen as text: the board (upper case the player's pieces, lower case the computer's,
    /// G the Goal, dots empty cells), the action point pips, and every active label.
    /// </summary>
    public void Print()
    {
        // Indexed by the piece type's integer value, so the letter at position i must match the
        // ChessPieceEnum member whose value is i.
        const string letters = "PRBNQKG";
        Console.WriteLine("  a b c d e f g h");
        // Rows are printed from Size - 1 down to 0, so row 0 is rank 1 at the bottom and column 0
        // is file a; for example, grid.pieces[4, 1] prints under e on the line starting with 2.
        for (int row = ChessBlitzGameGrid.Size - 1; row >= 0; row--)
        {
            var line = (row + 1).ToString();
            for (int col = 0; col < ChessBlitzGameGrid.Size; col++)
            {
                var piece = grid.pieces[col, row];
                var letter = piece == null ? '.' : letters[(int)piece.Type];
                // Computer pieces print in lower case, except the Goal, which stays G for either
                // team.
                line += " " + (piece != null && piece.Team == ChessTeamEnum.Computer && piece.Type != ChessPieceEnum.Goal ? char.ToLower(letter) : letter);
            }
            Console.WriteLine(line);
        }

        var pips = "";
        foreach (var pip in turnIndicator.ActionPointPips)
        {
            // A visible pip prints as * and a pip with alpha 0 as -, in array order; three active
            // pips with alphas 1, 1 and 0 print "**-".
            if (turnIndicator.ActionPointPips.Length > 1 && pip.gameObject.activeInHierarchy)
                pips += pip.color.a > 0f ? "*" : "-";
        }
        if (pips.Length > 0)
            Console.WriteLine("ActionPoints: " + pips);

        // Only labels on objects active in hierarchy are listed, so template labels and the hidden
        // summary's labels do not appear.
        foreach (var label in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            Console.WriteLine(label.name + ": " + label.text);
        foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine(label.name + ": " + label.text);
    }
}
