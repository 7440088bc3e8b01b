/*
 * Manages a powerup held in one of a tank's slots. Activate plays a slide-into-place animation and
 * prepares the type, and Use fires it. Only the Mines and Machine Gun types act; the other types
 * do nothing. Each use counts against uses and updates the slot's "remaining / total" text. On the
 * last use, the slot is freed on the tank, and this object is detached and shrunk away. During
 * both animations, the slot label's scale follows this object's position or scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupScript : MonoBehaviour
{
    public int slot;
    public GameObject player;
    public string type;
    public GameObject[] powerups;
    public float timer;
    float timeElapsed;
    public int uses;
    int usesCount;
    public bool holdToFire;
    public GameObject powerupGhost;
    public float automaticFireDelay;
    float countedFireDelay;
    TankScript tankScript;

    void Start()
    {
        // Activate and Use read tankScript, so they rely on Start having run first.
        tankScript = player.GetComponent<TankScript>();
    }

    void Update()
    {
        // Time since the last automatic shot; Use resets it after each Machine Gun shot.
        countedFireDelay += Time.deltaTime;
    }

    public void Activate()
    {
        StartCoroutine(ActivationAnimation());

        if (type == "Nuke")
        {

        }
        if (type == "Laser Beam")
        {

        }
        if(type == "Rockets")
        {

        }
        if (type == "Tracking Bullet")
        {

        }
        if (type == "Flamethrower")
        {

        }
        if (type == "Mines")
        {
            // The preview mine is tinted for the player, parented to the tank, has both colliders
            // off and is kinematic. It rides along as an aiming marker, and the aiming reticule
            // replaces the turret's line.
            var powerupObject = Instantiate(powerups[5], tankScript.launchPoint.position, Quaternion.identity);
            MineScript mineScript = powerupObject.GetComponent<MineScript>();
            mineScript.mineRenderer.material = tankScript.materials[player.GetComponent<TankScript>().player - 1];
            mineScript.mineLight.color = tankScript.materials[tankScript.player - 1].color;
            mineScript.player = tankScript.player;
            powerupObject.transform.parent = player.transform;
            powerupObject.GetComponent<BoxCollider>().enabled = false;
            powerupObject.GetComponent<SphereCollider>().enabled = false;
            powerupObject.GetComponent<Rigidbody>().isKinematic = true;

            tankScript.aimingReticule.SetActive(true);
            tankScript.turret.GetComponent<LineRenderer>().enabled = false;

            // Kept so the preview can be destroyed once the last mine is thrown.
            powerupGhost = powerupObject;

            // The label starts full, for example "3 / 3".
            tankScript.slots[slot].transform.GetChild(0).GetComponent<Text>().text = uses + " / " + uses;
        }
        if (type == "Trackers")
        {

        }
        if (type == "Invincibility")
        {

        }
        if(type == "Machine Gun")
        {
            tankScript.slots[slot].transform.GetChild(0).GetComponent<Text>().text = uses + " / " + uses;
        }
        if(type == "Sticky Goo")
        {

        }
    }

    public void Use()
    {
        if (type == "Nuke")
        {

        }
        if (type == "Laser Beam")
        {

        }
        if (type == "Rockets")
        {

        }
        if (type == "Tracking Bullet")
        {

        }
        if (type == "Flamethrower")
        {

        }
        if (type == "Mines")
        {
            Mines();
        }
        if (type == "Trackers")
        {

        }
        if (type == "Invincibility")
        {

        }

        //For if the player has an Automatic Fire powerup
        if (type == "Machine Gun" && countedFireDelay >= automaticFireDelay)
        {
            // Calls that arrive sooner than automaticFireDelay after the last shot fire nothing:
            // with a 0.1 s delay and calls every 0.02 s, every fifth call shoots.
            MachineGun();
            countedFireDelay = 0;
        }

        if(type == "Sticky Goo")
        {

        }
    }

    void Mines()
    {
        if (usesCount < uses)
        {
            var powerupObject = Instantiate(powerups[5], tankScript.launchPoint.position, Quaternion.identity);
            MineScript mineScript = powerupObject.GetComponent<MineScript>();
            mineScript.mineRenderer.material = tankScript.materials[tankScript.player - 1];
            mineScript.mineLight.color = tankScript.materials[tankScript.player - 1].color;
            mineScript.player = tankScript.player;
            mineScript.useTimer = true;

            // The thrown mine does not collide with its thrower's body.
            Physics.IgnoreCollision(tankScript.body.GetComponent<BoxCollider>(), powerupObject.GetComponent<BoxCollider>(), true);
            tankScript.Throw(powerupObject, tankScript.currentRange);

            usesCount++;
        }

        // The check runs after the increment, so with uses 3 the third call throws and then frees
        // the slot at once.
        if (usesCount == uses)
        {
            tankScript.slotActivated = false;
            tankScript.slotObjects[slot] = null;
            transform.parent = null;
            tankScript.aimingReticule.SetActive(false);

            tankScript.turret.GetComponent<LineRenderer>().enabled = true;

            Destroy(powerupGhost);
            StartCoroutine(Disappear());
        }

        // After one of three throws this reads "2 / 3".
        tankScript.slots[slot].transform.GetChild(0).GetComponent<Text>().text = (uses - usesCount) + " / " + uses;
    }

    void MachineGun()
    {
        if(usesCount < uses)
        {
            tankScript.Fire(powerups[8], 0);
            usesCount++;
        }

        if (usesCount == uses)
        {
            tankScript.slotActivated = false;
            tankScript.slotObjects[slot] = null;
            transform.parent = null;

            StartCoroutine(Disappear());
        }

        tankScript.slots[slot].transform.GetChild(0).GetComponent<Text>().text = (uses - usesCount) + " / " + uses;
    }

    IEnumerator Disappear()
    {
        yield return new WaitForEndOfFrame();
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0, 0, 0), 10 * Time.deltaTime);
        // The label is scaled to 0.015 times this object's scale, so it shrinks along with it and
        // is set to zero at the end.
        tankScript.slots[slot].transform.GetChild(0).GetComponent<RectTransform>().localScale = transform.localScale * 0.015f;

        if (transform.localScale.x > 0.02f)
        {
            StartCoroutine(Disappear());
        }
        else
        {
            tankScript.slots[slot].transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
            Destroy(gameObject);
        }
    }

    IEnumerator ActivationAnimation()
    {
        yield return new WaitForEndOfFrame();
        // The target is (-0.5, 1, -3 + 3 × slot), so slots 0, 1 and 2 sit at z -3, 0 and 3. The
        // label scale is -0.03 × x, which reaches 0.015 at x = -0.5.
        transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(-0.5f, 1f, -3 + (slot * 3)), 10 * Time.deltaTime);
        tankScript.slots[slot].transform.GetChild(0).GetComponent<RectTransform>().localScale = 
            new Vector3(transform.localPosition.x * -0.03f, transform.localPosition.x * -0.03f, 1);

        // Repeats until x reaches -0.48 or below, then snaps both position and label to their
        // final values.
        if (transform.localPosition.x > -0.48f)
        {
            StartCoroutine(ActivationAnimation());
        }
        else
        {
            transform.localPosition = new Vector3(-0.5f, 1f, -3 + (slot * 3));
            tankScript.slots[slot].transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(0.015f, 0.015f, 1);
        }
    }
}
