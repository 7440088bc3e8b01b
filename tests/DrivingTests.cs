/*
 * Tests of a tank's driving controls, each run on a freshly loaded level that Match sets up. A
 * test joins a player and sets keys, mouse buttons, named buttons or axes on Input. It then
 * advances the engine by whole frames of 0.02 s with Run and asserts on TankScript fields.
 * Contacts are injected with Engine.Collide and Engine.Trigger, since the engine detects none by
 * itself. Named buttons and axes left held at the end of a test are released by the Match
 * constructor before the next test.
 */
using UnityEngine;
using Xunit;

public class DrivingTests : Match
{
    [Fact]
    public void FullEnergyGivesTwoShotsThenRefillsOneUnitPerRefillTimeAfterTheWait()
    {
        // Three one-frame clicks in a row yield only two shells and leave one unit of energy.
        TankScript tank = Join();
        for (int click = 0; click < 3; click++)
        {
            Input.SetMouseButton(0, true);
            Run(1);
            Input.SetMouseButton(0, false);
        }
        Assert.Equal(2, Shells());
        Assert.Equal(1, tank.currentFiringEnergy);

        // 48 frames are 0.96 s, and the energy has not moved yet; by 100 frames, 2 s after the
        // last click, it stands at 1.5 within 0.03.
        Run(48);
        Assert.Equal(1, tank.currentFiringEnergy);
        Run(52);
        Assert.Equal(1.5f, tank.currentFiringEnergy, 0.03f);
        // The bar shows the energy times 100, so 1.5 reads 150.
        Assert.Equal(tank.currentFiringEnergy * 100, tank.energyBar.value);
        // Another 200 frames, 4 s, bring the energy to exactly 3.
        Run(200);
        Assert.Equal(3, tank.currentFiringEnergy);
    }

    [Fact]
    public void AWreckedTanksEnergyDrainsTenTimesAsFastDownToZero()
    {
        TankScript tank = Join();
        tank.TakeDamage(2, 2);
        // After TakeDamage(2, 2) and five frames, 0.1 s, the energy reads 2.5. By 35 frames, 0.7
        // s, it is at 0 and not below, and the bar shows 0 too.
        Run(5);
        Assert.Equal(2.5f, tank.currentFiringEnergy, 0.001f);
        Run(30);
        Assert.Equal(0, tank.currentFiringEnergy);
        Assert.Equal(0, tank.energyBar.value);
    }

    [Fact]
    public void TheMouseAimsTheTurretAndALeftClickFiresAShellOfThePlayerAlongIt()
    {
        TankScript tank = Join();
        // With the mouse at (5, -7), the turret ends up facing world +x. The shell must start at
        // the gun point with that same heading and belong to player 1.
        Input.mousePosition = new Vector3(5, -7, 0);
        Input.SetMouseButton(0, true);
        Run(1);
        GameObject shell = GameObject.Find("Shell(Clone)");

        Assert.Equal(Vector3.right, tank.turret.forward);
        Assert.Equal(tank.gunPoint.position, shell.transform.position);
        Assert.Equal(Vector3.right, shell.transform.forward);
        Assert.Equal(1, shell.GetComponent<BulletScript>().player);
        // The trail uses the very same material instance as the first coloured piece, and the
        // first sound clip is loaded and playing.
        Assert.Same(tank.coloredPieces[0].material, shell.GetComponent<TrailRenderer>().material);
        Assert.Same(tank.sounds[0], tank.GetComponent<AudioSource>().clip);
        Assert.True(tank.GetComponent<AudioSource>().isPlaying);

        // The shell strikes its own tank's body, so the player keeps 2 lives and the shell's
        // collider stays on.
        Engine.Collide(shell.GetComponent<CapsuleCollider>(), tank.body.GetComponent<BoxCollider>(), -Vector3.right);
        Assert.Equal(2, tank.lives);
        Assert.True(shell.GetComponent<CapsuleCollider>().enabled);
    }

    [Fact]
    public void WasdDrivesAtFullSpeedEvenDiagonallyWithTheBodyTurningSmoothly()
    {
        TankScript tank = Join();
        // With D alone, one frame in, the body's yaw reads 333, which is 27 degrees the negative
        // way. Speed is already the full 5, and 100 more frames settle the yaw on 45.
        Input.SetKey(KeyCode.D, true);
        Run(1);
        Assert.Equal(333, tank.body.localEulerAngles.y, 0.01f);
        Assert.Equal(5, tank.GetComponent<Rigidbody>().velocity.magnitude, 0.001f);
        Run(100);
        Assert.Equal(45, tank.body.localEulerAngles.y, 0.01f);

        Input.SetKey(KeyCode.W, true);
        Run(100);
        // Adding W makes a diagonal: after 100 frames the body faces yaw 0 and speed stays 5
        // rather than growing. So one frame of 0.02 s covers 5 × 0.02 = 0.1 units.
        Vector3 before = tank.transform.position;
        Run(1);
        Assert.Equal(0, tank.body.localEulerAngles.y, 0.01f);
        Assert.Equal(5, tank.GetComponent<Rigidbody>().velocity.magnitude, 0.001f);
        Assert.Equal(0.1f, Vector3.Distance(before, tank.transform.position), 0.001f);
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.D, false);
    }

    /// <summary>
    /// Holds the scroll-wheel axis for exactly one frame, so each call is one wheel step.
    /// </summary>
    void Scroll(float amount)
    {
        Axis("Mouse ScrollWheel", amount);
        Run(1);
        Axis("Mouse ScrollWheel", 0);
    }

    [Fact]
    public void TheWheelMovesTheSelectedSlotWrappingBetweenZeroAndTwo()
    {
        TankScript tank = Join();
        // From slot 0, a downward scroll wraps to slot 2 and an upward one wraps back to 0. The
        // selected slot shows at full alpha.
        Scroll(-0.1f);
        Assert.Equal(2, tank.selectedSlot);
        Scroll(0.1f);
        Assert.Equal(0, tank.selectedSlot);
        Assert.Equal(1, tank.slots[0].color.a);
    }

    [Fact]
    public void TheWheelTurnsTheOtherWayForEvenPlayersAndNotWhileAPowerupIsActive()
    {
        // The pad joins first and takes player 1, so the keyboard tank is player 2, an even
        // player. For it an upward scroll moves from 0 to 2, and slot 0 dims to half alpha.
        Join("pad");
        TankScript tank = Join();
        Scroll(0.1f);
        Assert.Equal(2, tank.selectedSlot);
        Assert.Equal(0.5f, tank.slots[0].color.a);
        // With a power-up active the wheel is ignored and the slot stays at 2.
        tank.slotActivated = true;
        Scroll(0.1f);
        Assert.Equal(2, tank.selectedSlot);
    }

    [Fact]
    public void APs4PadFiresPicksSlotsActivatesAimsAndDrives()
    {
        // The name "Wireless Controller" gives the PS4 mapping, so every input here uses the PS4
        // names.
        TankScript tank = Join("Wireless Controller");
        Button("1 PS4 Fire", true);
        Run(1);
        Button("1 PS4 Fire", false);
        Assert.Equal(1, Shells());

        tank.GetPowerUp(Prefab("Machine Gun"));
        // Holding the d-pad left for three frames moves the selection one step only, 0 to 2 with
        // wrap; three steps would have come back to 0.
        Axis("1 PS4 DPAD Horizontal", -1);
        Run(3);
        Assert.Equal(2, tank.selectedSlot);
        Axis("1 PS4 DPAD Horizontal", 0);
        Run(1);
        Axis("1 PS4 DPAD Horizontal", 1);
        Run(1);
        Axis("1 PS4 DPAD Horizontal", 0);
        Assert.Equal(0, tank.selectedSlot);
        // With the machine gun active in slot 0, fire held for 10 frames, 0.2 s, gives two shells.
        Button("1 PS4 Powerup", true);
        Run(1);
        Assert.True(tank.slotActivated);
        Button("1 PS4 Fire", true);
        Run(10);
        Button("1 PS4 Fire", false);
        Assert.Equal(2, Shells());

        // A stick deflection of 0.05 leaves the turret at yaw 0 over 20 frames, so input that
        // small does not aim.
        Axis("1 PS4 R Horizontal", 0.05f);
        Run(20);
        Assert.Equal(0, tank.turret.localEulerAngles.y, 0.01f);
        // With the reticule shown, half deflection turns the turret to 45 and sets the range to 5.
        // The reticule then sits 5 units along the turret from the tank and 0.001 above it. Full
        // deflection raises the range to 8.
        tank.aimingReticule.SetActive(true);
        Axis("1 PS4 R Horizontal", 0.5f);
        Run(200);
        Assert.Equal(45, tank.turret.localEulerAngles.y, 0.01f);
        Assert.Equal(5, tank.currentRange, 0.001f);
        Assert.Equal(tank.transform.position + tank.turret.forward * 5 + new Vector3(0, 0.001f, 0), tank.aimingReticule.transform.position);
        Axis("1 PS4 R Horizontal", 1);
        Run(1);
        Assert.Equal(8, tank.currentRange);
        Axis("1 PS4 R Horizontal", 0);

        // Pushing the left stick fully gives the same speed of 5 as the keyboard.
        Axis("1 PS4 L Vertical", 1);
        Run(1);
        Axis("1 PS4 L Vertical", 0);
        Assert.Equal(5, tank.GetComponent<Rigidbody>().velocity.magnitude, 0.001f);
    }

    [Theory]
    [InlineData("PC")]
    [InlineData("Mac")]
    [InlineData("Linux")]
    public void AnXBoxPadFiresPicksSlotsActivatesAimsAndDrivesOnEachPlatform(string platform)
    {
        TankScript tank = Join("Xbox Controller");
        // The platform is set directly on the tank, and each platform-specific input name below
        // ends with it.
        tank.platform = platform;
        Button("1 XBox Fire " + platform, true);
        Run(1);
        Button("1 XBox Fire " + platform, false);
        Assert.Equal(1, Shells());

        tank.GetPowerUp(Prefab("Machine Gun"));
        // Mac reads the d-pad as separate buttons and PC as one horizontal axis. Linux reads it as
        // an axis for left but a button for right. On PC both an axis and a button of that name
        // are set, then released.
        if (platform == "Mac")
        {
            Button("1 XBox DPAD Left Mac", true);
            Run(1);
            Button("1 XBox DPAD Left Mac", false);
            Assert.Equal(2, tank.selectedSlot);
            Button("1 XBox DPAD Right Mac", true);
            Run(1);
            Button("1 XBox DPAD Right Mac", false);
        }
        else
        {
            Axis("1 XBox DPAD Horizontal " + platform, -1);
            Run(3);
            Axis("1 XBox DPAD Horizontal " + platform, 0);
            Run(1);
            Assert.Equal(2, tank.selectedSlot);
            string right = platform == "PC" ? "1 XBox DPAD Horizontal PC" : "1 XBox DPAD Right Linux";
            if (platform == "PC")
            {
                Axis(right, 1);
            }
            Button(right, true);
            Run(1);
            Button(right, false);
            Axis(right, 0);
        }
        Assert.Equal(0, tank.selectedSlot);
        Button("1 XBox Powerup " + platform, true);
        Run(1);
        Assert.True(tank.slotActivated);

        // Full right-stick deflection for 100 frames turns the turret to 45. The left stick's
        // horizontal axis carries no platform suffix.
        Axis("1 XBox R Horizontal " + platform, 1);
        Run(100);
        Axis("1 XBox R Horizontal " + platform, 0);
        Assert.Equal(45, tank.turret.localEulerAngles.y, 0.01f);
        Axis("1 XBox L Horizontal", 1);
        Run(1);
        Axis("1 XBox L Horizontal", 0);
        Assert.Equal(5, tank.GetComponent<Rigidbody>().velocity.magnitude, 0.001f);

        // While a power-up is active the d-pad keeps its slot, and fire uses it.
        Shells();
        // The bare Shells() call above clears the count, so only the shell from this frame is
        // counted; d-pad and fire start on the same frame.
        Button("1 XBox DPAD Left " + platform, true);
        Button("1 XBox Fire " + platform, true);
        Run(1);
        Assert.Equal(0, tank.selectedSlot);
        Assert.Equal(1, Shells());
    }

    [Fact]
    public void TheSightLineReachesTheFirstColliderAlongTheTurret()
    {
        // Index 1, the far end of the sight line, comes out at (0, 0, 17) one frame after a pad
        // player joins.
        TankScript tank = Join("pad");
        Run(1);
        Assert.Equal(new Vector3(0, 0, 17), tank.turret.GetComponent<LineRenderer>().GetPosition(1));
    }

    [Fact]
    public void KeysOneToFiveGiveTheMaterialsZeroToFour()
    {
        TankScript tank = Join();
        for (int i = 0; i < 5; i++)
        {
            // KeyCode.Alpha1 to Alpha5 are consecutive values, so adding i picks key i + 1.
            // Material i must then be on every coloured piece and on the sight line.
            Press(KeyCode.Alpha1 + i);
            Assert.All(tank.coloredPieces, piece => Assert.Same(tank.materials[i], piece.material));
            Assert.Same(tank.materials[i], tank.turret.GetComponent<LineRenderer>().material);
        }
    }

    [Fact]
    public void TheFeetOnTheGroundMakeTheTankGroundedAndLeavingItPutsTheJumpMaterialBack()
    {
        TankScript tank = Join();
        Collider feet = tank.transform.FindChild("Feet").GetComponent<BoxCollider>();
        Collider ground = GameObject.Find("Ground").GetComponent<BoxCollider>();
        BoxCollider body = tank.body.GetComponent<BoxCollider>();

        // The jump material is set first so that landing can be seen to clear it.
        body.material = tank.jumpMaterial;
        // Enter and Stay both make the tank grounded and clear the body's material; Exit ungrounds
        // it and puts the jump material back.
        Engine.Trigger(feet, ground, "OnTriggerEnter");
        Assert.True(tank.grounded);
        Assert.Null(body.material);
        Engine.Trigger(feet, ground, "OnTriggerExit");
        Assert.False(tank.grounded);
        Assert.Same(tank.jumpMaterial, body.material);
        Engine.Trigger(feet, ground, "OnTriggerStay");
        Assert.True(tank.grounded);
        Assert.Null(body.material);
    }
}
