/*
 * Tests of two projectiles driven by injected contacts. A laser grows to its length, bounces off
 * walls a set number of times as fresh copies that keep its player, and is removed after its last
 * hit. Rockets leave a tank's pod one per F press, then rise, come back down over x = z = 0 and
 * break on contact.
 */
using UnityEngine;
using Xunit;

public class LaserAndRocketTests : Match
{
    [Fact]
    public void ALaserGrowsToItsLengthBouncesTwiceWithItsPlayerThenStopsAndShrinksAway()
    {
        // The laser starts at z = -5 facing +z. After 11 frames, 0.22 s, it moves at 20 along +z
        // and its beam has grown to the full length of 3.9.
        GameObject first = Object.Instantiate(Prefab("Laser"), new Vector3(0, 0.75f, -5), Quaternion.identity);
        first.GetComponent<LaserScript>().player = 3;
        first.GetComponent<LaserScript>().length = 3.9f;
        Run(11);
        Transform beam = first.GetComponent<LaserScript>().body.transform;
        Assert.Equal(new Vector3(0, 0, 20), first.GetComponent<Rigidbody>().velocity);
        Assert.Equal(new Vector3(0.05f, 3.9f, 0.05f), beam.localScale);

        Collider wall = GameObject.Find("North Wall").GetComponent<BoxCollider>();
        // Hitting another laser spawns no bounced copy, so no clone of a clone exists.
        Engine.Collide(first.GetComponent<BoxCollider>(), Object.Instantiate(Prefab("Laser"), Vector3.zero, Quaternion.identity).GetComponent<BoxCollider>(), Vector3.right);
        Assert.Null(GameObject.Find("Laser(Clone)(Clone)"));

        GameObject segment = first;
        // Each wall hit spawns a copy named after its parent plus "(Clone)", with one bounce
        // fewer, the same player and a heading along the contact normal. Once bounces is 0, the
        // next hit spawns nothing.
        for (int bounces = 1; bounces >= 0; bounces--)
        {
            Engine.Collide(segment.GetComponent<BoxCollider>(), wall, -Vector3.forward);
            segment = GameObject.Find(segment.name + "(Clone)");
            Assert.Equal(bounces, segment.GetComponent<LaserScript>().bounces);
            Assert.Equal(3, segment.GetComponent<LaserScript>().player);
            Assert.Equal(-Vector3.forward, segment.transform.forward);
        }
        Engine.Collide(segment.GetComponent<BoxCollider>(), wall, Vector3.forward);
        Assert.Null(GameObject.Find(segment.name + "(Clone)"));

        // The first segment is now kinematic. Destroyed objects test as false, so it still exists
        // after 9 frames and is gone after 10, 0.2 s.
        Assert.True(first.GetComponent<Rigidbody>().isKinematic);
        Run(9);
        Assert.True(first);
        Run(1);
        Assert.False(first);
    }

    [Fact]
    public void ALaserTakesTwoLivesFromATankThenStopsAndShrinksAway()
    {
        TankScript tank = Join();
        GameObject laser = Object.Instantiate(Prefab("Laser"), Vector3.zero, Quaternion.identity);
        laser.GetComponent<LaserScript>().player = 2;
        Run(5);
        // One laser hit takes the tank from 2 lives to 0. The laser stops and is gone 6 frames,
        // 0.12 s, later.
        Engine.Collide(laser.GetComponent<BoxCollider>(), tank.body.GetComponent<BoxCollider>(), Vector3.forward);
        Assert.Equal(0, tank.lives);
        Assert.True(laser.GetComponent<Rigidbody>().isKinematic);
        Run(6);
        Assert.False(laser);
    }

    [Fact]
    public void FLaunchesTheRocketsOneByOneAndTheLastFreesTheTanksSlot()
    {
        TankScript tank = Join();
        // Forcing slotActivated on lets F launch from the rocket pod the tank holds.
        tank.slotActivated = true;
        OldPowerupScript pod = tank.transform.FindChild("Rocket Pod").GetComponent<OldPowerupScript>();
        // The array is copied because launching removes rockets from pod.rockets.
        GameObject[] rockets = (GameObject[])pod.rockets.Clone();
        Press(KeyCode.F);

        // One F launches one rocket: it is unparented, marked launched and dropped from the pod's
        // array, leaving 2. The third press clears the slot and destroys the pod.
        Assert.Equal(2, pod.rockets.Length);
        GameObject launched = System.Array.Find(rockets, rocket => rocket.transform.parent == null);
        Assert.True(launched.GetComponent<RocketScript>().launched);
        Assert.DoesNotContain(launched, pod.rockets);
        Press(KeyCode.F);
        Press(KeyCode.F);
        Assert.False(tank.slotActivated);
        Assert.False(pod);
    }

    [Fact]
    public void ARocketIsSafeUntilLaunchedThenRisesTurnsOverTheTargetFallsAndBreaksOnContact()
    {
        TankScript tank = Join();
        OldPowerupScript pod = tank.transform.FindChild("Rocket Pod").GetComponent<OldPowerupScript>();
        GameObject[] rockets = (GameObject[])pod.rockets.Clone();
        Collider ground = GameObject.Find("Ground").GetComponent<BoxCollider>();
        // A ground contact before launch leaves the rocket whole.
        Engine.Collide(rockets[0].GetComponent<CapsuleCollider>(), ground, Vector3.up);
        Run(1);
        Assert.True(rockets[0]);

        Press(KeyCode.F);
        RocketScript rocket = System.Array.Find(rockets, r => r.transform.parent == null).GetComponent<RocketScript>();
        // Right after launch the rocket rises. 60 frames, 1.2 s, later it is over x = 0, z = 0 and
        // below its ceiling, falling and rolled 180 degrees about z.
        Assert.True(rocket.GetComponent<Rigidbody>().velocity.y > 0);
        Run(60);
        Assert.Equal(0, rocket.transform.position.x, 0.001f);
        Assert.Equal(0, rocket.transform.position.z, 0.001f);
        Assert.True(rocket.transform.position.y < rocket.ceiling);
        Assert.True(rocket.GetComponent<Rigidbody>().velocity.y < 0);
        Assert.Equal(180, rocket.transform.localEulerAngles.z, 0.01f);

        // A ground contact after launch destroys the rocket within one frame.
        Engine.Collide(rocket.GetComponent<CapsuleCollider>(), ground, Vector3.up);
        Run(1);
        Assert.False(rocket);
    }
}
