using System;
using System.IO;
using ChessBlitz;
using SkillzSDK;
using SkillzSDK.Internal.API;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene as the example does and plays it; what the stand-in prints goes to
/// Output.
/// </summary>
static class Play
{
    public const float Step = 1f / 30f;

    public static StringWriter Output;

    public static ChessBlitzScene Load(int actionPoints = 1, string gameType = null)
    {
        Output = new StringWriter();
        Console.SetOut(Output);
        PlayerPrefs.DeleteAll();
        SkillzService.CurrentMatch = null;
        TetherSkillzDelegateCommon.lastMatchInfo = null;
        if (gameType != null)
        {
            var match = new Match();
            match.MatchRules["gameType"] = gameType;
            SkillzService.StartMatch(new TetherSkillzDelegateCommon(), match);
        }
        return ChessBlitzScene.Load(actionPoints);
    }

    /// <summary>
    /// A scene whose round has started: input is live.
    /// </summary>
    public static ChessBlitzScene Started(int actionPoints = 1, string gameType = null)
    {
        var scene = Load(actionPoints, gameType);
        for (int frame = 0; !scene.controller.isInputActive(); frame++)
        {
            Assert.True(frame < 100, "the round never started");
            Engine.RunFrame(Step);
        }
        return scene;
    }

    public static void Wait(float seconds)
    {
        Engine.RunFor(seconds, Step);
    }

    public static GridPosition Cell(string name)
    {
        return new GridPosition(name[0] - 'a', name[1] - '1');
    }

    public static ChessPiece At(this ChessBlitzScene scene, string cell)
    {
        var pos = Cell(cell);
        return scene.grid.pieces[pos.col, pos.row];
    }

    /// <summary>
    /// Taps each cell in turn, letting the pieces land after each.
    /// </summary>
    public static void Tap(this ChessBlitzScene scene, params string[] cells)
    {
        foreach (var cell in cells)
        {
            scene.grid.TapCell(Cell(cell));
            Wait(0.3f);
        }
    }

    /// <summary>
    /// Puts a piece on a cell without a turn, as a position to start from.
    /// </summary>
    public static void Place(this ChessBlitzScene scene, string from, string to)
    {
        scene.controller.StartCoroutine(scene.grid.MoveToGridPos(scene.At(from), Cell(to), 0f, null));
    }
}
