/*
 * Drives the editor through text commands and checks the scene each leaves behind. Run rebuilds
 * the example in one of three modes (host, solo or client), points console output at a fresh
 * writer, then hands the commands to Play, which sends them one at a time to Example.Run; later
 * Play calls continue in the same scene. Editor, Selection, Areas, Tiles and Cells read the result
 * back, and Selection picks its source by whether a networked local player exists. All tests share
 * static state (the log writer, the console, Mirror's spawned table and client connection), so the
 * assembly attribute runs them one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The editor's uses, each through the example's scenes and commands.
public class EditorTests
{
    /// <summary>
    /// Press and release button 0 at (-5.8, -7.8); the tests expect this to select the object named
    /// floor, which Delete then expects to be gone.
    /// </summary>
    const string PickFloor = "point -5.8 -7.8; press 0; release 0";

    /// <summary>
    /// Replaced on each Run, so the log checks in LightingAndGrid and NonHostPlayer only see their
    /// own test's output.
    /// </summary>
    static StringWriter log;

    /// <summary>
    /// Every test starts here: the writer is set before Build so build-time output is captured, and
    /// with no commands Play sends one empty command.
    /// </summary>
    static void Run(string mode, string commands = "")
    {
        log = new StringWriter();
        Console.SetOut(log);
        Example.Build(mode);
        Play(commands);
    }

    /// <summary>
    /// Splits on ';' and trims, so "key w 10; key d 5" sends "key w 10" and then "key d 5"; an
    /// empty string still yields one empty command.
    /// </summary>
    static void Play(string commands)
    {
        foreach (string command in commands.Split(';'))
        {
            Example.Run(command.Trim());
        }
    }

    /// <summary>
    /// Drag with button 1 between two cells; Drag(1, 1, 3, 2) gives "point 1.2 1.2; press 1; point
    /// 3.2 2.2; release 1", and the .2 keeps each point inside its cell, as PointerToGridCell
    /// expects 2.2 to land on 2.
    /// </summary>
    static string Drag(int x1, int z1, int x2, int z2) => $"point {x1}.2 {z1}.2; press 1; point {x2}.2 {z2}.2; release 1";

    /// <summary>
    /// Only usable with a local player (host or client); in solo mode localPlayer is null and this
    /// throws a NullReferenceException.
    /// </summary>
    static objectSelection Editor => NetworkClient.localPlayer.GetComponent<objectSelection>();

    /// <summary>
    /// Without a local player, as in solo mode, the first objectSelection2 is read instead; either
    /// way the result may be null when nothing is selected.
    /// </summary>
    static GameObject Selection =>
        NetworkClient.localPlayer != null ? Editor.selection : UnityEngine.Object.FindObjectsOfType<objectSelection2>()[0].selection;

    // Painted areas, oldest first.
    static Transform[] Areas() => UnityEngine.Object.FindObjectsOfType<Transform>()
        .Where(t => t.parent == null && t.childCount > 0 && t.GetChild(0).gameObject.name.EndsWith("(Clone)")).ToArray();

    /// <summary>
    /// Children in sibling order; LightingAndGrid also uses this on the Lighting object to read its
    /// four children.
    /// </summary>
    static Transform[] Tiles(Transform area) => Enumerable.Range(0, area.childCount).Select(area.GetChild).ToArray();

    static Vector3[] Cells(Transform area) => Tiles(area).Select(t => t.position).ToArray();

    /// <summary>
    /// GameObject.Find sees only active objects, so the null checks on arrow, Menu and GridLines
    /// also pass when those are hidden rather than destroyed.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);

    [Fact]
    public void StartAsHost()
    {
        // A host with no commands has only its own player, an active indicator, no visible arrow
        // and no asset canvas.
        Run("host");
        Assert.True(Editor.isLocalPlayer);
        Assert.True(Editor.indicator.activeInHierarchy);
        Assert.False(Editor.arrow.activeSelf);
        // playerList holds netIds as strings, hence the ToString.
        Assert.Equal(new[] { NetworkClient.localPlayer.netId.ToString() }, Find("NetworkManager").GetComponent<NetworkStart>().playerList);
        Assert.Null(Find("AssetCanvas"));
    }

    [Fact]
    public void PlayerJoins()
    {
        Run("host", "join; frames 1");
        var players = Find("NetworkManager").GetComponent<NetworkStart>().playerList;
        Assert.Equal(2, players.Count);
        // The list must hold the netIds of the spawned identities that carry a PlayerManager, and
        // the dropdown must offer the same entries in the same order.
        Assert.Equal(NetworkIdentity.spawned.Values.Where(i => i.GetComponent<PlayerManager>() != null).Select(i => i.netId.ToString()), players);
        Assert.Equal(players, Find("PlayerAssignUI").GetComponent<PlayerAssignUI>().menuDropdown.options.Select(o => o.text));
    }

    [Fact]
    public void SpawnKnight()
    {
        Run("host", "click Knight");
        // The clicked Knight becomes the selection, tagged token, at the origin and owned by this
        // process's client connection.
        Assert.Equal("token", Selection.tag);
        Assert.Equal(Vector3.zero, Selection.transform.position);
        Assert.Same(NetworkClient.connection, Selection.GetComponent<NetworkIdentity>().connectionToClient);
    }

    [Theory]
    [InlineData("host")]
    [InlineData("solo")]
    public void PointerToGridCell(string mode)
    {
        // With the default grid, 2.2 and -3.7 are expected to land on cell (2, -4).
        Run(mode, "point 2.2 -3.7");
        Assert.Equal(new Vector3(2, 0, -4), Find("indicator").transform.position);
        // With 2-unit cells the indicator sits on the cell's world position, not its index.
        if (mode == "host")
        {
            // Host mode sets the grid on the player's editor, solo mode on the first
            // objectSelection2, matching where Selection reads from.
            Editor.gridSize = 2;
        }
        else
        {
            UnityEngine.Object.FindObjectsOfType<objectSelection2>()[0].gridSize = 2;
        }
        // The expected values fit flooring by the cell size: floor(5.3 / 2) = 2 gives 4, and
        // floor(-0.5 / 2) = -1 gives -2.
        Play("point 5.3 -0.5");
        Assert.Equal(new Vector3(4, 0, -2), Find("indicator").transform.position);
    }

    [Theory]
    [InlineData("host")]
    [InlineData("solo")]
    public void DragAndDrop(string mode)
    {
        Run(mode, "point -5.8 -7.8; press 0; point 3.2 4.2");
        GameObject floor = Selection;
        // While button 0 is held the floor is lifted to y = 1; on release it drops to y = 0, with
        // the arrow two units above it.
        Assert.Equal(new Vector3(3, 1, 4), floor.transform.position);
        Play("release 0");
        Assert.Equal(new Vector3(3, 0, 4), floor.transform.position);
        Assert.Equal(new Vector3(3, 2, 4), Find("arrow").transform.position);
        // Clicking the empty cell at (10, 10) clears the selection and leaves no active arrow.
        Play("point 10.2 10.2; press 0; release 0");
        Assert.Null(Selection);
        Assert.Null(Find("arrow"));
    }

    [Theory]
    [InlineData("host", "click InGroup")]
    [InlineData("solo", "key g")]
    public void GroupSelection(string mode, string toggle)
    {
        // Paints a 3 by 3 floor area over cells 1 to 3, then clicks its middle cell (2, 2), which
        // selects the whole area.
        Run(mode, PickFloor + "; " + Drag(1, 1, 3, 3) + "; point 2.2 2.2; press 0; release 0");
        Transform area = Areas().Single();
        Assert.Same(area.gameObject, Selection);
        // After the group toggle (a button in host mode, key g in solo) the same click at (2, 2)
        // selects a single tile whose parent is that area.
        Play(toggle + "; press 0; release 0");
        Assert.Same(area, Selection.transform.parent);
    }

    // The half-cell offset of an even-sized piece while dragged.
    [Fact]
    public void EvenSizedAreaIsDraggedOnCellBorders()
    {
        // A 2 by 1 area over cells (1, 1) and (2, 1), grabbed at (1, 1) and dragged to (4, 4): its
        // even width centers it on x = 4.5, while its odd length keeps z on 4.
        Run("host", PickFloor + "; " + Drag(1, 1, 2, 1) + "; point 1.2 1.2; press 0; point 4.2 4.2");
        Assert.Equal(new Vector3(4.5f, 1, 4), Areas().Single().position);
        Play("release 0");
        Assert.Equal(new Vector3(4.5f, 0, 4), Areas().Single().position);
    }

    [Theory]
    [InlineData("host", "key e", 90)]
    [InlineData("host", "click Right", 270)]
    [InlineData("solo", "key a", 270)]
    public void Rotate(string mode, string command, float angle)
    {
        // Key e turns the selection to 90 degrees, while the Right button and solo's key a turn it
        // to 270; the indicator must turn with it.
        Run(mode, PickFloor + "; " + command);
        Assert.Equal(new Vector3(0, angle, 0), Selection.transform.eulerAngles);
        Assert.Equal(new Vector3(0, angle, 0), Find("indicator").transform.eulerAngles);
    }

    // Width and length count both end cells, whichever way the drag goes.
    [Theory]
    [InlineData("host", 1, 1, 3, 2)]
    [InlineData("host", 3, 2, 1, 1)]
    [InlineData("solo", 1, 1, 3, 2)]
    public void PaintFloor(string mode, int x1, int z1, int x2, int z2)
    {
        // Either drag direction covers x 1 to 3 and z 1 to 2, so the area centers on (2, 0, 1.5),
        // scales to 3 by 2 and holds 3 × 2 = 6 tiles.
        Run(mode, PickFloor + "; " + Drag(x1, z1, x2, z2));
        Transform area = Areas().Single();
        Assert.Equal(new Vector3(2, 0, 1.5f), area.position);
        Assert.Equal(new Vector3(3, 1, 2), area.localScale);
        Assert.Equal(6, area.childCount);
        Assert.All(new[] { 1, 2, 3 }, x => Assert.Contains(new Vector3(x, 0, 1), Cells(area)));
        Assert.All(new[] { 1, 2, 3 }, x => Assert.Contains(new Vector3(x, 0, 2), Cells(area)));
        // Tiles keep unit world scale although their parent is scaled 3 by 2.
        Assert.All(Tiles(area), t => Assert.Equal(Vector3.one, t.lossyScale));
        if (mode == "host")
        {
            // In host mode the area's ChildManager lists each tile's netId in child order, and
            // every tile is the identity registered under its netId.
            Assert.Equal(Tiles(area).Select(t => t.GetComponent<NetworkIdentity>().netId), area.GetComponent<ChildManager>().children);
            Assert.All(Tiles(area), t => Assert.Same(t.GetComponent<NetworkIdentity>(), NetworkIdentity.spawned[t.GetComponent<NetworkIdentity>().netId]));
        }
    }

    // Walls on the border only, facing by side, two at each corner; a one-cell strip is straight.
    [Theory]
    [InlineData("host")]
    [InlineData("solo")]
    public void PaintWall(string mode)
    {
        // Picks the palette entry at (-3.8, -7.8) and outlines cells 1 to 3 on both axes: 8 border
        // cells plus a second wall on each of the 4 corners gives 12.
        Run(mode, "point -3.8 -7.8; press 0; release 0; " + Drag(1, 1, 3, 3));
        Transform[] walls = Tiles(Areas().Single());
        // Sorted y angles of the walls standing on one cell, so a corner compares as a pair.
        float[] Facing(int x, int z) => walls.Where(w => w.position == new Vector3(x, 0, z)).Select(w => w.eulerAngles.y).OrderBy(y => y).ToArray();
        Assert.Equal(12, walls.Length);
        Assert.Empty(Facing(2, 2));
        Assert.Equal(new float[] { 90 }, Facing(1, 2));
        Assert.Equal(new float[] { 270 }, Facing(3, 2));
        Assert.Equal(new float[] { 0 }, Facing(2, 1));
        Assert.Equal(new float[] { 180 }, Facing(2, 3));
        Assert.Equal(new float[] { 0, 90 }, Facing(1, 1));
        Assert.Equal(new float[] { 180, 270 }, Facing(3, 3));
        Play(Drag(5, 1, 5, 3));
        // The one-cell-wide drag from (5, 1) to (5, 3) makes a second area whose three walls all
        // face 90 degrees, like the square's left side at x = 1.
        Assert.Equal(new float[] { 90, 90, 90 }, Tiles(Areas()[1]).Select(w => w.eulerAngles.y));
    }

    [Fact]
    public void PaintOtherTags()
    {
        // The palette entry at (-1.8, -7.8) paints tiles at height 0.1, compared to four decimal
        // places.
        Run("host", "point -1.8 -7.8; press 0; release 0; " + Drag(1, 1, 2, 2));
        Assert.All(Cells(Areas().Single()), c => Assert.Equal(0.1f, c.y, 4));
        // The entry at (0.2, -7.8) places a single lore object at the drag's start cell (4, 4)
        // rather than an area of tiles.
        Play("point 0.2 -7.8; press 0; release 0; " + Drag(4, 4, 6, 6));
        Assert.Equal(new Vector3(4, 0.1f, 4), Find("lore(Clone)").transform.position);
        // After key space, picking at the origin and dragging from (7, 7) to (8, 8) adds no area:
        // only the first one and its ChildManager remain.
        Play("key space; point 0.2 0.2; press 0; release 0; " + Drag(7, 7, 8, 8));
        Assert.Single(Areas());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ChildManager>());
    }

    // Random mode keeps some but not all cells at the default density; Most (key 4) keeps all.
    [Theory]
    [InlineData("host", "click Random", "click Most")]
    [InlineData("host", "key y", "key 4")]
    [InlineData("solo", "key y", "key 4")]
    public void RandomFillAndDensity(string mode, string random, string most)
    {
        // A 10 by 10 drag covers 100 cells; in random mode between 1 and 99 of them must remain.
        Run(mode, PickFloor + "; " + random + "; " + Drag(1, 1, 10, 10));
        Assert.InRange(Areas()[0].childCount, 1, 99);
        // The second area, over x -10 to -1, is painted after switching to Most and must keep all
        // 100 cells.
        Play(PickFloor + "; " + most + "; " + Drag(-10, 1, -1, 10));
        Assert.Equal(100, Areas()[1].childCount);
    }

    [Theory]
    [InlineData("host", "click Rerandom")]
    [InlineData("solo", "point 5.2 5.2; press 0; release 0; key r")]
    public void Reroll(string mode, string reroll)
    {
        // Painted with random fill and density 4, which RandomFillAndDensity shows keeps every
        // cell; key 1 then changes the density before the reroll.
        Run(mode, "key y; key 4; " + PickFloor + "; " + Drag(1, 1, 10, 10) + "; key 1");
        Transform old = Areas().Single();
        Play(reroll);
        Transform area = Areas().Single();
        // Unity's overloaded == reports a destroyed object as null, while Assert.Null would test
        // the C# reference, which is still set.
        Assert.True(old == null);
        // The replacement keeps the old center (5.5, 5.5), the 10 by 10 scale and the floor tag,
        // but now holds 1 to 99 tiles at the new density.
        Assert.Equal(new Vector3(5.5f, 0, 5.5f), area.position);
        Assert.Equal(new Vector3(10, 1, 10), area.localScale);
        Assert.InRange(area.childCount, 1, 99);
        Assert.Equal("floor", area.tag);
    }

    [Theory]
    [InlineData("host", "key f")]
    [InlineData("host", "click Delete")]
    [InlineData("solo", "key q")]
    public void Delete(string mode, string command)
    {
        // Deleting right after PickFloor removes the floor, clears the selection and leaves no
        // active arrow.
        Run(mode, PickFloor + "; " + command);
        Assert.Null(Find("floor"));
        Assert.Null(Selection);
        Assert.Null(Find("arrow"));
    }

    [Fact]
    public void LightingAndGrid()
    {
        Run("host");
        Transform lighting = Find("Lighting").transform;
        string[] buttons = { "Day", "Night", "Dawn/Evening", "Bloodmoon" };
        for (int i = 0; i < 4; i++)
        {
            // Each lighting button must leave only its own child of Lighting active, in the order
            // of the buttons array.
            Play("click " + buttons[i]);
            Assert.Equal(Enumerable.Range(0, 4).Select(c => c == i), Tiles(lighting).Select(t => t.gameObject.activeSelf));
        }
        Play("click Grid");
        Assert.NotNull(Find("GridLines"));
        // The second Grid click hides the grid lines, and Unset is expected to be logged as an
        // unknown button.
        Play("click Grid; click Unset");
        Assert.Null(Find("GridLines"));
        Assert.Contains("unknown button", log.ToString());
    }

    [Fact]
    public void AssignTokenToPlayer()
    {
        // A selected Knight shows the Menu; choosing entry 1 once a second player has joined hands
        // the knight to that player.
        Run("host", "click Knight");
        Assert.NotNull(Find("Menu"));
        Play("join; frames 1; choose Menu 1");
        // The joined player is the last spawned identity that carries a PlayerManager.
        NetworkIdentity other = NetworkIdentity.spawned.Values.Last(i => i.GetComponent<PlayerManager>() != null);
        NetworkIdentity knight = Selection.GetComponent<NetworkIdentity>();
        Assert.Same(other.connectionToClient, knight.connectionToClient);
        Assert.Equal(other.netId, knight.GetComponent<ObjectPrefab>().PlayerAuthority);
        // The Menu is gone while the knight is dragged, back one frame after release, and gone
        // again once the floor is picked.
        Play("point 0.2 0.2; press 0; point 1.2 1.2");
        Assert.Null(Find("Menu"));
        Play("release 0; frames 1");
        Assert.NotNull(Find("Menu"));
        Play(PickFloor);
        Assert.Null(Find("Menu"));
    }

    // The host owns another player's piece while dragging it; the owner gets it back on release.
    [Fact]
    public void HostBorrowsPlayersPiece()
    {
        Run("host", "click Knight; join; frames 1; choose Menu 1; point 0.2 0.2; press 0; point 2.2 2.2");
        NetworkIdentity knight = Selection.GetComponent<NetworkIdentity>();
        // The owner is found through the netId stored in the knight's PlayerAuthority, so it is
        // the joined player's connection.
        NetworkConnection owner = NetworkIdentity.spawned[knight.GetComponent<ObjectPrefab>().PlayerAuthority].connectionToClient;
        // Mid-drag the host's own connection holds the piece.
        Assert.True(knight.hasAuthority);
        Play("release 0");
        Assert.Same(owner, knight.connectionToClient);
        Assert.False(knight.hasAuthority);
        Assert.Equal(new Vector3(2, 0, 2), knight.transform.position);
        // A piece deleted while borrowed leaves nothing to hand back later.
        Play("press 0; key f; release 0; " + PickFloor);
        // The floor picked after the deletion must still belong to this process's connection.
        Assert.True(Find("floor").GetComponent<NetworkIdentity>().hasAuthority);
        // A borrowed tile goes back to its owner, though its group was dragged.
        Play(Drag(1, 1, 2, 1));
        // First tile of the newly painted 2 by 1 area; the next two lines make it the joined
        // player's both in PlayerAuthority and in its connection.
        NetworkIdentity tile = Tiles(Areas().Single())[0].GetComponent<NetworkIdentity>();
        tile.GetComponent<ObjectPrefab>().PlayerAuthority = owner.identity.netId;
        Editor.player.ClientAuthority(tile, owner.identity);
        Play("point 1.2 1.2; press 0; point 4.2 4.2; release 0");
        Assert.Same(owner, tile.connectionToClient);
    }

    [Fact]
    public void NonHostPlayer()
    {
        // Picking as a plain client logs Not On Server and selects nothing.
        Run("client", PickFloor);
        Assert.Contains("Not On Server", log.ToString());
        Assert.Null(Selection);
        // Nor is a hit without a network identity, such as the ground.
        new GameObject("Ground").AddComponent<BoxCollider>().size = new Vector3(100, 0, 100);
        Play("point 5.2 5.2; press 0; release 0");
        Assert.Null(Selection);
        // The hit on the ground must not put an exception into the log.
        Assert.DoesNotContain("Exception", log.ToString());
        // As a plain client, painting with button 1 and clicking Knight create neither an area nor
        // a knight.
        Play("point -5.8 -7.8; press 1; point -3.8 -5.8; release 1; click Knight");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ChildManager>());
        Assert.Null(Find("knight(Clone)"));
    }

    [Fact]
    public void SpawnCube()
    {
        // Even a plain client can spawn a cube with key space: it appears at the origin, owned by
        // that client, and can be dragged to (3, 0, 2).
        Run("client", "key space");
        GameObject cube = Find("cube(Clone)");
        Assert.Equal(Vector3.zero, cube.transform.position);
        Assert.True(cube.GetComponent<NetworkIdentity>().hasAuthority);
        Play("point 0.2 0.2; press 0; point 3.2 2.2; release 0");
        Assert.Equal(new Vector3(3, 0, 2), cube.transform.position);
    }

    [Fact]
    public void Camera()
    {
        // Key c swaps Camera for Camera2, with the rig starting at (0, 20, 7).
        Run("host", "key c");
        Transform rig = Find("CameraRig").transform;
        Assert.Null(Find("Camera"));
        Assert.NotNull(Find("Camera2"));
        Assert.Equal(new Vector3(0, 20, 7), rig.position);
        // The expected moves, 1 in z for w 10 and 0.5 in x for d 5, both work out to 0.1 units per
        // count.
        Play("key w 10; key d 5");
        Assert.Equal(new Vector3(0.5f, 20, 8), rig.position);
        // Holding button 2, moving the pointer 5 units right and letting 9 frames pass turns the
        // rig to 10 degrees about y.
        Play("point 0.2 0.2; press 2; point 5.2 0.2; frames 9");
        Assert.Equal(new Vector3(0, 10, 0), rig.eulerAngles);
        // Pitched down, the rig still turns about its own up axis.
        rig.eulerAngles = new Vector3(30, 10, 0);
        Vector3 up = rig.up;
        Play("frames 5");
        Assert.Equal(up, rig.up);
    }

    [Fact]
    public void Quit()
    {
        // The Quit button is checked through Example.quit rather than by ending the process.
        Run("host", "click Quit");
        Assert.True(Example.quit);
    }
}
