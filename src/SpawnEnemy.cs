/*
 * Drives spawning: repeating timers create tower enemies and humans off the right of the screen
 * while spawne is true. A boss timer closes that gate, counts the wave in bosstimes and, after a 4
 * s coroutine, sets bossspawn so Update creates the boss, which reopens spawne on death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnEnemy : MonoBehaviour
{
    public Image[] enemy;
    public Image human;
    public Image boss;
    public bool bossspawn;
    public int bosstimes;
    public bool spawne =true;



    // Start is called before the first frame update
    void Start()
    {
       
        bosstimes = 0;
       
        // Random.Range runs once here, so each timer keeps one interval for the whole scene, e.g.
        // 5.8 s between tower enemies.
        InvokeRepeating("Spawn", 2, Random.Range(5f,7f));
        InvokeRepeating("SpawnHu", 0, Random.Range(3f, 6f));
        // The first boss wave starts at 46 seconds, then every 50 seconds, with the boss arriving
        // 4 seconds later through WaitForBoss.
        InvokeRepeating("SpawnBoss", 46, 50);
    }

    // Update is called once per frame
    void Update()
    {
        // The boss is created here from the flag set by WaitForBoss, and the flag is cleared so it
        // appears once per wave.
        if (bossspawn) {

            Instantiate(boss, new Vector2(Screen.width - 330,Screen.height / 3f),Quaternion.identity,transform);
            bossspawn = false;
        }
       
    }

    void Spawn()
    {
        if (FindObjectOfType<GameManager>().endGame)
        {
            return;
        }


        if (spawne)
        {
            RandomEnemy();
        }
    }

    void SpawnHu()
    {
        if (FindObjectOfType<GameManager>().endGame)
        {
            return;
        }

        if (spawne)
        {
            Instantiate(human, new Vector2(Screen.width + Screen.width / 4, Screen.height / 7), Quaternion.identity, transform);
        }

    }

    void SpawnBoss()
    {
        if (FindObjectOfType<GameManager>().endGame)
        {
            return;
        }
        spawne = false;
        StartCoroutine(WaitForBoss());
        FindObjectOfType<AudioManager>().SwapSound(5);
        bosstimes++;
    }

    void RandomEnemy()
    {
        // The integer overload excludes 3, giving 0 to 2; type 2 is placed at a third of the
        // screen height, the others at height / 3.5.
        int rand = Random.Range(0, 3);
        if (rand == 2)
        {
            Instantiate(enemy[2], new Vector2(Screen.width + Screen.width / 2, Screen.height / 3), Quaternion.identity, transform);
        }
        else
        {
            Instantiate(enemy[rand], new Vector2(Screen.width + Screen.width / 2, Screen.height / 3.5f), Quaternion.identity, transform);
        }

    }

    IEnumerator WaitForBoss()
    {
        yield return new WaitForSeconds(4);
        bossspawn = true;
       
    }

}
