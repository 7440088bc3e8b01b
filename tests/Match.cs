using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a freshly loaded level with nothing held, as the example host plays it.</summary>
public abstract class Match
{
    static readonly List<string> named = new List<string>();
    protected readonly GameScript game;

    static Match() => Engine.scenes.Add(Level.Build);

    protected Match()
    {
        foreach (KeyCode key in Enum.GetValues<KeyCode>())
        {
            Input.SetKey(key, false);
        }
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(1, false);
        named.ForEach(name => { Input.SetButton(name, false); Input.SetAxis(name, 0); });
        Input.joystickNames.Clear();
        Input.mousePosition = Vector3.zero;
        SceneManager.LoadScene(0);
        Run(1);
        game = Camera.main.GetComponent<GameScript>();
    }

    protected static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(0.02f);
        }
    }

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Run(1);
        Input.SetKey(key, false);
    }

    protected static void Button(string name, bool held)
    {
        named.Add(name);
        Input.SetButton(name, held);
    }

    protected static void Axis(string name, float value)
    {
        named.Add(name);
        Input.SetAxis(name, value);
    }

    /// <summary>The keyboard player, or pad n when a pad name is given, joins; its tank has started.</summary>
    protected static TankScript Join(string padName = null)
    {
        if (padName == null)
        {
            Press(KeyCode.Space);
        }
        else
        {
            Input.joystickNames.Add(padName);
            Press(KeyCode.Joystick1Button0 + Input.joystickNames.Count - 1);
        }
        Run(1);
        GameObject tank = GameObject.Find("Tank(Clone)");
        TankScript script = tank.GetComponent<TankScript>();
        tank.name = "Tank " + script.player;
        return script;
    }

    /// <summary>How many shells have been fired since the last call.</summary>
    protected static int Shells()
    {
        int count = 0;
        for (GameObject shell; (shell = GameObject.Find("Shell(Clone)")) != null; count++)
        {
            shell.name = "Shell";
        }
        return count;
    }

    /// <summary>One of the level's prefabs, kept beside the tank under "Prefabs".</summary>
    protected GameObject Prefab(string name) => game.tank.transform.parent.FindChild(name).gameObject;

    protected static GameObject Panel(int player) => GameObject.Find("Canvas").transform.GetChild(player - 1).gameObject;

    protected static string PanelText(int player, int child) => Panel(player).transform.GetChild(child).GetComponent<Text>().text;
}
