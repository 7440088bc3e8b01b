/*
 * Moves a bullet straight ahead at a fixed speed, reflecting it off surfaces and dealing one
 * damage to a tank it hits; on a tank hit or its final bounce it stops, loses its collider and is
 * destroyed 1.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletScript : MonoBehaviour
{
    public int player;
    public float speed;
    public int bounces;
    int bounceCount;
    Vector3 direction;
    float timeStuck;
    Rigidbody rigidbody;

    private void Start()
    {
        direction = Vector3.Normalize(transform.forward);
        rigidbody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Velocity is reapplied every frame, so collisions never change its speed; Explode sets
        // speed to zero to halt it.
        rigidbody.velocity = direction * speed;
    }

    private void OnCollisionEnter(Collision col)
    {
        // bounceCount is checked before it is incremented, so with bounces 2 the bullet reflects
        // off two surfaces and explodes on the third non-tank hit.
        if(col.gameObject.tag == "Player")
        {
            col.gameObject.GetComponent<TankScript>().TakeDamage(1, player);
            Explode();
        }
        else if(bounceCount == bounces)
        {
            Explode();
        }

        direction = Vector3.Normalize(Vector3.Reflect(direction, col.contacts[0].normal));
        transform.LookAt(transform.position + direction);

        GetComponent<AudioSource>().Play();

        bounceCount += 1;
    }

    void Explode()
    {
        Destroy(gameObject, 1.5f);
        GetComponent<CapsuleCollider>().enabled = false;
        speed = 0;
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
