/*
 * Holds a set of rockets. Each activation launches a random rocket at the given position and
 * detaches it, then removes it by shifting later entries down and copying the rest into an array
 * one shorter. When none remain, the tank's slot is freed and this object is destroyed.
 */
using UnityEngine;

public class OldPowerupScript : MonoBehaviour
{
    public GameObject[] rockets;
    public GameObject player;
    public int slot;

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            Activate(new Vector3(0,0,0));
        }
    }

    public void Activate(Vector3 position)
    {
        int rnd = Random.Range(0, rockets.Length);
        rockets[rnd].GetComponent<RocketScript>().Launch(position);
        rockets[rnd].transform.parent = null;

        for (int i = rnd; i < rockets.Length - 1; i++)
        {
            rockets[i] = rockets[i + 1];
        }

        GameObject[] arr = new GameObject[rockets.Length - 1];

        if (rockets.Length > 1)
        {
            for (int i = 0; i < (rockets.Length - 1); i++)
            {
                arr[i] = rockets[i];
            }
        }

        rockets = arr;

        if (rockets.Length == 0)
        {
            player.GetComponent<TankScript>().slotActivated = false;
            Destroy(gameObject);
        }
    }
}
