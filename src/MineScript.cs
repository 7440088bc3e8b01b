/*
 * A mine that deals two damage to an enemy tank on contact, plays its sound and is destroyed 1.5
 * seconds later. With useTimer, it shows a countdown ring and, after mineTimer seconds, shrinks
 * and dims away without exploding. blownUp guards both paths so a mine fires at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MineScript : MonoBehaviour
{
    public int player;
    public MeshRenderer mineRenderer;
    public Light mineLight;
    public float mineTimer;
    public bool useTimer;
    public Image timerImage;
    public Canvas UI;
    float currentAliveTime;
    bool blownUp;

    private void Start()
    {
        // Player 2's mine light has its intensity and bounce intensity doubled.
        if(player == 2)
        {
            mineLight.intensity *= 2;
            mineLight.bounceIntensity *= 2;
        }

        if(useTimer)
        {
            UI.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (!useTimer || blownUp)
            return;

        if (currentAliveTime > mineTimer)
        {
            blownUp = true;
            StartCoroutine(Disappear());
        }
        else
        {
            currentAliveTime += Time.deltaTime;
            // The ring drains from 1 to 0: with mineTimer 10, it shows 0.75 after 2.5 seconds.
            timerImage.fillAmount = 1 - (currentAliveTime / mineTimer);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // The TankScript sits on the collider's parent, and the mine's own owner is never damaged.
        if (col.gameObject.tag == "Player" && col.transform.parent.gameObject.GetComponent<TankScript>().player != player && !blownUp)
        {
            col.transform.parent.gameObject.GetComponent<TankScript>().TakeDamage(2, player);
            Explode();
        }
    }

    void Explode()
    {
        blownUp = true;
        GetComponent<AudioSource>().Play();
        Destroy(gameObject, 1.5f);
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    IEnumerator Disappear()
    {
        yield return new WaitForEndOfFrame();
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0, 0, 0), 10 * Time.deltaTime);
        mineLight.intensity = Mathf.Lerp(mineLight.intensity, 0, 10 * Time.deltaTime);

        // Each pass closes 10 × deltaTime of the gap to zero and repeats until the x scale is 0.02
        // or less.
        if (transform.localScale.x > 0.02f)
        {
            StartCoroutine(Disappear());
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
