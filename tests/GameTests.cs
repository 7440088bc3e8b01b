/*
 * Tests of GameScript's level-wide work: the platform name, players joining by keyboard or pad,
 * and spawn points and colours. They also cover the score line, the per-player panels, reloading
 * with R, the FPS readout and the day-night sunlight.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Match
{
    [Fact]
    public void StartNamesThePlatformFindsTheFpsTextAndHandsThePlatformToPadTanks()
    {
        TankScript pad = Join("Wireless Controller");

        // On this host the platform reads Linux, and a pad tank receives the same value.
        Assert.Equal("Linux", game.platform);
        Assert.Same(GameObject.Find("FPS").GetComponent<Text>(), game.FPS);
        Assert.Equal("Linux", pad.platform);
    }

    [Fact]
    public void TheKeyboardJoinsOnceAndEachPadOnceByItsOwnButton()
    {
        Join();
        // Pressing W after the keyboard player has joined adds no one.
        Press(KeyCode.W);
        // Two pads are listed, but only the second one's button is pressed, twice. It joins once,
        // as joystick 2, and only the second entry of joysticks is marked.
        Input.joystickNames.AddRange(new[] { "DualShock®4 USB", "Xbox One Pad" });
        Press(KeyCode.Joystick2Button0);
        Run(1);
        Press(KeyCode.Joystick2Button0);
        Run(1);

        Assert.Equal(2, game.players);
        Assert.Equal(2, GameObject.Find("Tank(Clone)").GetComponent<TankScript>().joystick);
        Assert.Equal(new[] { false, true, false, false }, game.joysticks);
    }

    [Theory]
    [InlineData("DUALSHOCK®4 Wireless", "PS4")]
    [InlineData("Wireless Controller", "PS4")]
    [InlineData("Xbox 360 Controller", "XBox")]
    [InlineData("Generic USB Joystick", "XBox")]
    public void APadNameGivesItsControllerType(string name, string type)
    {
        Assert.Equal(type, Join(name).controllerType);
    }

    [Fact]
    public void FourPlayersSpawnInTheirColoursFillTheScoreLineAndCloseJoining()
    {
        var tanks = new[] { Join(), Join("a"), Join("b"), Join("c") };
        // A fifth join, by a fourth pad with four players already in, is refused, and joining
        // closes.
        Input.joystickNames.Add("d");
        Press(KeyCode.Joystick4Button0);
        Run(1);

        for (int n = 1; n <= 4; n++)
        {
            TankScript tank = tanks[n - 1];
            Assert.Equal(n, tank.player);
            // Spawn positions are 2-D points whose y becomes the world z.
            Assert.Equal(new Vector3(game.positions[n - 1].x, 0, game.positions[n - 1].y), tank.transform.position);
            Assert.Same(tank.materials[n - 1], tank.coloredPieces[0].material);
        }
        Assert.Equal("0 : 0 : 0 : 0", game.scoresText.text);
        Assert.Equal(4, game.players);
        Assert.False(game.playersJoining);
    }

    [Fact]
    public void TheTankStartShowsItsPanelLivesDimmedElementsSlotsAndReticule()
    {
        var tanks = new[] { Join(), Join("a"), Join("b") };

        Assert.True(Panel(1).activeSelf);
        // Player 2's lives read "x2" and player 3's "2x"; with three players the fourth panel
        // stays hidden.
        Assert.Equal("x2", PanelText(2, 1));
        Assert.Equal("2x", PanelText(3, 1));
        Assert.False(Panel(4).activeSelf);
        // Panel elements start dimmed to alpha 0.625. Of the slots, only the first, the selected
        // one, is at full alpha.
        Assert.Equal(new Color(1, 1, 1, 0.625f), Panel(1).transform.GetChild(0).GetComponent<Text>().color);
        Assert.Equal(new Color(1, 1, 1, 0.625f), Panel(1).transform.GetChild(2).GetComponent<Image>().color);
        Assert.Equal(new[] { 1, 0.5f, 0.5f }, System.Array.ConvertAll(tanks[0].slots, slot => slot.color.a));
        Assert.Equal(tanks[1].materials[1].color, tanks[1].aimingReticule.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void RReloadsTheLevelWithNoTanksNoPlayersAndJoiningOpen()
    {
        Join();
        // A score is set first so the reload can be seen to clear it.
        game.UpdateScores(1, 3);
        Press(KeyCode.R);
        Run(1);
        // The reload builds a new GameScript, so it is fetched again from the main camera. The old
        // tank is gone and the next join is player 1 again.
        GameScript reloaded = Camera.main.GetComponent<GameScript>();

        Assert.Null(GameObject.Find("Tank 1"));
        Assert.Equal(0, reloaded.players);
        Assert.Equal(new int[4], reloaded.scores);
        Assert.Equal(1, Join().player);
    }

    [Fact]
    public void TheFpsTextSettlesOnFiftyAtSteadyFramesAndStaysWhenHidden()
    {
        // 200 frames of 0.02 s each make a steady 50 frames per second.
        Run(200);
        Assert.Equal("FPS: 50", game.FPS.text);

        // With showFPS off, text set by hand is left alone.
        game.showFPS = false;
        game.FPS.text = "";
        Run(10);
        Assert.Equal("", game.FPS.text);
    }

    [Fact]
    public void TheSunEasesToNightAfterAPeriodAndBackToDayAfterTheNext()
    {
        // At 1499 frames, 29.98 s, the light is still full; by 1510 frames, 30.2 s, it is partway
        // down. By 2000 frames, 40 s, it rests at 0.1, and by 3200 frames, 64 s, it is back at 1.
        Run(1499);
        Assert.Equal(1, game.sunlight.intensity);
        Run(11);
        Assert.InRange(game.sunlight.intensity, 0.11f, 0.99f);
        Run(490);
        Assert.Equal(0.1f, game.sunlight.intensity);
        Run(1200);
        Assert.Equal(1, game.sunlight.intensity);
    }

    [Fact]
    public void WithTheCycleOffTheSunStays()
    {
        game.useDayNightCycle = false;
        Run(1600);
        Assert.Equal(1, game.sunlight.intensity);
    }
}
