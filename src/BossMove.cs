/*
 * Runs a clickable boss: Start sizes its health from SpawnEnemy's boss counter, Update keeps a
 * summon cycle going and switches animator flags as health falls, and at zero health it reopens
 * normal spawning in SpawnEnemy. All per-frame work stops once GameManager reports endGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BossMove : MonoBehaviour, IPointerClickHandler
{
    float hp;
    public GameObject damage;
    public GameObject mon;
    public Slider hpslide;
    Animator anim;
    bool release;
    bool dead;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        // SpawnEnemy increments bosstimes before the boss appears, so the first boss gets 50 +
        // 1*10 = 60 HP and the second 70.
        hp = 50 + FindObjectOfType<SpawnEnemy>().bosstimes*10;
        hpslide.maxValue = hp;
    }

    // Update is called once per frame
    void Update()
    {
        if (FindObjectOfType<GameManager>().endGame)
        {
            return;
        }

        // release stays true for the whole coroutine, so only one cycle runs at a time, about 1 s
        // of attack pose plus the 2 s delay.
        if (!release)
        {
            StartCoroutine(WaitSummon(2));
        }
        
        if (hp <= 50)
        {
            anim.SetBool("50", true);
        }

        if (hp <= 30)
        {
            anim.SetBool("30", true);
        }

        // Health starts whole and drops by 1 per click, so it lands exactly on 0; dead keeps the
        // sounds and the spawne reset from repeating.
        if (hp == 0 && !dead)
        {
            dead = true;
            FindObjectOfType<AudioManager>().Playsound(2);
            FindObjectOfType<AudioManager>().SwapSound(6);
            anim.SetBool("0", true);
            Destroy(gameObject,0.5f);
            FindObjectOfType<SpawnEnemy>().spawne = true;
           
        }

        hpslide.value = hp;
    }


    IEnumerator WaitSummon(float delay)
    {
        anim.SetBool("atk", true);
        release = true;
        yield return new WaitForSeconds(1);
        anim.SetBool("atk", false);
        Instantiate(mon, new Vector2(transform.position.x - 20, Screen.height / 6.2f), Quaternion.identity, transform);
        yield return new WaitForSeconds(delay);
        release = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<AudioManager>().Playsound(3);
        hp--;
        Instantiate(damage, transform.position, Quaternion.identity, transform);
    }

}
