using UnityEngine;

/// <summary>
/// Rocket that thrusts upward until above ceiling, then teleports over the target and is driven
/// downward.
/// </summary>
public class RocketScript : MonoBehaviour
{
    public bool launched;
    public float force;
    public float ceiling;
    int direction;
    Vector3 targetPosition;

    void Start()
    {
        
    }

    void Update()
    {
        if (!launched)
            return;

        //Add upward thrust
        GetComponent<Rigidbody>().AddForce(new Vector3(0, force * direction * Time.deltaTime));

        //When the rocket has hit the "ceiling" we need to move it over the target position to then drop it downwards
        if (transform.position.y > ceiling)
        {
            //Invert the thrust
            direction = -1;
            //Rotate the rocket to "fall" correctly
            transform.localEulerAngles = new Vector3(0, 0, 180);
            //Add multiplier so that it's negative velocity
            GetComponent<Rigidbody>().velocity *= direction;
            //Move the rocket over the target position so that it does not drop somewhere else
            transform.position = new Vector3(targetPosition.x, ceiling, targetPosition.z);
        }
    }

    //Launch function called by the Powerup Script
    public void Launch(Vector3 position)
    {
        //Gets the target position (affected by the aiming of the player)
        targetPosition = position;
        //Default positive direction, thrusting upwards
        direction = 1;
        //Start the launch
        launched = true;
    }

    /// <summary>
    /// Unlaunched rockets sit on the tank, so contact explodes them only after launch.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (launched)
        {
            Explode();
        }
    }

    void Explode()
    {
        Destroy(gameObject);
    }
}
