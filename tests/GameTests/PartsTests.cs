/*
 * Calls single game parts directly, the way their callers do, mostly on a Game booted to the start
 * screen. The Base tests cover phone paths, XML and Lua-table writing, folder emptying, timestamps
 * and table cell parsing. ModelInfo records a map object and rebuilds it. The navigation tests
 * switch NavMeshSourceTag components and collect build sources. Others cover mesh combining, the
 * debug panel, see-through buildings, timers, path food spawning and how each bot kind picks its
 * target. Private methods such as CheckTarget are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The parts that other callers use (issue 18): each called as its callers call it, on the game
/// that the start boots to its start screen (scene Game1: CreateGame, the map, the main player).
/// </summary>
public class PartsTests
{
    static void Near(Vector3 expected, Vector3 actual)
    {
        // Vectors match when they differ by less than 0.001 in length, which leaves room for float
        // rounding in transform maths.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
    }

    static Transform MapPart(string path)
    {
        // Finds a path under the current map's Scenes object; Transform.Find gives null when no
        // such path exists.
        return CreateGame.Instance.Scenes.transform.Find(path);
    }

    // ---- Base ---------------------------------------------------------------------------------

    [Fact]
    public void BasePathsOnThePhoneReachTheBundledTablesAndTheDownloadFolder()
    {
        Game game = new Game();
        // InitPath runs after the Game is built, so the persistent folder it picks up is this
        // test's own.
        Base.InitPath();

        string url = Base.GetStreamingAssetsFullPath("LocalData/Config/Map.json");
        // On the phone path, bundled files sit inside the package and are reached with a jar:file
        // URL ending in !/assets.
        Assert.Equal("jar:file://" + Application.dataPath + "!/assets/LocalData/Config/Map.json", url);
        // Reading that URL must return the bundled map table, which is recognised by a map name it
        // contains.
        Assert.Contains("Downtown", new WWW(url).text);

        // Backslashes in the given path come out as forward slashes under the persistent folder.
        Assert.Equal(game.Folder + "/LocalData/Config/Map.json", Base.DownLoadWritePath("LocalData\\Config\\Map.json"));
        Assert.Equal("file://" + game.Folder + "/a/b.json", Base.DownLoadReadPath("a/b.json"));
        Assert.Equal(game.Folder + "/a/b.json", Base.DownLoadReadPath("a/b.json", false));
    }

    [Fact]
    public void BaseXmlWritesAnObjectAndReadsItBackFromTheFileOrItsBytesAndGivesNullOnBadData()
    {
        string file = Path.Combine(Path.GetTempPath(), "parts-" + Guid.NewGuid().ToString("N") + ".xml");
        // The file starts with 5000 x characters, so writing must replace the whole content, or
        // reading it back would fail on the leftover text.
        File.WriteAllText(file, new string('x', 5000));
        Info info = new Info { UUId = 7, ExpId = 2, ModelName = "Box", Parent = "Foods", PosX = 1.5 };
        info.PathList.Add(new PathPos { Name = "P1", PosZ = -3 });
        try
        {
            // The type argument is object, so the written XML must follow the runtime type for
            // reading it back as Info to work.
            Base.ObjectToXml<object>(file, info);

            Info fromFile = Base.XmlToObjectWithFileName<Info>(file);
            Info fromBytes = Base.XmlToObjectWithXmlData<Info>(File.ReadAllBytes(file));
            foreach (Info read in new[] { fromFile, fromBytes })
            {
                Assert.Equal(7, read.UUId);
                Assert.Equal(2, read.ExpId);
                Assert.Equal("Box", read.ModelName);
                Assert.Equal("Foods", read.Parent);
                Assert.Equal(1.5, read.PosX);
                Assert.Equal("P1", Assert.Single(read.PathList).Name);
                Assert.Equal(-3, read.PathList[0].PosZ);
            }
            // Truncated XML gives null instead of an exception.
            Assert.Null(Base.XmlToObjectWithXmlData<Info>(Encoding.UTF8.GetBytes("<Info><UUId>7")));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void BaseDeleteDirEmptiesTheFolderAndKeepsIt()
    {
        string dir = Path.Combine(Path.GetTempPath(), "parts-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "sub", "deeper"));
        File.WriteAllText(Path.Combine(dir, "a.json"), "{}");
        File.WriteAllText(Path.Combine(dir, "sub", "deeper", "b.json"), "{}");

        // DeleteDir removes files and nested folders but keeps the folder itself.
        Assert.True(Base.DeleteDir(dir));
        Assert.True(Directory.Exists(dir));
        Assert.Empty(Directory.GetFileSystemEntries(dir));
        Directory.Delete(dir);
        // On a folder that no longer exists, it still returns true.
        Assert.True(Base.DeleteDir(dir));
    }

    /// <summary>
    /// Mixes simple properties, a null string, a list and a public field to show which members
    /// ObjectToLuaTable writes.
    /// </summary>
    public class LuaRow
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Empty { get; set; }
        public bool On { get; set; }
        public double Rate { get; set; }
        public float Size { get; set; }
        public List<int> Ids { get; set; }
        public int Field;
    }

    [Fact]
    public void BaseObjectToLuaTableWritesTheSimplePropertiesOnly()
    {
        LuaRow row = new LuaRow { Id = 3, Name = "Downtown", On = true, Rate = 0.25, Size = 1.5f, Ids = new List<int> { 1 }, Field = 9 };

        string lua = Base.ObjectToLuaTable(row);
        Assert.StartsWith("{", lua);
        // The output is parsed with LitJson here, so it must also be valid JSON object text.
        JsonData table = JsonMapper.ToObject(lua);

        // Only Id, Name, On, Rate and Size are written; the null Empty, the list Ids and the field
        // Field are left out. Keys are sorted ordinally because their order is not part of the
        // contract.
        Assert.Equal(new[] { "Id", "Name", "On", "Rate", "Size" }, table.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray());
        Assert.Equal(3, (int)table["Id"]);
        Assert.Equal("Downtown", (string)table["Name"]);
        Assert.True((bool)table["On"]);
        Assert.Equal(0.25, (double)table["Rate"]);
        Assert.Equal(1.5, (double)table["Size"]);
    }

    [Fact]
    public void BaseTimeStampIsUnixSecondsAndParseJsonValueReadsTableCells()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The range allows for a second boundary passing between the two reads.
        Assert.InRange(Base.GetTimeStamp(), now - 1, now + 2);

        Assert.Equal("Harbor", Base.ParseJsonValue(typeof(string), new JsonData("Harbor")));
        Assert.Equal(60, Base.ParseJsonValue(typeof(int), new JsonData(60)));
        Assert.Equal(1.4f, Base.ParseJsonValue(typeof(float), new JsonData(1.4)));
        // Int lists are read from pipe-separated text, and "0" gives an empty list, as a number 0
        // does for string lists.
        Assert.Equal(new List<int> { 3, 5, 8 }, Base.ParseJsonValue(typeof(List<int>), new JsonData("3|5|8")));
        Assert.Empty((List<int>)Base.ParseJsonValue(typeof(List<int>), new JsonData("0")));
        Assert.Equal(new List<string> { "a", "b" }, Base.ParseJsonValue(typeof(List<string>), new JsonData("a|b")));
        Assert.Empty((List<string>)Base.ParseJsonValue(typeof(List<string>), new JsonData(0)));
        // A bool cell gives null: that type is not converted.
        Assert.Null(Base.ParseJsonValue(typeof(bool), new JsonData(true)));
    }

    // ---- ModelInfo ----------------------------------------------------------------------------

    [Fact]
    public void ModelInfoRecordsAMapObjectAndCreateRebuildsItUnderSceneWithItsParentAndPathPoints()
    {
        Game game = new Game();
        Transform foods = MapPart("Foods");
        // Moving the parent and scaling and turning the cube makes world and local values differ,
        // so the later checks compare world placement through a moved parent.
        foods.localPosition = new Vector3(1, 0, 2);
        Transform cube = foods.GetChild(0);
        cube.localScale = new Vector3(2, 1, 3);
        cube.rotation = Quaternion.Euler(0, 90, 0);
        ModelInfo original = cube.GetComponent<ModelInfo>();
        original.PathList.Add(MapPart("ExplorePosition/Point1"));
        original.PathList.Add(MapPart("ExplorePosition/Point2"));

        Info info = original.GetModelConfig();
        Assert.Equal("Cube", info.ModelName);
        Assert.Equal("Foods", info.Parent);
        // ParentUUId is the instance id of the parent object.
        Assert.Equal(foods.GetInstanceID(), info.ParentUUId);
        Assert.Equal(1, info.ExpId);
        Assert.True(info.IsEat);
        Assert.Equal(2, info.PathList.Count);

        // Two creates from one Info must share one new Foods parent under a new root named Scene.
        ModelInfo copy = ModelInfo.Create(info);
        ModelInfo second = ModelInfo.Create(info);

        Assert.Equal("Cube", copy.name);
        Assert.Equal("Foods", copy.transform.parent.name);
        Assert.Equal("Scene", copy.transform.parent.parent.name);
        Assert.Null(copy.transform.parent.parent.parent);
        Assert.Same(copy.transform.parent, second.transform.parent);
        // Scene holds one child after both creates, so the parent is found again instead of being
        // made twice.
        Assert.Equal(1, GameObject.Find("Scene").transform.childCount);
        Near(cube.position, copy.transform.position);
        Near(cube.lossyScale, copy.transform.lossyScale);
        // Quaternion == compares within Unity's tolerance, so rounding in the rebuilt rotation is
        // allowed.
        Assert.True(cube.rotation == copy.transform.rotation);
        Assert.Equal(1, copy.ExpId);
        Assert.True(copy.IsEat);
        Assert.Equal(new[] { "Point1", "Point2" }, copy.PathList.Select(p => p.name).ToArray());
        Near(original.PathList[0].position, copy.PathList[0].position);
        Near(original.PathList[1].position, copy.PathList[1].position);
        // The rebuilt path points are parented to the copy itself.
        Assert.Same(copy.transform, copy.PathList[0].parent);

        info.Parent = "Scene";
        // With Parent set to Scene, the copy goes straight under the Scene root.
        Assert.Same(GameObject.Find("Scene").transform, ModelInfo.Create(info).transform.parent);
        info.ModelName = "NoSuchModel";
        // An unknown model name gives null instead of an object.
        Assert.Null(ModelInfo.Create(info));
    }

    [Fact]
    public void ModelInfoDestorySelfRemovesFoodButInChickenModeSmallFoodComesBack()
    {
        Game game = new Game();
        Transform foods = MapPart("Foods");
        ModelInfo cube = foods.GetChild(0).GetComponent<ModelInfo>();
        // Children 0 and 3 have ExpId 1 and 2, which chicken mode treats differently.
        ModelInfo box = foods.GetChild(3).GetComponent<ModelInfo>();
        ModelInfo other = foods.GetChild(1).GetComponent<ModelInfo>();
        Assert.Equal(1, cube.ExpId);
        Assert.Equal(2, box.ExpId);

        // In the mode the Game boots into, the food is destroyed; Unity's == reports it as null
        // from the next frame.
        other.DestorySelf();
        game.Wait(0.02f);
        Assert.True(other == null);

        // GameMode is static; the next Game's static reset puts it back for later tests.
        CreateGame.GameMode = ConstData.GameMode.Chicken;
        cube.DestorySelf();
        box.DestorySelf();
        game.Wait(0.02f);
        // In chicken mode the ExpId 2 box is destroyed, while the ExpId 1 cube is only hidden.
        Assert.True(box == null);
        Assert.True(cube != null);
        Assert.False(cube.gameObject.activeSelf);
        // Checks 0.2 s before and after FoodRebornTime bracket the cube's return.
        game.Wait(ConstData.FoodRebornTime - 0.2f);
        Assert.False(cube.gameObject.activeSelf);
        game.Wait(0.4f);
        Assert.True(cube.gameObject.activeSelf);
    }

    // ---- navigation sources -------------------------------------------------------------------

    static GameObject NavSource(string name, Transform parent, bool enabled)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        go.AddComponent<NavMeshSourceTag>().enabled = enabled;
        return go;
    }

    [Fact]
    public void BuildingNavMgrEatAndMoveSwitchOnTheBuildingsNavSources()
    {
        Game game = new Game();
        // Buildings and BuildingsNav mirror each other with same-named blocks and children; the
        // checks below show that a building's nav twin is the child at the same index under the
        // matching block.
        Transform buildings = new GameObject("Buildings").transform;
        Transform nav = new GameObject("BuildingsNav").transform;
        Transform block = new GameObject("Block").transform;
        Transform navBlock = new GameObject("Block").transform;
        block.SetParent(buildings);
        navBlock.SetParent(nav);
        GameObject eaten = NavSource("Building", block, false);
        GameObject moved = NavSource("Building", block, false);
        NavMeshSourceTag eatenNav = NavSource("Nav", navBlock, false).GetComponent<NavMeshSourceTag>();
        NavMeshSourceTag movedNav = NavSource("Nav", navBlock, false).GetComponent<NavMeshSourceTag>();
        BuildingNavMgr mgr = new GameObject("BuildingNavMgr").AddComponent<BuildingNavMgr>();
        mgr.buildings = buildings;
        mgr.buildingsNav = nav;
        // One frame lets the manager start up and set Instance.
        game.Wait(0.02f);
        Assert.Same(mgr, BuildingNavMgr.Instance);

        BuildingNavMgr.Instance.EatBuilding(eaten);
        // EatBuilding destroys the building and turns on only its own nav twin, not its sibling's.
        Assert.True(eaten == null);
        Assert.True(eatenNav.enabled);
        Assert.False(movedNav.enabled);

        BuildingNavMgr.Instance.BuildingMove(moved);
        // BuildingMove keeps the building and turns on both its own tag and its twin.
        Assert.True(moved.GetComponent<NavMeshSourceTag>().enabled);
        Assert.True(movedNav.enabled);

        GameObject stranger = MapPart("Buildings").GetChild(0).gameObject;
        // A building outside the manager's trees is left in place by both calls.
        BuildingNavMgr.Instance.EatBuilding(stranger);
        BuildingNavMgr.Instance.BuildingMove(stranger);
        Assert.True(stranger != null);
    }

    [Fact]
    public void NavMeshSourceTagCollectsTheActiveMeshesAndTerrains()
    {
        Game game = new Game();
        GameObject mesh = NavSource("Mesh", null, true);
        mesh.transform.position = new Vector3(1, 2, 3);
        mesh.transform.rotation = Quaternion.Euler(0, 90, 0);
        GameObject noMesh = NavSource("NoMesh", null, true);
        noMesh.GetComponent<MeshFilter>().sharedMesh = null;
        NavSource("Hidden", null, true).SetActive(false);
        // Removing the MeshFilter leaves a tag with nothing to supply, which Collect skips.
        UnityEngine.Object.DestroyImmediate(NavSource("Gone", null, true).GetComponent<MeshFilter>());
        GameObject ground = new GameObject("Terrain");
        ground.transform.position = new Vector3(-5, 0, 7);
        ground.transform.rotation = Quaternion.Euler(0, 45, 0);
        ground.transform.localScale = new Vector3(2, 2, 2);
        Terrain terrain = ground.AddComponent<Terrain>();
        terrain.terrainData = new TerrainData();
        ground.AddComponent<NavMeshSourceTag>();

        // The list starts with a stray entry that Collect must clear.
        List<NavMeshBuildSource> sources = new List<NavMeshBuildSource> { new NavMeshBuildSource() };
        NavMeshSourceTag.Collect(ref sources);

        // Only the active object with a mesh and the terrain are collected; the null mesh, the
        // inactive object and the one without a MeshFilter are not.
        Assert.Equal(2, sources.Count);
        Assert.Equal(NavMeshBuildSourceShape.Mesh, sources[0].shape);
        Assert.Same(mesh.GetComponent<MeshFilter>().sharedMesh, sources[0].sourceObject);
        // A mesh source carries the object's full local-to-world matrix, so it maps points as the
        // transform does.
        Near(mesh.transform.TransformPoint(new Vector3(1, 0, 0)), sources[0].transform.MultiplyPoint(new Vector3(1, 0, 0)));
        Assert.Equal(NavMeshBuildSourceShape.Terrain, sources[1].shape);
        Assert.Same(terrain.terrainData, sources[1].sourceObject);
        // The terrain source carries translation only: (1,0,0) moved by (-5,0,7) gives (-4,0,7),
        // with the 45° turn and the scale of 2 left out.
        Near(new Vector3(-4, 0, 7), sources[1].transform.MultiplyPoint(new Vector3(1, 0, 0)));
    }

    [Fact]
    public void CreateMeshCombinesItsChildrensMeshesOnStart()
    {
        Game game = new Game();
        GameObject root = new GameObject("City");
        root.AddComponent<CreateMesh>();
        foreach (float x in new[] { 10f, -4f })
        {
            GameObject part = new GameObject("Part");
            part.transform.SetParent(root.transform);
            part.transform.localPosition = new Vector3(x, 0, 1);
            part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up } };
        }
        GameObject lone = new GameObject("Lone");
        lone.AddComponent<CreateMesh>();
        // Nothing is combined until Start runs on the next frame.
        Assert.Null(root.GetComponent<MeshFilter>());

        game.Wait(0.02f);

        Mesh combined = root.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal("tCombineMesh", combined.name);
        // Vertices come in child order, each shifted by its child's local position: (0,0,0) and
        // (0,1,0) under (10,0,1) give (10,0,1) and (10,1,1). The childless Lone gets no
        // MeshFilter.
        Assert.Equal(new[] { new Vector3(10, 0, 1), new Vector3(10, 1, 1), new Vector3(-4, 0, 1), new Vector3(-4, 1, 1) }, combined.vertices);
        Assert.Null(lone.GetComponent<MeshFilter>());
    }

    [Fact]
    public void CreateMeshKeepsTheChildrensMeshesWhereTheyAreUnderAMovedRootAndCombinesNoEmptyPart()
    {
        Game game = new Game();
        GameObject root = new GameObject("City");
        root.transform.position = new Vector3(5, 0, -3);
        root.transform.rotation = Quaternion.Euler(0, 90, 0);
        root.transform.localScale = new Vector3(2, 2, 2);
        root.AddComponent<CreateMesh>();
        GameObject part = new GameObject("Part");
        part.transform.SetParent(root.transform);
        part.transform.localPosition = new Vector3(1, 0, 2);
        part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up } };

        game.Wait(0.02f);
        // The combine must log no line that starts with this colour-tagged prefix.
        Assert.DoesNotContain(MyDebug.names, line => line.StartsWith("<color=#A90404FF>"));
        Vector3[] vertices = root.GetComponent<MeshFilter>().sharedMesh.vertices;
        Assert.Equal(2, vertices.Length);
        // The vertices are in the root's local space, so mapping them back through the moved,
        // turned and scaled root must land on the part's world points.
        Near(part.transform.TransformPoint(Vector3.zero), root.transform.TransformPoint(vertices[0]));
        Near(part.transform.TransformPoint(Vector3.up), root.transform.TransformPoint(vertices[1]));
    }

    // ---- ShowDebug ----------------------------------------------------------------------------

    [Fact]
    public void ShowDebugShowsItsMessagesAndItsButtonHidesThem()
    {
        Game game = new Game();
        GameObject scrollView = new GameObject("DebugView");
        GameObject content = new GameObject("Content");
        content.transform.SetParent(scrollView.transform);
        content.AddComponent<Text>();
        GameObject button = new GameObject("DebugBtn");
        button.AddComponent<Button>();
        ShowDebug debug = new GameObject("ShowDebug").AddComponent<ShowDebug>();
        debug.scrollViewPrefab = scrollView;
        debug.debugBtnPrefab = button;
        // Messages are added while the panel is hidden; setting IsShow to true builds the view
        // from all of them.
        debug.IsShow = false;
        ShowDebug.Add("fps", "60");
        ShowDebug.Add("mode", "Normal");

        debug.IsShow = true;
        string shown = game.Screen();
        // Each message shows as key:value on its own line, in the order it was added.
        Assert.Contains("Canvas/Panel/DebugView(Clone)/Content  \"fps:60\\nmode:Normal\\n\"", shown);
        Assert.Contains("Canvas/Panel/DebugBtn(Clone)  [button]", shown);

        // The click writes nothing to the output and hides both the view and the button.
        Assert.Equal(string.Empty, game.Run("click DebugBtn(Clone)"));
        Assert.DoesNotContain("Canvas/Panel/Debug", game.Screen());

        ShowDebug.Add("exp", "10");
        debug.IsShow = true;
        shown = game.Screen();
        Assert.Contains("Canvas/Panel/DebugView(Clone)/Content  \"fps:60\\nmode:Normal\\nexp:10\\n\"", shown);
        // Showing the panel again gives one button, not a second one.
        Assert.Single(shown.Split('\n'), l => l.StartsWith("Canvas/Panel/DebugBtn(Clone)"));

        debug.IsShow = false;
        Assert.DoesNotContain("Canvas/Panel/Debug", game.Screen());
    }

    // ---- Transparent --------------------------------------------------------------------------

    [Fact]
    public void TransparentSeesThroughBuildingsBetweenThePlayerAndTheCamera()
    {
        Game game = new Game();
        GameObject viewer = new GameObject("Viewer");
        // The viewer stands far out at (200,2,200); buildings are placed along the line from the
        // ground point below it toward the camera.
        viewer.transform.position = new Vector3(200, 2, 200);
        viewer.AddComponent<Transparent>();
        Vector3 camera = Camera.main.transform.position;
        Vector3 eye = new Vector3(200, 0, 200);
        Vector3 dir = (camera - viewer.transform.position).normalized;
        Transform[] buildings = { MapPart("Buildings").GetChild(0), MapPart("Buildings").GetChild(1), MapPart("Buildings").GetChild(2) };
        Func<Transform, string> look = b => string.Join(",", b.GetComponent<MeshRenderer>().materials.Select(m => m.name));
        Vector3 away = new Vector3(200, 2, 300);

        buildings[0].position = eye + dir * 10;
        buildings[1].position = eye + dir * 20;
        game.Wait(0.1f);
        // Buildings on that line, at 10 and 20 units, get HuiSheBanTouMaterial; building 2, off
        // the line, keeps Building.
        Assert.Equal("HuiSheBanTouMaterial", look(buildings[0]));
        Assert.Equal("HuiSheBanTouMaterial", look(buildings[1]));
        Assert.Equal("Building", look(buildings[2]));

        buildings[1].position = away;
        game.Wait(0.02f);
        // A building moved off the line gets its material back, while the one still in the way
        // keeps the swap.
        Assert.Equal("Building", look(buildings[1]));
        Assert.Equal("HuiSheBanTouMaterial", look(buildings[0]));

        buildings[0].position = away + new Vector3(0, 0, 20);
        game.Wait(0.02f);
        Assert.Equal("Building", look(buildings[0]));

        StringWriter log = new StringWriter();
        TextWriter console = UnityEngine.Debug.s_Out;
        // Debug output goes to a StringWriter so that any exception logged while see-through
        // buildings are destroyed shows up in the check at the end.
        UnityEngine.Debug.s_Out = log;
        try
        {
            buildings[0].position = eye + dir * 10;
            game.Wait(0.02f);
            UnityEngine.Object.DestroyImmediate(buildings[0].gameObject);
            game.Wait(0.02f);
            buildings[1].position = eye + dir * 10;
            buildings[2].position = eye + dir * 20;
            game.Wait(0.02f);
            UnityEngine.Object.DestroyImmediate(buildings[1].gameObject);
            game.Wait(0.02f);
            // After two swapped buildings are destroyed, the remaining one still switches over and
            // back.
            Assert.Equal("HuiSheBanTouMaterial", look(buildings[2]));
            buildings[2].position = away;
            game.Wait(0.02f);
            Assert.Equal("Building", look(buildings[2]));
        }
        finally
        {
            UnityEngine.Debug.s_Out = console;
        }
        Assert.DoesNotContain("[Exception]", log.ToString());
    }

    // ---- TimeControler ------------------------------------------------------------------------

    [Fact]
    public void TimeControlerCountsDownEachSecondAndEndsOnce()
    {
        Game game = new Game();
        GameObject host = new GameObject("Timers");
        TimeControler hours = host.AddComponent<TimeControler>();
        List<string> hourTicks = new List<string>();
        hours.myTimeHandle = hourTicks.Add;
        // Ticks start one second below the given value: 3601 reads 01:00:00, then 00:59:59, so 1.5
        // s gives two ticks.
        hours.StartTiming(3601);
        TimeControler minutes = host.AddComponent<TimeControler>();
        // With IsShowHour false the hour part is dropped, not folded into minutes: 3661 s reads
        // 01:01, not 61:01.
        minutes.IsShowHour = false;
        List<string> minuteTicks = new List<string>();
        minutes.myTimeHandle = minuteTicks.Add;
        minutes.StartTiming(3662);
        TimeControler shortOne = host.AddComponent<TimeControler>();
        List<string> shortTicks = new List<string>();
        int ends = 0;
        shortOne.myTimeHandle = shortTicks.Add;
        shortOne.myTimeIsOverHandle = () => ends++;
        // With 2 s the ticks are 00:00:01 and 00:00:00. The end handler fires once about a second
        // later, and no further ticks or ends follow.
        shortOne.StartTiming(2);

        game.Wait(1.5f);
        Assert.Equal(new[] { "01:00:00", "00:59:59" }, hourTicks);
        Assert.Equal(new[] { "01:01", "01:00" }, minuteTicks);
        Assert.Equal(new[] { "00:00:01", "00:00:00" }, shortTicks);
        Assert.Equal(0, ends);

        game.Wait(1);
        Assert.Equal(1, ends);
        game.Wait(3);
        Assert.Equal(2, shortTicks.Count);
        Assert.Equal(1, ends);
    }

    // ---- PathMoveManage -----------------------------------------------------------------------

    [Fact]
    public void PathFoodCopiesAppearEveryTimeSecondsUpToMaxMountAndAreReplaced()
    {
        Game game = new Game();
        // Uses the first food path of the current map's path list.
        FoodPathData path = GameCache.GetInstance().FoodPathData[CreateGame.Instance.CurMapData.GetPathList()[0]];
        Transform food = MapPart(path.Resource);
        // The copies are the active siblings of the template food; the template itself stays
        // hidden.
        Func<List<Transform>> copies = () => food.parent.Cast<Transform>().Where(t => t != food && t.gameObject.activeSelf).ToList();
        Assert.False(food.gameObject.activeSelf);

        // Time × MaxMount seconds lets one copy appear per Time until MaxMount copies exist.
        game.Wait(path.Time * path.MaxMount);
        Assert.Equal(path.MaxMount, copies().Count);
        Assert.All(copies(), c => Assert.NotNull(c.GetComponent<ModelInfo>()));

        UnityEngine.Object.Destroy(copies()[0].gameObject);
        UnityEngine.Object.Destroy(copies()[1].gameObject);
        // After two copies are destroyed they come back one per Time, not both at once: the first
        // just after Time, the second just after twice Time.
        game.Wait(path.Time - 0.1f);
        Assert.Equal(path.MaxMount - 2, copies().Count);
        game.Wait(0.2f);
        Assert.Equal(path.MaxMount - 1, copies().Count);
        game.Wait(path.Time - 0.2f);
        Assert.Equal(path.MaxMount - 1, copies().Count);
        game.Wait(0.2f);
        Assert.Equal(path.MaxMount, copies().Count);
        game.Wait(path.Time * 2);
        // The count never goes above MaxMount.
        Assert.Equal(path.MaxMount, copies().Count);
    }

    [Fact]
    public void RemovePathFoodTakesTheCopiesWithTheFoodAndCanBeCalledAgain()
    {
        Game game = new Game();
        FoodPathData path = GameCache.GetInstance().FoodPathData[CreateGame.Instance.CurMapData.GetPathList()[0]];
        Transform parent = MapPart(path.Resource).parent;
        game.Wait(path.Time * 2);
        Assert.True(parent.childCount > 1);

        PathMoveManage.Instance.RemovePathFood();
        game.Wait(0.02f);
        // RemovePathFood takes the template with its copies; after that the parent stays empty,
        // and a second call changes nothing.
        Assert.Equal(0, parent.childCount);

        PathMoveManage.Instance.RemovePathFood();
        game.Wait(path.Time * 2);
        Assert.Equal(0, parent.childCount);
    }

    // ---- the AI kinds -------------------------------------------------------------------------

    static OtherPlayer Bot(ConstData.AIType kind)
    {
        // Uses the first level-1 data of the given AI kind, on the starting role's model.
        BotAIData data = GameCache.GetInstance().BotAIData.Values.First(d => d.Type == (int)kind && d.Level == 1);
        return OtherPlayer.CreateOtherPlayer(GameCache.GetInstance().ModelData[ConstData.RoleStartID], data, Color.red);
    }

    static Transform CheckTarget(BaseAI ai)
    {
        return (Transform)typeof(BaseAI).GetMethod("CheckTarget", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ai, null);
    }

    /// <summary>
    /// A spot far from the map's contents, so only the objects that Hunt places are in range.
    /// </summary>
    static readonly Vector3 Field = new Vector3(300, 0, 300);

    /// <summary>A hunter of level 2 out in an empty field, a smaller bot and a bigger one, and food.</summary>
    static BaseAI Hunt(Game game, ConstData.AIType kind, out OtherPlayer prey, out OtherPlayer bigger, out Transform food)
    {
        OtherPlayer hunter = Bot(kind);
        prey = Bot(ConstData.AIType.Murder);
        bigger = Bot(ConstData.AIType.Murder);
        food = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Model/Cube"))).transform;
        game.Wait(0.02f);
        hunter._CurExp = 40;
        // CheckLevel applies the new exp at once, without waiting for a frame.
        hunter.CheckLevel();
        bigger._CurExp = 100;
        bigger.CheckLevel();
        hunter.transform.position = Field;
        // The prey is 6 units along +z, the bigger bot 3 units along -z and the food 4 units along
        // +x.
        prey.transform.position = Field + new Vector3(0, 0, 6);
        bigger.transform.position = Field + new Vector3(0, 0, -3);
        food.position = Field + new Vector3(4, 0.5f, 0);
        return hunter.GetComponent<BaseAI>();
    }

    [Theory]
    [InlineData(ConstData.AIType.Murder)]
    [InlineData(ConstData.AIType.Achievement)]
    [InlineData(ConstData.AIType.Social)]
    public void HuntingAIsPickASmallerPlayerThenFoodThenAnExplorePoint(ConstData.AIType kind)
    {
        Game game = new Game();
        BaseAI ai = Hunt(game, kind, out OtherPlayer prey, out OtherPlayer bigger, out Transform food);
        Assert.Equal(kind.ToString() + "AI", ai.GetType().Name);

        // Hunting kinds choose the smaller player even though the food is closer, and they never
        // choose the bigger bot.
        Assert.Same(prey.transform, CheckTarget(ai));

        prey.transform.position = Field + new Vector3(0, 0, 30);
        // With the prey 30 units away, the food comes next.
        Assert.Same(food, CheckTarget(ai));

        food.position = Field + new Vector3(-30, 0.5f, 0);
        Transform point = CheckTarget(ai);
        // With nothing in reach, the target is a child of ExplorePosition.
        Assert.Same(MapPart("ExplorePosition"), point.parent);
    }

    [Theory]
    [InlineData(ConstData.AIType.Social)]
    [InlineData(ConstData.AIType.Achievement)]
    public void AnAIOnItsWayToAnExplorePointTurnsToFoodThatComesInRange(ConstData.AIType kind)
    {
        Game game = NormalMatchTests.StartMatch("StartBtn");
        BaseAI ai = Bot(kind).GetComponent<BaseAI>();
        ai.transform.position = Field;
        // In a running match the bot has already set off toward an explore point.
        game.Wait(0.1f);
        Assert.Same(MapPart("ExplorePosition"), ai.target.parent);

        Transform food = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Model/Cube"))).transform;
        food.position = ai.transform.position + new Vector3(4, 0.5f, 0);
        game.Wait(0.02f);
        // One frame is enough for the bot to switch to food that appears 4 units away.
        Assert.Same(food, ai.target);
    }

    [Fact]
    public void HuntingAIGivesUpAPlayerItHasFollowedForItsFollowRadius()
    {
        Game game = new Game();
        BaseAI ai = Hunt(game, ConstData.AIType.Murder, out OtherPlayer prey, out OtherPlayer bigger, out Transform food);
        float follow = ai.GetComponent<OtherPlayer>().CurAIData.FollowRadius;
        Assert.Same(prey.transform, CheckTarget(ai));

        // Hunter, prey and food move together, so their spacing stays the same. After FollowRadius
        // − 1 units the prey is kept; after FollowRadius + 1 units it is dropped for the food.
        Vector3 step = new Vector3(follow - 1, 0, 0);
        ai.transform.position += step;
        prey.transform.position += step;
        food.position += step;
        Assert.Same(prey.transform, CheckTarget(ai));

        ai.transform.position += Vector3.right * 2;
        prey.transform.position += Vector3.right * 2;
        food.position += Vector3.right * 2;
        Assert.Same(food, CheckTarget(ai));
    }

    [Fact]
    public void ExploreAIPicksFoodThenAnUnvisitedPointThenASmallerPlayer()
    {
        Game game = new Game();
        BaseAI ai = Hunt(game, ConstData.AIType.Explore, out OtherPlayer prey, out OtherPlayer bigger, out Transform food);

        // Explore reverses the order and takes the food first.
        Assert.Same(food, CheckTarget(ai));

        food.position = Field + new Vector3(-30, 0.5f, 0);
        Assert.Same(MapPart("ExplorePosition"), CheckTarget(ai).parent);

        Transform points = MapPart("ExplorePosition");
        Transform parked = new GameObject("Parked").transform;
        // The points are taken away while the second explorer is made, then put back and listed as
        // already walked, so it has no unvisited point left.
        while (points.childCount > 0)
        {
            points.GetChild(0).SetParent(parked);
        }
        BaseAI visitedAll = Hunt(game, ConstData.AIType.Explore, out OtherPlayer prey2, out _, out Transform food2);
        while (parked.childCount > 0)
        {
            parked.GetChild(0).SetParent(points);
        }
        visitedAll.walkPoint.AddRange(points.Cast<Transform>());
        visitedAll.transform.position = Field + new Vector3(100, 0, 0);
        prey2.transform.position = visitedAll.transform.position + new Vector3(0, 0, 6);
        food2.position = Field + new Vector3(-30, 0.5f, 0);
        // With every point visited, the smaller player is chosen even though food exists farther
        // off.
        Assert.Same(prey2.transform, CheckTarget(visitedAll));

        prey2.transform.position += new Vector3(0, 0, 30);
        // With the prey also out of reach, the target falls back to an explore point, even though
        // all of them have been visited.
        Assert.Same(points, CheckTarget(visitedAll).parent);
    }

    // ---- small parts --------------------------------------------------------------------------

    [Fact]
    public void IsSameOrSubclassOfTellsAComponentsKind()
    {
        GameObject go = new GameObject("Parts");
        BoxCollider box = go.AddComponent<BoxCollider>();
        Assert.True(box.IsSameOrSubclassOf<BoxCollider>());
        Assert.True(box.IsSameOrSubclassOf<Collider>());
        Assert.False(box.IsSameOrSubclassOf<Rigidbody>());
        // A null component matches no kind.
        Assert.False(((Component)null).IsSameOrSubclassOf<Collider>());
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void NodeCostIsTheSumOfBothCosts()
    {
        // fCont is gCost plus hCont: 14 + 30 = 44.
        Assert.Equal(44, new Node { gCost = 14, hCont = 30 }.fCont);
    }

    [Fact]
    public void TestScriptLoadsSceneTest2OnSpaceAndKeepsItselfAndItsMessage()
    {
        Game game = new Game();
        GameObject test = new GameObject("Test");
        test.AddComponent<Test>();
        game.Wait(0.02f);
        MessageUI message = MessageUI.Instance;
        // Within its first frames, Test shows a message titled asdasd.
        Assert.Equal("asdasd", message.Title.text);
        Assert.Contains("\"asdasd\"", game.Screen());

        game.Run("key Space");

        // Space loads scene test2, which removes CreateGame with the old scene while the Test
        // object and its message survive.
        Assert.Equal("test2", SceneManager.GetActiveScene().name);
        Assert.True(CreateGame.Instance == null);
        Assert.True(test != null);
        Assert.True(message != null, "the message was destroyed with the scene");
        Assert.Equal("asdasd", message.Title.text);
    }
}
