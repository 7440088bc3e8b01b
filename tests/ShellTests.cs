/*
 * Tests for shells and tank damage that drive the game through the base class's helpers: input is
 * set, the game is stepped with Run, contacts are reported through Engine.Collide, and velocities,
 * lives, panel text, scores and respawn state are then checked.
 */
using UnityEngine;
using Xunit;

public class ShellTests : Match
{
    /// <summary>
    /// Maps the target's x and z onto the mouse position, then presses and releases the button. The
    /// spawned shell is found by its clone name, and Find returns null if none exists.
    /// </summary>
    GameObject FireAlong(TankScript tank, Vector3 point)
    {
        Input.mousePosition = new Vector3(point.x, point.z, 0);
        Input.SetMouseButton(0, true);
        Run(1);
        Input.SetMouseButton(0, false);
        Run(2);
        return GameObject.Find("Shell(Clone)");
    }

    [Fact]
    public void AShellFliesAtItsSpeedBouncesOffAWallAndExplodesAtTheNextContact()
    {
        GameObject shell = FireAlong(Join(), new Vector3(5, 0, -7));
        Rigidbody body = shell.GetComponent<Rigidbody>();
        // Zeroing the velocity shows that the shell itself restores its speed, 10 units along x,
        // on the next step.
        body.velocity = Vector3.zero;
        Run(1);
        Assert.Equal(new Vector3(10, 0, 0), body.velocity);

        Collider wall = GameObject.Find("East Wall").GetComponent<BoxCollider>();
        Engine.Collide(shell.GetComponent<CapsuleCollider>(), wall, -Vector3.right);
        Run(1);
        Assert.Equal(new Vector3(-10, 0, 0), body.velocity);
        Assert.Equal(-Vector3.right, shell.transform.forward);
        Assert.True(shell.GetComponent<AudioSource>().isPlaying);

        // A second contact with the same wall ends the shell's flight: its collider is disabled,
        // its motion stops and its children are gone.
        Engine.Collide(shell.GetComponent<CapsuleCollider>(), wall, -Vector3.right);
        Run(1);
        Assert.False(shell.GetComponent<CapsuleCollider>().enabled);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(0, shell.transform.childCount);
        // A destroyed Unity object converts to false. The shell is still present after 73 further
        // steps and gone after the 74th.
        Run(73);
        Assert.True(shell);
        Run(1);
        Assert.False(shell);
    }

    [Fact]
    public void AShellThatMeetsAnotherTankTakesOneLifeAndExplodes()
    {
        TankScript shooter = Join();
        TankScript target = Join("pad");
        GameObject shell = FireAlong(shooter, target.transform.position);
        Engine.Collide(shell.GetComponent<CapsuleCollider>(), target.body.GetComponent<BoxCollider>(), -shell.transform.forward);

        Assert.Equal(1, target.lives);
        Assert.Equal("x1", PanelText(2, 1));
        Assert.False(shell.GetComponent<CapsuleCollider>().enabled);
    }

    [Fact]
    public void DamageShowsSmokeAndLivesNeverGoBelowZero()
    {
        Join();
        Join("a");
        TankScript third = Join("b");
        third.TakeDamage(1, 1);
        Assert.Equal("1x", PanelText(3, 1));
        Assert.True(third.smoke.activeSelf);
        third.TakeDamage(5, 1);
        Assert.Equal(0, third.lives);
        Assert.Equal("0x", PanelText(3, 1));
    }

    [Fact]
    public void AWreckScoresItsKillerOnceFreezesAndRespawnsTwoSecondsLater()
    {
        Join();
        TankScript wreck = Join("pad");
        // The second hit lands on a tank that has already been wrecked. The score staying at 1 : 0
        // shows a kill is counted only once.
        wreck.TakeDamage(2, 1);
        wreck.TakeDamage(1, 1);

        Assert.Equal("1 : 0", game.scoresText.text);
        Assert.True(wreck.dead);
        Assert.False(wreck.turret.GetComponent<LineRenderer>().enabled);
        Assert.Same(wreck.materials[5], wreck.coloredPieces[0].material);
        Assert.Same(wreck.sounds[1], wreck.GetComponent<AudioSource>().clip);
        // Pushing the wreck's stick leaves its velocity at zero, so it stays frozen.
        Axis("1 PS4 L Vertical", 1);
        Run(1);
        Axis("1 PS4 L Vertical", 0);
        Assert.Equal(Vector3.zero, wreck.GetComponent<Rigidbody>().velocity);

        // The wreck is moved away so the respawn reset to (7, 0, 7) can be seen. Counting from its
        // death, it revives on the 100th step: 1 + 98 + 1.
        wreck.transform.position = new Vector3(0, 0, 3);
        Run(98);
        Assert.True(wreck.dead);
        Run(1);
        Assert.False(wreck.dead);
        Assert.Equal(new Vector3(7, 0, 7), wreck.transform.position);
        Assert.Equal("x2", PanelText(2, 1));
        Assert.Equal(3, wreck.currentFiringEnergy);
        Assert.False(wreck.smoke.activeSelf);
        Assert.True(wreck.turret.GetComponent<LineRenderer>().enabled);
        Assert.Same(wreck.materials[1], wreck.coloredPieces[0].material);
    }
}
