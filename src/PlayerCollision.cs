/*
 * Handles the player's side of contact and healing: trigger hits from tagged enemies cost one
 * GameManager HP and flash a hurt animation, while clicking the player spends a full hpcharge to
 * restore one HP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerCollision : MonoBehaviour , IPointerClickHandler
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // The HP check skips enemies already clicked down, since they linger for 0.5 s before
        // destruction.
        if(coll.gameObject.tag == "Enemy" && coll.GetComponent<EnemyStats>().enemyHP > 0)
        {
            StartCoroutine(ShowDamage());
            Destroy(coll.gameObject, 1);
            FindObjectOfType<GameManager>().playerHP -= 1;

        }

        if (coll.gameObject.tag == "Enemy2" && coll.GetComponent<HumanStat>().hp>0)
        {
            StartCoroutine(ShowDamage());
            Destroy(coll.gameObject, 1);
            FindObjectOfType<GameManager>().playerHP -= 1;
        }

        // Enemy3 hits cost HP, but the object is left in place here.
        if (coll.gameObject.tag == "Enemy3")
        {
            StartCoroutine(ShowDamage());
           
            FindObjectOfType<GameManager>().playerHP -= 1;
        }

    }

    public IEnumerator ShowDamage()
    {
        anim.SetBool("takeda", true);
        yield return new WaitForSeconds(0.2f);
        anim.SetBool("takeda", false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The cap of 5 matches GameManager's starting playerHP; clearing "charge" undoes the flag
        // UIManager sets when the slider reaches 1.
        if (FindObjectOfType<GameManager>().playerHP < 5 && FindObjectOfType<GameManager>().hpcharge >= 1)
        {
            FindObjectOfType<AudioManager>().Playsound(4);
            anim.SetBool("charge", false);
            FindObjectOfType<GameManager>().playerHP += 1;
            FindObjectOfType<GameManager>().hpcharge = 0f;

        }
    }
}
