using UnityEngine;
using UnityEngine.EventSystems;

public class Bullet : MonoBehaviour, IPointerClickHandler
{
    Rigidbody2D rb;
    int rand;
    int hp;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rand = Random.Range(2000, 9000);
        // The leftward push is fixed and the upward push is random, so bullets fly at different
        // arcs.
        rb.AddForce(new Vector2(-13000, rand));
        hp = 1; 


    }

    // Update is called once per frame
    void Update()
    {
        // The bullet is destroyed only after one click brings hp to zero.
        if(hp <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<AudioManager>().Playsound(3);
        hp--;
    }
}
