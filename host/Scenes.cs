using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each scene as the editor's scene file would: its objects, components and inspector fields.
/// </summary>
static class Scenes
{
    public static void Build(string scene)
    {
        // The music object outlives scene loads; it's made once, before any MusicManager wakes.
        if (GameMusic.GetInstance() == null)
        {
            var music = new GameObject("Game Music");
            Add(music, new AudioSource());
            Add(music, new GameMusic());
        }
        if (scene == "Menu")
        {
            var gui = Gui<iGUICode_Menu>();
            Add(new GameObject("iGUICode_Menu"), gui);
            var loader = new BrickIt.Controllers.LoadController();
            loader.InitializeLevels();
            var tiles = new GameObject("welcomeScreen");
            var group = new LiveTilesGroup();
            for (int i = 0; i <= loader.GetLevels().Count; i++)
                group.Tiles.Add(new LiveTile());
            Add(tiles, group);
            Add(new GameObject("Mediator"), new Mediator { welcomeScreen_GO = tiles });
            Add(new GameObject("Ads"), new Ads());
        }
        else if (scene == "Game")
        {
            Add(new GameObject("MainGame"), new MainGame
            {
                Style = new GUIStyle(), StyleGameOver = new GUIStyle(), HeaderTextStyle = new GUIStyle()
            });
            Add(new GameObject("iGUICode_Game"), Gui<iGUICode_Game>());
            Add(new GameObject("BasicDetector"), new BasicDetector());
        }
        else if (scene == "Highscore")
        {
            var gui = Gui<iGUICode_Highscore>();
            for (int i = 0; i < 12; i++)
            {
                var item = new iGUI.iGUILabel();
                Add(new GameObject("listBox1 item " + i), item);
                gui.listBox1.items.Add(item);
            }
            Add(new GameObject("iGUICode_Highscore"), gui);
            Add(new GameObject("Highscore"), new Highscore
            {
                Style = new GUIStyle(), HeaderTextStyle = new GUIStyle(), TextField = new GUIStyle(),
                _iGuiPanel = gui.panel1
            });
        }
        Add(new GameObject("MusicManager"), new MusicManager { NewMusic = (AudioClip)Resources.Load("music") });
    }

    /// <summary>
    /// Makes the iGUICode_* component with each of its iGUI element fields on its own GameObject.
    /// </summary>
    static T Gui<T>() where T : Component, new()
    {
        var gui = new T();
        foreach (FieldInfo f in Elements(typeof(T)))
        {
            var element = (Component)Activator.CreateInstance(f.FieldType);
            Add(new GameObject(f.Name), element);
            f.SetValue(gui, element);
        }
        return gui;
    }

    public static FieldInfo[] Elements(Type type)
    {
        return type.GetFields().Where(f => typeof(iGUI.iGUIElement).IsAssignableFrom(f.FieldType)).ToArray();
    }

    /// <summary>
    /// Adds a component (Awake, OnEnable run at once); a script's exception is printed.
    /// </summary>
    static void Add(GameObject go, Component c)
    {
        Program.Run(() => go.AddComponent(c));
    }
}
