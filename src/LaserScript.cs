/*
 * Drives one straight laser segment. While travelling, it grows its body along local Y toward
 * length at the speed it moves; once it has hit something, it freezes and shrinks at the same
 * rate, then destroys itself. Hitting a tank deals two damage. Hitting anything other than a tank
 * or another laser spawns a new segment along the reflected direction with one fewer bounce, so a
 * chain of segments traces the beam.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour
{
    public int player;
    public int bounces;
    public float length;
    public float speed;
    public GameObject body;
    public GameObject laserObject;
    Vector3 direction;
    bool hit;
    Rigidbody rigidbody;

    void Start()
    {
        direction = Vector3.Normalize(transform.forward);
        rigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (!hit)
        {
            rigidbody.velocity = direction * speed;
            if (body.transform.localScale.y < length)
            {
                // Growth matches travel per frame, so the body's length keeps pace with the
                // distance covered until it reaches length.
                var addHeight = speed * Time.deltaTime;
                body.transform.localScale += new Vector3(0, addHeight, 0);
            }
            if (body.transform.localScale.y > length)
            {
                // Clamps the overshoot from the last growth step.
                body.transform.localScale = new Vector3(body.transform.localScale.x, length, body.transform.localScale.z);
            }
        }
        else
        {
            if (body.transform.localScale.y > 0)
            {
                var removeHeight = speed * Time.deltaTime;
                body.transform.localScale -= new Vector3(0, removeHeight, 0);
            }
            if (body.transform.localScale.y <= 0)
            {
                // The segment is removed only after its body has shrunk to zero height.
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// With bounces at 0 no new segment is spawned and the chain ends here; either way this segment
    /// stops and begins shrinking.
    /// </summary>
    void Bounce(Vector3 towards, Collider col)
    {
        if (bounces > 0)
        {
            GameObject newLaser = Instantiate(laserObject, transform.position, transform.rotation);
            newLaser.transform.LookAt(newLaser.transform.position + direction);
            LaserScript laserScript = newLaser.GetComponent<LaserScript>();
            // The copy is made from laserObject, so its count is set from this segment's bounces.
            laserScript.bounces = bounces - 1;
            laserScript.player = player;
        }

        hit = true;
        // Making the rigidbody kinematic stops physics from moving the segment while it shrinks.
        rigidbody.isKinematic = true;
    }

    void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Player")
        {
            col.gameObject.GetComponent<TankScript>().TakeDamage(2, player);
            hit = true;
            rigidbody.isKinematic = true;
        }
        else if (col.gameObject.tag != "Laser")
        {
            direction = Vector3.Normalize(Vector3.Reflect(direction, col.contacts[0].normal));
            Bounce(direction, col.collider);
        }
    }
}
