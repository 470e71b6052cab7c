/*
 * Drives the maze editor through its public edit calls and checks what it saves, reopens and
 * deletes. One test edits a shipped level, writes it to a temporary file and reads it back. The
 * other test builds a new maze and acts on a Control selection of two cells.
 */
using System;
using System.IO;
using System.Reflection;
using ElriRen;
using Microsoft.Xna.Framework;
using Xunit;

public class MazeEditTests
{
    static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;

    // The editor with its view set up, from TerrainControlTests.
    static MazeEdit Editor()
    {
        // Editor is private and static, so it is found by reflection and invoked with a null
        // target and no arguments.
        return (MazeEdit)typeof(TerrainControlTests).GetMethod("Editor", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    [Fact]
    public void ACellGoodieActorAndShortcutAddedToALevelAreSavedAndOpenAgain()
    {
        MazeEdit form = Editor();
        string saved = Path.GetTempFileName();
        form.OpenMaze(Path.Combine(Here, "Levels", "S1L1.b3d"));
        // The actors are counted before the edit, so the new actor is expected at that index, the
        // end of the list.
        int actors = form.defMaze.Acteurs.Count;

        // (2,0,3) is empty, beside the level's cell (3,0,3).
        form.UpdateCurrentPositionFromTerrain(2, 0, 3, false);
        form.CreateOrModifyNode(0);
        form.goodiesType = typeGoodies.Attack;
        form.CreateGoodies();
        form.AddActor(2, Axis.mX, 1.5f, 5, 2);
        form.SetShortcut(new Shortcut(1, Axis.pX, "A", "B"));
        form.SaveMaze(saved);
        form.OpenMaze(saved);
        // The temporary file is deleted before the asserts, so a failing assert leaves no file
        // behind.
        File.Delete(saved);

        DefNode node = form.defMaze.Nodes[2, 0, 3];
        Assert.Equal(typeGoodies.Attack, node.Good);
        // Creating the cell opened the wall on both sides: its own pX wall and its neighbour's mX
        // wall.
        Assert.False(node.Wall[(int)Axis.pX]);
        Assert.False(form.defMaze.Nodes[3, 0, 3].Wall[(int)Axis.mX]);
        Assert.Equal("B", node.shortcut.Goto);
        Assert.Equal(actors + 1, form.defMaze.Acteurs.Count);
        Acteur acteur = form.defMaze.Acteurs[actors];
        Assert.Equal(new Vector3(2, 0, 3), acteur.Start);
        // Type and Delay come back from the first and fourth AddActor arguments.
        Assert.Equal(2, acteur.Type);
        Assert.Equal(5, acteur.Delay);
    }

    [Fact]
    public void EnterAndDeleteActOnTheCellsSelectedWithControl()
    {
        MazeEdit form = Editor();
        form.NewMaze("Maze", 4, 1);

        form.UpdateCurrentPositionFromTerrain(1, 1, 1, false);
        form.UpdateCurrentPositionFromTerrain(1, 1, 2, true);
        form.CreateOrModifyNode(0);
        Assert.Equal(2, form.defMaze.ListNode.Count);

        // A click without Control selects that cell alone.
        form.UpdateCurrentPositionFromTerrain(1, 1, 1, false);
        form.DeleteCurrentNode();
        Assert.Null(form.defMaze.Nodes[1, 1, 1]);
        // Deleting (1,1,1) closed the mZ wall of (1,1,2), the side that faced the deleted cell.
        Assert.True(form.defMaze.Nodes[1, 1, 2].Wall[(int)Axis.mZ]);
    }
}
