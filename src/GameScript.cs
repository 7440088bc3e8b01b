/*
 * Runs the match: up to four players join by pressing a key, each getting a tank; it keeps the
 * score line, reloads the first scene on R, shows a smoothed FPS readout and, when enabled, eases
 * the sun between day and night. During joining, every key pressed this frame is examined. A
 * joystick button joins that joystick once, and any other key joins the single keyboard player
 * once. Each new tank takes its player number, colour index, spawn point and controller settings
 * from here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameScript : MonoBehaviour
{
    public string platform;
    public GameObject tank;
    public Vector2[] positions;
    public bool playersJoining;
    public bool keyboard;
    public bool[] joysticks;
    public int players;
    public int[] scores;
    public Text scoresText;
    public GameObject[] playerCanvases;
    public int level;
    public bool useDayNightCycle;
    public int dayNightDuration;
    public Light sunlight;
    public bool showFPS;
    public Text FPS;

    float deltaTime;

    string[] supportedControllerTypes = new string[] { "PS4", "XBox", "Other" };

    void Start()
    {
        // Platform names that contain Windows, OSX or Linux, such as WindowsPlayer or
        // WindowsEditor, are reduced to "PC", "Mac" or "Linux"; any other platform keeps its enum
        // name.
        platform = Application.platform.ToString();

        if (platform.Contains("Windows"))
            platform = "PC";
        else if (platform.Contains("OSX"))
            platform = "Mac";
        else if (platform.Contains("Linux"))
            platform = "Linux";

        // DayNightCycle starts a new copy of itself each time it finishes, so it keeps running for
        // the life of this object.
        StartCoroutine(DayNightCycle());

        for (int i = 0; i < Input.GetJoystickNames().Length; i++)
        {
            Debug.Log(Input.GetJoystickNames()[i]);
        }

        FPS = GameObject.Find("FPS").GetComponent<Text>();
    }

    void Update()
    {
        if(playersJoining)
        {
            if (Input.anyKeyDown)
            {
                // Every KeyCode value is tested because Input.anyKeyDown only says that some key
                // went down, not which one.
                foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKeyDown(key))
                    {
                        if (key.ToString().Contains("Joystick"))
                        {
                            // Joystick numbers in KeyCode names start at 1, so i runs from 1 to
                            // the joystick count and joysticks[i-1] records that joystick as
                            // joined.
                            for(int i = 1; i < Input.GetJoystickNames().Length + 1; i++)
                            {
                                if(key.ToString().Contains("Joystick" + i) && !joysticks[i-1])
                                {
                                    players += 1;
                                    playerCanvases[players - 1].transform.GetChild(0).GetComponent<Text>().text = "PJ" + players;
                                    joysticks[i-1] = true;
                                    // Spawn points are grouped four per level: for level 2 and the
                                    // third player the index is 2 + 1 * 4 = 6.
                                    GameObject newTank = Instantiate(tank, new Vector3(positions[(players - 1) + (level - 1) * 4].x, 0, positions[(players - 1) + (level - 1) * 4].y), Quaternion.identity);
                                    TankScript tankScript = newTank.GetComponent<TankScript>();
                                    tankScript.SetColor(players - 1);
                                    tankScript.player = players;
                                    tankScript.joystick = i;
                                    tankScript.usingController = true;
                                    tankScript.platform = platform;
                                    string JSName = Input.GetJoystickNames()[i - 1].ToLower();


                                    // The name is lowercased first so matching ignores letter
                                    // case.
                                    if (JSName.Contains("dualshock®4") || JSName.Contains("wireless controller"))
                                    {
                                        tankScript.controllerType = supportedControllerTypes[0];
                                    }
                                    else if (JSName.Contains("xbox"))
                                    {
                                        tankScript.controllerType = supportedControllerTypes[1];
                                    }
                                    else
                                    {
                                        tankScript.controllerType = supportedControllerTypes[1];
                                    }

                                    if (players > 1)
                                    {
                                        // Adding zero points to player 1 only rebuilds the score
                                        // text, so it gains a column for the newly joined player.
                                        UpdateScores(1, 0);
                                    }

                                }
                            }
                        }
                        else
                        {
                            if (!keyboard)
                            {
                                players += 1;
                                playerCanvases[players - 1].transform.GetChild(0).GetComponent<Text>().text = "PK" + players;
                                keyboard = true;
                                GameObject newTank = Instantiate(tank, new Vector3(positions[(players - 1) + (level - 1) * 4].x, 0, positions[(players - 1) + (level - 1) * 4].y), Quaternion.identity);
                                TankScript tankScript = newTank.GetComponent<TankScript>();
                                tankScript.SetColor(players - 1);
                                tankScript.player = players;
                                if (players > 1)
                                {
                                    UpdateScores(1, 0);
                                }
                            }
                        }
                    }
                }

                // Once four players are in, joining stops and key presses no longer add tanks.
                if(players == 4)
                {
                    playersJoining = false;
                }
            }
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(0);
        }

        // Exponential moving average of frame time: each frame moves it 10% of the way toward the
        // latest delta, so steady 0.02 s frames settle on "FPS: 50".
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        if(showFPS)
            FPS.text = "FPS: " + Mathf.Round(1.0f / deltaTime);
    }

    /// <summary>
    /// player is 1-based. The text starts with player 1's score and appends " : score" for each
    /// other joined player, so scores 3, 1, 0 with three players give "3 : 1 : 0".
    /// </summary>
    public void UpdateScores(int player, int points)
    {
        scores[player - 1] += points;
        string scoresString = scores[0].ToString();
        for(int i = 1; i < players; i++)
        {
            scoresString += " : " + scores[i];
        }
        scoresText.text = scoresString;
    }

    /// <summary>
    /// Every dayNightDuration seconds, a transition starts only if the intensity sits exactly at
    /// 0.1 or 1. The coroutine then starts a fresh copy of itself.
    /// </summary>
    IEnumerator DayNightCycle()
    {
        yield return new WaitForSeconds(dayNightDuration);
        if (useDayNightCycle)
        {
            if (sunlight.intensity == 0.1f)
            {
                StartCoroutine(Cycle("To day"));
            }
            else if (sunlight.intensity == 1)
            {
                StartCoroutine(Cycle("To night"));
            }
        }
        StartCoroutine(DayNightCycle());
    }

    /// <summary>
    /// Each pass waits for the end of the frame and closes 2 × deltaTime of the gap to the target.
    /// It restarts until within 0.005 of the target, then snaps to the exact end value, which is
    /// what lets DayNightCycle's exact comparisons match on the next cycle.
    /// </summary>
    IEnumerator Cycle(string time)
    {
        yield return new WaitForEndOfFrame();

        if (time == "To day")
        {
            sunlight.intensity = Mathf.Lerp(sunlight.intensity, 1, 2 * Time.deltaTime);
            if (sunlight.intensity < 0.995f)
            {
                StartCoroutine(Cycle(time));
            }
            else
            {
                sunlight.intensity = 1;
            }
        }

        if (time == "To night")
        {
            sunlight.intensity = Mathf.Lerp(sunlight.intensity, 0.1f, 2 * Time.deltaTime);
            if (sunlight.intensity > 0.105f)
            {
                StartCoroutine(Cycle(time));
            }
            else
            {
                sunlight.intensity = 0.1f;
            }
        }
    }
}
