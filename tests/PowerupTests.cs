/*
 * Tests of power-ups: the station's pickup, slot assignment, activation with the right mouse
 * button, mines thrown with the left button and the machine gun. The helpers give a power-up,
 * wait, activate it and rename spawned objects. That way GameObject.Find returns only the next new
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PowerupTests : Match
{
    /// <summary>
    /// Holds a mouse button for exactly one frame.
    /// </summary>
    static void Click(int button)
    {
        Input.SetMouseButton(button, true);
        Run(1);
        Input.SetMouseButton(button, false);
    }

    /// <summary>
    /// The text of a slot's first child, which shows uses left out of the total, such as "3 / 3".
    /// </summary>
    static string Label(TankScript tank, int slot) => tank.slots[slot].transform.GetChild(0).GetComponent<Text>().text;

    GameObject Holding(TankScript tank, string type)
    {
        // On a tank with no power-ups the given one lands in slot 0. After 30 frames, 0.6 s, a
        // right click activates it.
        tank.GetPowerUp(Prefab(type));
        GameObject powerup = tank.slotObjects[0];
        Run(30);
        Click(1);
        // An activated mine power-up puts a ghost mine under the tank named "Mine(Clone)".
        // Renaming it keeps ThrowMine's search from finding it.
        Transform ghost = tank.transform.FindChild("Mine(Clone)");
        if (ghost != null)
        {
            ghost.name = "Ghost";
        }
        return powerup;
    }

    GameObject ThrowMine(TankScript tank)
    {
        Click(0);
        GameObject mine = GameObject.Find("Mine(Clone)");
        // The mine is renamed so the next throw's Find returns the new mine, not this one.
        mine.name = "Mine";
        return mine;
    }

    [Fact]
    public void TheStationGrowsAPickupThatGivesATankAPowerupAndIsReplacedLater()
    {
        // The pickup starts at scale 0.216 and has grown to 1 after 30 frames.
        GameObject station = GameObject.Find("Station");
        GameObject pickup = station.transform.GetChild(0).gameObject;
        Assert.Equal(0.216f, pickup.transform.localScale.x, 0.001f);
        Run(30);
        Assert.Equal(Vector3.one, pickup.transform.localScale);

        TankScript tank = Join();
        // Mines fill slot 0 first, so the pickup's power-up must land in slot 1.
        tank.GetPowerUp(Prefab("Mines"));
        Engine.Trigger(tank.body.GetComponent<BoxCollider>(), pickup.GetComponent<BoxCollider>(), "OnTriggerStay");
        GameObject powerup = tank.slotObjects[1];
        Assert.Contains(powerup.GetComponent<PowerupScript>().type, new[] { "Mines", "Machine Gun" });
        Assert.Same(tank.slotsParent.transform, powerup.transform.parent);
        Assert.Equal(new Vector3(0, 1, 0), powerup.transform.localPosition);
        // The power-up starts under slotsParent at (0, 1, 0), scaled 0.02, and reaches scale 1
        // within 40 frames, 0.8 s. By then the pickup is destroyed and the station is empty; 215
        // frames later, 4.3 s, the station holds a new pickup.
        Assert.Equal(0.02f, powerup.transform.localScale.x, 0.0001f);
        Assert.True(pickup.GetComponent<AudioSource>().isPlaying);
        Assert.False(pickup.GetComponent<BoxCollider>().enabled);

        Run(40);
        Assert.Equal(Vector3.one, powerup.transform.localScale);
        Assert.False(pickup);
        Assert.Equal(0, station.transform.childCount);
        Run(215);
        Assert.Equal(1, station.transform.childCount);
    }

    [Fact]
    public void ATankHoldingThreePowerupsGetsNothingAndThePickupStays()
    {
        TankScript tank = Join();
        for (int i = 0; i < 3; i++)
        {
            tank.GetPowerUp(Prefab("Mines"));
        }
        GameObject pickup = GameObject.Find("Station").transform.GetChild(0).gameObject;
        // With all three slots full, the tank gets nothing and the pickup stays, collider on, for
        // at least 60 frames.
        Engine.Trigger(tank.body.GetComponent<BoxCollider>(), pickup.GetComponent<BoxCollider>(), "OnTriggerStay");
        Run(60);

        Assert.Equal(3, tank.slotsParent.transform.childCount);
        Assert.True(pickup);
        Assert.True(pickup.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void AnActivatedPowerupSlidesToItsRestPointAndItsLabelGrows()
    {
        TankScript tank = Join();
        GameObject powerup = Holding(tank, "Machine Gun");
        Run(60);

        // Sixty frames after activation, the power-up rests at (-0.5, 1, -3) in its parent, and
        // the slot label's scale is 0.015 on x and y.
        Assert.Equal(new Vector3(-0.5f, 1, -3), powerup.transform.localPosition);
        Assert.Equal(new Vector3(0.015f, 0.015f, 1), tank.slots[0].transform.GetChild(0).GetComponent<RectTransform>().localScale);
    }

    [Fact]
    public void MinesShowAGhostAndTheReticuleThenThrowThreeMinesAndGoAway()
    {
        TankScript tank = Join();
        GameObject powerup = Holding(tank, "Mines");
        GameObject ghost = tank.transform.FindChild("Ghost").gameObject;
        // The ghost wears the player's first material, has both colliders off and is kinematic;
        // the reticule shows and the sight line hides.
        Assert.Same(tank.materials[0], ghost.GetComponent<MeshRenderer>().material);
        Assert.False(ghost.GetComponent<BoxCollider>().enabled || ghost.GetComponent<SphereCollider>().enabled);
        Assert.True(ghost.GetComponent<Rigidbody>().isKinematic);
        Assert.True(tank.aimingReticule.activeSelf);
        Assert.False(tank.turret.GetComponent<LineRenderer>().enabled);
        Assert.Equal("3 / 3", Label(tank, 0));

        Input.mousePosition = new Vector3(-3, -7, 0);
        GameObject mine = ThrowMine(tank);
        // With the mouse at (-3, -7) the range comes out as 4. The expected speed v = R·√(g / (R +
        // h)) is the solution of h + R − gR²/v² = 0. That is the landing condition for a throw at
        // 45 degrees from height h under g = 9.81.
        float range = 4, speed = range * Mathf.Sqrt(9.81f / (range + tank.launchPoint.position.y));
        Assert.Equal(range, tank.currentRange, 0.001f);
        Assert.Equal(tank.launchPoint.forward * speed, mine.GetComponent<Rigidbody>().velocity);
        Assert.Equal("2 / 3", Label(tank, 0));

        // The third throw empties the slot, turns off activation and the reticule, brings back the
        // sight line and removes the ghost. The power-up itself goes 30 frames later.
        ThrowMine(tank);
        ThrowMine(tank);
        Assert.Null(tank.slotObjects[0]);
        Assert.False(tank.slotActivated || tank.aimingReticule.activeSelf);
        Assert.True(tank.turret.GetComponent<LineRenderer>().enabled);
        Assert.False(ghost);
        Run(30);
        Assert.False(powerup);
    }

    [Fact]
    public void AThrownMineEmptiesItsTimerThenShrinksAway()
    {
        TankScript tank = Join();
        Holding(tank, "Mines");
        GameObject mine = ThrowMine(tank);
        // After 250 frames, 5 s, the timer image is half full and shown; by 520 frames, 10.4 s,
        // the mine is gone.
        Run(250);
        Assert.Equal(0.5f, mine.GetComponent<MineScript>().timerImage.fillAmount, 0.01f);
        Assert.True(mine.transform.FindChild("Timer").gameObject.activeSelf);
        Run(270);
        Assert.False(mine);
    }

    [Fact]
    public void AMineLeavesItsOwnerButTakesTwoLivesFromAnotherTankAndExplodes()
    {
        // The pad joins first as player 1, and the keyboard owner joins as player 2.
        TankScript victim = Join("pad");
        TankScript owner = Join();
        Holding(owner, "Mines");
        GameObject mine = ThrowMine(owner);
        Run(1);
        // One frame after the throw, the mine's light reads 2.
        Assert.Equal(2, mine.GetComponent<Light>().intensity);

        Collider trigger = mine.GetComponent<SphereCollider>();
        // The owner driving into its own mine keeps 2 lives. The other tank loses both and the
        // blast sound plays; the mine is gone 75 frames, 1.5 s, later.
        Engine.Trigger(owner.body.GetComponent<BoxCollider>(), trigger, "OnTriggerEnter");
        Assert.Equal(2, owner.lives);
        Engine.Trigger(victim.body.GetComponent<BoxCollider>(), trigger, "OnTriggerEnter");
        Assert.Equal(0, victim.lives);
        Assert.True(mine.GetComponent<AudioSource>().isPlaying);
        Run(75);
        Assert.False(mine);
    }

    [Fact]
    public void TheMachineGunFiresOneShellPerDelayWhileHeldUntilItsTenAreUsed()
    {
        TankScript tank = Join();
        GameObject powerup = Holding(tank, "Machine Gun");
        Assert.Equal("10 / 10", Label(tank, 0));

        // Held for 100 frames, 2 s, the gun fires its ten shells and no more, then frees the slot
        // and deactivates. The power-up goes 30 frames after that.
        Input.SetMouseButton(0, true);
        Run(100);
        Input.SetMouseButton(0, false);
        Assert.Equal(10, Shells());
        Assert.Equal("0 / 10", Label(tank, 0));
        Assert.Null(tank.slotObjects[0]);
        Assert.False(tank.slotActivated);
        Run(30);
        Assert.False(powerup);
    }
}
