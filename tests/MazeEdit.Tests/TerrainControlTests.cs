using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ElriRen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// The editor's state is static (Global): its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TerrainControlTests
{
    static readonly string Here = AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>
    /// The editor's window with its view set up as TerrainControl.Initialize leaves it. Initialize
    /// itself runs only when the view gets a window, and reads Content beside the program, which
    /// under the test host is not this folder.
    /// </summary>
    internal static MazeEdit Editor()
    {
        MazeEdit form = new MazeEdit();
        Field("parent").SetValue(form.terrain, form);
        form.terrain.ListSphere = new ListOrientedSphere();
        form.terrain.listGoodies = new List<EditGoodies>();
        form.terrain.listShortcut = new List<CubeDeco>();
        form.terrain.ListActors = new List<EditGoodies>();
        Global.Content = new ContentManager(form.terrain.Services);
        Global.Content.RootDirectory = Path.Combine(Here, "Content");
        Global.wallTexture = new List<Texture2D>();
        Global.camEdit = new CamEdit();
        return form;
    }

    static FieldInfo Field(string name)
    {
        return typeof(TerrainControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
    }

    [Fact]
    public void ALevelOpenedAndSavedAgainKeepsItsXml()
    {
        MazeEdit form = Editor();
        string level = Path.Combine(Here, "Levels", "S1L2.b3d");
        string saved = Path.GetTempFileName();

        form.OpenMaze(level);
        form.SaveMaze(saved);

        Assert.Equal(File.ReadAllText(level), File.ReadAllText(saved));
        File.Delete(saved);
    }

    [Fact]
    public void AMazeFileThatFailsToOpenIsClosedAgain()
    {
        MazeEdit form = Editor();
        string broken = Path.GetTempFileName();
        // Its cells lie outside a grid of dimension 2.
        File.WriteAllText(broken, File.ReadAllText(Path.Combine(Here, "Levels", "S1L1.b3d")).Replace("<Dimension>4<", "<Dimension>2<"));

        Assert.Throws<IndexOutOfRangeException>(() => form.OpenMaze(broken));
        using (new FileStream(broken, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        File.Delete(broken);
    }

    [Fact]
    public void ThePointerPicksTheCellUnderIt()
    {
        MazeEdit form = Editor();
        form.defMaze = new DefMaze { Dimension = 10 };
        form.defMaze.ListNode.Add(new DefNode(2, 3, 4, 1, typeGoodies.None));
        form.defMaze.ListNode.Add(new DefNode(7, 1, 8, 1, typeGoodies.None));
        Viewport viewport = new Viewport(0, 0, 800, 600);
        Field("m_viewPort").SetValue(form.terrain, viewport);
        Global.camEdit.m_projMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, viewport.AspectRatio, Global.m_nearPlane, Global.m_farPlane);
        form.terrain.InitPosition();
        Vector3 position = new Vector3(6, 7, -20), direction = Vector3.Backward, up = Vector3.Up;
        Global.camEdit.FollowEntity(ref position, ref direction, ref up);

        // Pixels where XNA's Viewport.Project puts the two cells' centres seen from there.
        Assert.Equal(form.defMaze.ListNode[0], PickAt(form, 521, 421));
        Assert.Equal(form.defMaze.ListNode[1], PickAt(form, 374, 455));
        Assert.Null(PickAt(form, 100, 100));
    }

    static DefNode PickAt(MazeEdit form, float x, float y)
    {
        object ray = typeof(TerrainControl).GetMethod("GetPointerRay", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(form.terrain, new object[] { new Vector2(x, y) });
        Field("m_clippedRay").SetValue(form.terrain, ray);
        return form.terrain.IntersectionPointerNode();
    }
}
