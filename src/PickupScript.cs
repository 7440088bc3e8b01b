/*
 * A pickup sitting under a station. A tank touching it with fewer than three slot children
 * receives a random item; the pickup then plays its sound, disables its trigger, lets its parent
 * station restock, shrinks and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupScript : MonoBehaviour
{
    public GameObject[] items;
    public bool pickedUp;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.tag == "Player" && col.transform.parent.gameObject.GetComponent<TankScript>().slotsParent.transform.childCount < 3 && !pickedUp)
        {
            col.transform.parent.gameObject.GetComponent<TankScript>().GetPowerUp(items[Random.Range(0, items.Length)]);
            GetComponent<AudioSource>().Play();
            GetComponent<BoxCollider>().enabled = false;
            transform.parent.GetComponent<StationScript>().stationOccupied = false;
            // OnTriggerStay fires every physics step while contact lasts; pickedUp stops further
            // grants here and also halts the station's grow-in animation.
            pickedUp = true;
            StartCoroutine(Disappear());
        }
    }

    IEnumerator Disappear()
    {
        yield return new WaitForEndOfFrame();
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0, 0, 0), 10 * Time.deltaTime);

        if (transform.localScale.x > 0.02f)
        {
            StartCoroutine(Disappear());
        }
        else
        {
            Destroy(gameObject, 0.25f);
        }
    }
}
