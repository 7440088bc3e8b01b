// Does the host's part for the scripts: registers the level as scene 0, loads it, runs frames of 0.02 s,
// feeds input and reports contacts, and prints what the scripts make of a short match.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Level.Build is added first, so it is scene 0, and LoadScene(0) runs it after clearing the scene.
// The single frame that follows lets each new script run Start.
Engine.scenes.Add(Level.Build);
SceneManager.LoadScene(0);
Run(1);
GameScript game = Camera.main.GetComponent<GameScript>();

Console.WriteLine("1. Space is pressed.");
Press(KeyCode.Space);
TankScript player1 = Joined(1);
Console.WriteLine($"   Player {player1.player} joins as \"{Panel(1, 0)}\" at {player1.transform.position}; panel P1 shows \"{Panel(1, 1)}\".");

Console.WriteLine("2. The pad \"Wireless Controller\" presses Joystick1Button0.");
Input.joystickNames.Add("Wireless Controller");
Press(KeyCode.Joystick1Button0);
TankScript player2 = Joined(2);
Console.WriteLine($"   Player {player2.player} joins as \"{Panel(2, 0)}\" ({player2.controllerType}, joystick {player2.joystick}) at {player2.transform.position}; scores \"{game.scoresText.text}\".");

Console.WriteLine("3. Player 1 aims at player 2's tank and clicks, twice.");
Input.mousePosition = new Vector3(player2.transform.position.x, player2.transform.position.z, 0);
for (int shot = 1; shot <= 2; shot++)
{
    Input.SetMouseButton(0, true);
    Run(1);
    Input.SetMouseButton(0, false);
    // Find takes the first active "Shell(Clone)". Renaming each shell keeps the second shot from
    // finding the first one.
    GameObject shell = GameObject.Find("Shell(Clone)");
    shell.name = "Shell " + shot;
    Console.WriteLine($"   Shell {shot} leaves the gun at {shell.transform.position}, heading {shell.transform.forward}.");
    int frames = 0;
    while (Flat(shell.transform.position - player2.body.position).magnitude > 0.8f)
    {
        Run(1);
        frames++;
    }
    // The normal points from player 2's body to the shell on the ground plane. Collide gives the
    // shell this normal and the body its negation.
    Engine.Collide(shell.GetComponent<CapsuleCollider>(), player2.body.GetComponent<BoxCollider>(),
        Vector3.Normalize(Flat(shell.transform.position - player2.body.position)));
    Console.WriteLine($"   After {frames} frames it meets player 2's Body at {shell.transform.position}: player 2 shows \"{Panel(2, 1)}\"{(player2.dead ? ", wrecked" : "")}; scores \"{game.scoresText.text}\".");
    if (shot == 1)
    {
        // At 0.02 s per frame, 100 frames are the 2 s between the two shots.
        Run(100);
    }
}
Run(100);
Console.WriteLine($"   2 s later player 2 is {(player2.dead ? "still wrecked" : "back")} at {player2.transform.position} with \"{Panel(2, 1)}\".");

static void Run(int frames)
{
    for (int i = 0; i < frames; i++)
    {
        Engine.Frame(0.02f);
    }
}

// The key is held for one frame and released for the next. GetKeyDown is true only in the first of
// them, since the stub clears pressed keys at the end of each frame.
static void Press(KeyCode key)
{
    Input.SetKey(key, true);
    Run(1);
    Input.SetKey(key, false);
    Run(1);
}

static TankScript Joined(int player)
{
    // Renaming the clone lets the next join's Find reach the new tank.
    GameObject tank = GameObject.Find("Tank(Clone)");
    tank.name = "Tank " + player;
    return tank.GetComponent<TankScript>();
}

// Child player - 1 of Canvas is panel P<player>. Its child 0 is the Name text and child 1 the
// Lives text.
static string Panel(int player, int child) =>
    GameObject.Find("Canvas").transform.GetChild(player - 1).GetChild(child).GetComponent<Text>().text;

static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
