/*
 * Runs a one-click enemy: a click plays a sound, spawns a damage marker and takes its only HP,
 * after which Update plays "die" and removes it after 0.5 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HumanStat : MonoBehaviour, IPointerClickHandler
{
    [HideInInspector]
    public float hp;
    Animator anim;
    public GameObject damage;

    bool checkup;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        hp = 1;
        checkup = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (hp <= 0)
        {
            anim.SetBool("die", true);
            Destroy(gameObject, 0.5f);
            // checkup makes the 0.2 charge bonus apply once per kill, though Update runs
            // repeatedly until destruction; PlayerCollision heals once hpcharge reaches 1.
            if (checkup)
            {
                FindObjectOfType<GameManager>().hpcharge += 0.2f;
                checkup = false;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<AudioManager>().Playsound(3);
        hp -= 1;
        Instantiate(damage, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity, transform);
    }
}
