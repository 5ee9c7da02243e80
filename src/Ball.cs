using UnityEngine;

public class Ball : MonoBehaviour
{
    Rigidbody2D rig;

    // Start is called before the first frame update
    void Start()
    {
        rig = GetComponent<Rigidbody2D>();

        if (ShootShop.Instance && ShootShop.Instance.speedUp)
        {
            GetComponent<TrailRenderer>().enabled = true;
        }

        Destroy(gameObject, 7f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.up = rig.velocity;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.transform.tag == "Down")
        {
            Destroy(gameObject);
        }
    }
}
