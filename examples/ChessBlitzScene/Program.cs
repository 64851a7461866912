/*
 * Main reads argument pairs, loads the scene, then runs frames until the controller reports input
 * active or five game seconds pass. After that, each input line becomes one command. Run turns a
 * command into a grid tap, a controller call, a summary button press, an app pause event or a
 * signal, and then advances game time. Main then prints the screen again, unless the active scene
 * is no longer the round's. TurnLog, bound to the global signals, prints the indicator's label
 * whenever a turn starts.
 */
using System;
using System.Globalization;
using ChessBlitz;
using SimpleSignals;
using SkillzSDK;
using SkillzSDK.Internal.API;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: starts an optional Skillz match, loads the scene, runs frames at a fixed step
/// and passes each typed command to what the scene's buttons and the app's events would call.
/// </summary>
public static class Program
{
    /// <summary>
    /// Frames advance 1/30 of a second at a time; Moment is the half second every command other
    /// than wait and show lets pass.
    /// </summary>
    const float Step = 1f / 30f;
    const float Moment = 0.5f;
    const string Commands = "commands: tap CELL (e.g. tap e2), wait SECONDS, pause, resume, end, cancel, confirm, undo, new, save, exit, background, foreground, show, quit";

    /// <summary>
    /// Prints each turn as the turn indicator shows it.
    /// </summary>
    class TurnLog
    {
        public TurnIndicator indicator;

        /// <summary>
        /// The label is read when StartTurnSignal arrives, so it shows whatever the indicator holds
        /// at that moment.
        /// </summary>
        [ListenTo(typeof(StartTurnSignal))]
        public void OnStartTurnSignal(ChessTeamEnum team)
        {
            Console.WriteLine("[turn] " + indicator.TurnValueLabel.text);
        }
    }

    public static int Main(string[] args)
    {
        int actionPoints = 1;
        // Arguments are read in pairs: unknown flags are skipped with their value, a trailing lone
        // argument is ignored, and int.Parse throws on a count that is not a number.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--actions")
            {
                actionPoints = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--match")
            {
                // Each --match starts a free match whose gameType rule is the next argument,
                // before the scene loads; two --match pairs start two matches.
                var match = new Match { IsCash = false, EntryPoints = 0 };
                match.MatchRules["gameType"] = args[i + 1];
                SkillzService.StartMatch(new TetherSkillzDelegateCommon(), match);
            }
        }

        var scene = ChessBlitzScene.Load(actionPoints);
        GlobalContext.BindSignals(new TurnLog { indicator = scene.turnIndicator });

        // The round starts once the board has been set up and input goes live.
        for (float waited = 0f; !scene.controller.isInputActive() && waited < 5f; waited += Step)
            Engine.RunFrame(Step);
        // The loop above runs at most 5 / Step, about 150 frames, and stops as soon as
        // isInputActive is true.
        scene.Print();
        Console.WriteLine(Commands);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;

            // An unknown or malformed command reprints the command list and advances no time.
            if (!Run(scene, words))
            {
                Console.WriteLine(Commands);
                continue;
            }
            // Checked only after a command that ran, since a summary button may leave the round's
            // scene.
            if (SceneManager.GetActiveScene().name != ChessBlitzScene.Name)
            {
                Console.WriteLine("The round's scene is closed.");
                break;
            }
            scene.Print();
        }

        // Prefs are saved however the loop ends: quit, end of input or a closed scene.
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>
    /// Runs one command and lets a moment pass; false for a command that is not known.
    /// </summary>
    static bool Run(ChessBlitzScene scene, string[] words)
    {
        var controller = scene.controller;
        // Time defaults to Moment; wait replaces it with its argument and show sets it to zero, so
        // show only reprints.
        var time = Moment;
        switch (words[0])
        {
            case "tap":
                GridPosition cell;
                if (words.Length != 2 || !TryParseCell(words[1], out cell))
                    return false;
                scene.grid.TapCell(cell);
                break;
            case "wait":
                // Parsed with the invariant culture, so "1.5" works everywhere; a negative value
                // is rejected.
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out time) || time < 0f)
                    return false;
                break;
            case "pause": controller.requestPauseGame(); break;
            case "resume": controller.requestUnpauseGame(); break;
            case "end": controller.requestEndGame(); break;
            case "cancel": controller.cancelEndGame(); break;
            // Confirm fires EndGameSignal itself rather than going through a controller method.
            case "confirm": GlobalContext.Invoke<EndGameSignal>(); break;
            case "undo": controller.UndoLastMove(); break;
            case "new": Press(scene.summary.newGameButton); break;
            case "save": Press(scene.summary.saveButton); break;
            case "exit": Press(scene.summary.exitButton); break;
            case "background": Engine.ApplicationPause(true); break;
            case "foreground": Engine.ApplicationPause(false); break;
            case "show": time = 0f; break;
            default: return false;
        }
        Engine.RunFor(time, Step);
        return true;
    }

    static void Press(UnityEngine.UI.Button button)
    {
        // A press is passed on only when the button could be clicked, that is, active in hierarchy
        // and interactable.
        if (button.gameObject.activeInHierarchy && button.interactable)
            button.onClick.Invoke();
        else
            Console.WriteLine("The summary is not shown.");
    }

    static bool TryParseCell(string name, out GridPosition cell)
    {
        // "e2" gives column 'e' - 'a' = 4 and row '2' - '1' = 1; any other length gives -1, -1,
        // and upper case such as "E2" gives a negative column, both rejected below.
        cell = new GridPosition(name.Length == 2 ? name[0] - 'a' : -1, name.Length == 2 ? name[1] - '1' : -1);
        return cell.col >= 0 && cell.col < ChessBlitzGameGrid.Size && cell.row >= 0 && cell.row < ChessBlitzGameGrid.Size;
    }
}
