using UnityEngine;

public class EnemyMove : MonoBehaviour
{

    Rigidbody2D rb;
    public float speed;

    [HideInInspector]
    public float velo;
    [HideInInspector]
    public float maxSpeed = 8f;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        speed = 200f;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // velo starts at 200, which is already above maxSpeed, so this update only runs while velo
        // is still zero on the first step; after that the speed stays fixed.
        if(velo< maxSpeed)
        {
            velo = speed + FindObjectOfType<GameManager>().time;
        }
        rb.velocity = new Vector3(-velo, 0, 0);
    }

  
}
