/*
 * Builds one of three test scenes from named GameObjects and then drives it with text commands.
 * Build deactivates every root left from an earlier scene, calls that scene's builder, and runs
 * the first frame. Do splits a command into a verb, a path and an argument, then finds its target
 * by the tail of its hierarchy path. It then sets a UI value, clicks a button, invokes a method,
 * paints a tile or advances time. Print walks the active hierarchy and reports what those commands
 * change. The tiles scene and the paint command fill _tiles and _painted, and Print reads them
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the editor's part: builds each scene's GameObjects with the names that the scripts look up,
/// sets the fields that the Inspector would, and carries out typed input.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Tiles that paint can place, keyed by the last word of its argument. The tiles scene fills it
    /// with town and camp, and rebuilding that scene overwrites the same two keys.
    /// </summary>
    private static readonly Dictionary<string, TileBase> _tiles = new Dictionary<string, TileBase>();
    /// <summary>
    /// Every cell that has ever been painted. Print checks only these cells and lists the ones that
    /// still hold a tile.
    /// </summary>
    private static readonly HashSet<Vector3Int> _painted = new HashSet<Vector3Int>();

    public static void Build(string scene)
    {
        // Loading a scene unloads the one before.
        foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            // Roots are deactivated, not destroyed. Print returns at an inactive object, so it
            // shows only the new scene.
            root.gameObject.SetActive(false);
        }
        switch (scene)
        {
            case "battle":
                Battle();
                break;
            case "magnets":
                Magnets();
                break;
            case "tiles":
                Tiles();
                break;
            default:
                // An unknown name throws after the old roots were already deactivated, which
                // leaves no scene active.
                throw new ArgumentException("no scene " + scene);
        }
        // The first frame runs here, before any typed command.
        Engine.Run(Engine.Step);
    }

    private static void Battle()
    {
        // Play mode starts with fresh statics.
        BattleActionDebug.AttackTarget = null;
        Add("Main Camera", null).AddComponent<Camera>();
        var root = Add("Battle", null).transform;
        Add("monsterInput", root).AddComponent<InputField>();
        Add("CreateMonster", root).AddComponent<Button>();
        Add("OneKeyButton", root).AddComponent<Button>();
        Add("monster", root, new Vector3(300, 0));
        var panels = new GameObject[3];
        var heroRoots = new Transform[3];
        for (var i = 0; i < 3; i++)
        {
            // All panels share the same child names, so a command names one by its path, such as
            // panel1/Create.
            var panel = panels[i] = Add("panel" + i, root);
            Add("InputField", panel.transform).AddComponent<InputField>();
            Add("CardInputField", panel.transform).AddComponent<InputField>();
            Add("Create", panel.transform).AddComponent<Button>();
            Add("Attack", panel.transform).AddComponent<Button>();
            Add("TimeSlider", panel.transform).AddComponent<Slider>();
            Add("time", panel.transform).AddComponent<Text>();
            Add("Action", panel.transform).AddComponent<Dropdown>();
            // Heroes stand at x -300 with y 150, 0 and -150 for i = 0, 1 and 2, opposite the
            // monster at x 300.
            heroRoots[i] = Add("hero" + i, root, new Vector3(-300, 150 - 150 * i)).transform;
        }
        // The panel and hero fields are set just after the component is added and before the first
        // frame that Build runs.
        var debug = root.gameObject.AddComponent<BattleActionDebug>();
        (debug.heroCtrl0, debug.heroCtrl1, debug.heroCtrl2) = (panels[0], panels[1], panels[2]);
        (debug.heroRoot0, debug.heroRoot1, debug.heroRoot2) = (heroRoots[0], heroRoots[1], heroRoots[2]);
    }

    private static void Magnets()
    {
        var player = Add("player", null).transform;
        var root = Add("Magnets", null);
        var group = Add("TargetGroup", null).AddComponent<CinemachineTargetGroup>();
        var targets = new List<CinemachineTargetGroup.Target> { new CinemachineTargetGroup.Target { target = player, weight = 1 } };
        // magnetA sits at x 4 with strength 5 and proximity 5, and magnetB sits at x 10 with
        // strength 2 and proximity 3. The player stays at the origin.
        foreach (var (name, x, strength, proximity) in new[] { ("magnetA", 4f, 5f, 5f), ("magnetB", 10f, 2f, 3f) })
        {
            var magnet = Add(name, root.transform, new Vector3(x, 0)).AddComponent<CameraMagnetProperty>();
            (magnet.MagnetStrength, magnet.Proximity) = (strength, proximity);
            // Both magnets have a child named visual, so a command must reach one by a path such
            // as magnetB/visual.
            magnet.ProximityVisualization = Add("visual", magnet.transform).transform;
            // Magnets join the group with the struct's default weight of 0, while the player has
            // weight 1.
            targets.Add(new CinemachineTargetGroup.Target { target = magnet.transform });
        }
        group.m_Targets = targets.ToArray();
        root.AddComponent<CameraMagnetTargetController>().targetGroup = group;
    }

    private static void Tiles()
    {
        var grid = Add("Grid", null).transform;
        var points = Add("Points", grid);
        points.AddComponent<Tilemap>();
        points.AddComponent<TileClearHelper>();
        foreach (var name in new[] { "town", "camp" })
        {
            // Each tile's sprite is named after it, and Print shows that name. Painting town at 2
            // 3 prints (2, 3, 0) town_icon.
            _tiles[name] = new PointTile { name = name, markType = name, look = new Sprite { name = name + "_icon" } };
        }
        var point = Add("point_town", grid).AddComponent<PointData>();
        (point.DungeonEventId, point.ZhanLiPinId, point.MonsterTeamId) = (3, 0, 12);
    }

    /// <summary>
    /// The position is local to the parent, because SetParent with false keeps local values. A null
    /// parent makes a root.
    /// </summary>
    private static GameObject Add(string name, Transform parent, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// The active object whose path ends with path, as "panel0/Create", or null.
    /// </summary>
    public static Transform Find(string path)
    {
        // The leading slash stops a partial name from matching, so Create does not match xCreate.
        // When several objects match, as Create does across three panels, the first one found
        // wins. A missing object makes the calling action throw, and Program logs that.
        return Object.FindObjectsOfType<Transform>().FirstOrDefault(t => PathOf(t).EndsWith("/" + path));
    }

    private static string PathOf(Transform node)
    {
        // A node's path starts with a slash and names every ancestor, for example
        // /Battle/panel0/Create.
        return node == null ? "" : PathOf(node.parent) + "/" + node.name;
    }

    /// <summary>
    /// One typed action: type PATH TEXT, click PATH, slide PATH VALUE, pick PATH OPTION,
    /// move PATH X Y, paint PATH X Y TILE, call PATH METHOD, run SECONDS or print.
    /// </summary>
    public static void Do(string line)
    {
        // Splitting into at most three parts keeps the spaces inside the text. For type
        // panel0/InputField hello world, the argument is hello world.
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var arg = words.Length > 2 ? words[2] : "";
        // Every word of the argument is parsed, and a non-number becomes 0. For paint Points 2 3
        // town, this gives 2, 3 and 0.
        var numbers = arg.Split(' ').Select(word => float.TryParse(word, out var n) ? n : 0).ToArray();
        switch (words[0])
        {
            case "type":
                Find(words[1]).GetComponent<InputField>().text = arg;
                break;
            case "click":
                Find(words[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "slide":
                Find(words[1]).GetComponent<Slider>().value = numbers[0];
                break;
            case "pick":
                var dropdown = Find(words[1]).GetComponent<Dropdown>();
                dropdown.value = dropdown.options.FindIndex(option => option.text == arg);
                break;
            case "move":
                Find(words[1]).localPosition = new Vector3(numbers[0], numbers[1]);
                break;
            case "paint":
                var cell = new Vector3Int((int)numbers[0], (int)numbers[1], 0);
                // The tile name is the third word of the argument.
                Find(words[1]).GetComponent<Tilemap>().SetTile(cell, _tiles[arg.Split(' ')[2]]);
                _painted.Add(cell);
                break;
            case "call":
                var node = Find(words[1]).gameObject;
                // This picks the first component that has a public method with that name. Invoke
                // passes no arguments, so that method must take none.
                var component = node.GetComponents<Component>().First(c => c.GetType().GetMethod(arg) != null);
                component.GetType().GetMethod(arg).Invoke(component, null);
                break;
            case "run":
                // The seconds come from the second word, as in run 1.5.
                Engine.Run(float.Parse(words[1]));
                break;
            case "print":
                foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                {
                    Print(root, "");
                }
                break;
            default:
                throw new ArgumentException("unknown action " + words[0]);
        }
    }

    /// <summary>
    /// Each level indents two more spaces. An inactive node is skipped together with all of its
    /// children.
    /// </summary>
    private static void Print(Transform node, string indent)
    {
        if (!node.gameObject.activeSelf) return;
        var line = $"{indent}{node.name} at {node.localPosition} scale {node.localScale}";
        // This reports the clip on track 0 when the node holds a SkeletonGraphic.
        var clip = node.GetComponent<SkeletonGraphic>()?.AnimationState?.GetCurrent(0)?.Animation.Name;
        line += clip == null ? "" : " plays " + clip;
        line += node.GetComponent<InputField>() is InputField input ? $" text \"{input.text}\"" : "";
        line += node.GetComponent<Text>() is Text text ? $" text \"{text.text}\"" : "";
        line += node.GetComponent<Slider>() is Slider slider ? $" value {slider.value}" : "";
        line += node.GetComponent<Dropdown>() is Dropdown options ? " options " + string.Join(",", options.options.Select(o => o.text)) : "";
        line += node.GetComponent<CinemachineTargetGroup>() is CinemachineTargetGroup group
            ? " weights " + string.Join(", ", group.m_Targets.Select(t => $"{t.target.name}={t.weight:0.##}"))
            : "";
        line += node.GetComponent<PointData>() is PointData point
            ? $" ids event {point.DungeonEventId} zhanlipin {point.ZhanLiPinId} team {point.MonsterTeamId}"
            : "";
        if (node.GetComponent<Tilemap>() is Tilemap tilemap)
        {
            // Only cells recorded by paint are checked. A cell whose tile is gone is left out.
            var tiles = _painted.Where(cell => tilemap.GetTile(cell) != null).Select(cell => $"{cell} {tilemap.GetSprite(cell).name}");
            line += " tiles [" + string.Join(", ", tiles) + "]";
        }
        Console.WriteLine(line);
        foreach (var child in node.children)
        {
            Print(child, indent + "  ");
        }
    }
}
