/*
 * Spawns a random item at start. Whenever stationOccupied is cleared, which the pickup does, it
 * sets the flag again and spawns another item after waitingTime seconds. Each item is parented to
 * the station, starts at 2% of its scale and grows toward full size unless it is picked up first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StationScript : MonoBehaviour
{
    public bool stationOccupied;
    public float waitingTime;
    public GameObject[] items;

    void Start()
    {
        SpawnItem();
    }

    void Update()
    {
        if (!stationOccupied)
        {
            StartCoroutine(Reload());
            // Setting the flag in the same frame stops Update from starting a second reload.
            stationOccupied = true;
        }
    }

    IEnumerator Reload()
    {
        yield return new WaitForSeconds(waitingTime);
        SpawnItem();
    }

    void SpawnItem()
    {
        GameObject item = Instantiate(items[Random.Range(0, items.Length)], transform.position, transform.rotation);
        item.transform.parent = transform;
        item.transform.localScale *= 0.02f;
        StartCoroutine(Appear(item));
    }

    IEnumerator Appear(GameObject item)
    {
        yield return new WaitForEndOfFrame();
        item.transform.localScale = Vector3.Lerp(item.transform.localScale, new Vector3(1, 1, 1), 10 * Time.deltaTime);

        // Growth stops as soon as the item is picked up, so it does not fight the pickup's own
        // shrink.
        if (item.transform.localScale.x < 0.98f && !item.GetComponent<PickupScript>().pickedUp)
        {
            StartCoroutine(Appear(item));
        }
        else if (!item.GetComponent<PickupScript>().pickedUp)
        {
            item.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
