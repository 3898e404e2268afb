// The scenes' root objects (the scene files are not here). Each builder makes the root objects of one
// scene with the components that the game's code finds there; the engine stand-in treats them as scene
// placeholders (see README: missing serialized references and children are filled in as the game asks).
using System;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("game", Game);
        Engine.RegisterScene("PandaScenes", PandaScenes);
    }

    // The start-up scene: the logo and the loading bar (LoadMenu).
    static void Loading()
    {
        Camera("Main Camera");
        var root = new GameObject("UIRoot");
        Add(root, "LoadMenu");
    }

    static void Intro()
    {
        Camera("Main Camera");
        new GameObject("UIRoot");
    }

    static void Game()
    {
        Camera("Main Camera");
        new GameObject("UIRoot");
        new GameObject("ManagerScripts");
        new GameObject("Lands");
        new GameObject("MonstersPool");
        new GameObject("SharkHolder");
    }

    static void PandaScenes()
    {
        new GameObject("PandaScenes");
    }

    static GameObject Camera(string name)
    {
        var go = new GameObject(name);
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        return go;
    }

    // Adds a game component by its class name while that class may still be left out of the build.
    static Component Add(GameObject go, string className)
    {
        var t = Type.GetType(className);
        return t == null ? null : go.AddComponent(t);
    }
}
