using UnityEngine;

public class Spawnbullet : MonoBehaviour
{
    public GameObject bullet;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("Spawn", 0.1f, 2.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Spawn()
    {
        if (FindObjectOfType<GameManager>().endGame)
        {
            return;
        }

        if(GetComponent<HumanStat>().hp <= 0)
        {
            return;
        }

        // The volley grows with each boss wave, for example three bullets after the third boss
        // call; there are none before the first boss.
        for (int i = 0; i < FindObjectOfType<SpawnEnemy>().bosstimes; i++)
        {
        Instantiate(bullet, transform.position, Quaternion.identity, transform.parent);
        }

    }
}
