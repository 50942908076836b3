/*
 * Gives a clickable enemy its health, damage sprites and a death that credits
 * GameManager.towerDestroyed; each click costs 1 HP and spawns a damage marker above it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnemyStats : MonoBehaviour, IPointerClickHandler
{
    public int enemyHP ;
    public int enemynum;
    public Image damage;
    public Sprite[] enemyspt;

    bool addPoint;
    // Start is called before the first frame update
    void Start()
    {
      
    }

    void Update()
    {
        // enemynum picks when the damaged sprite appears: type 0 at 1 HP, type 1 at 2, type 2 at
        // 3. Each block tests <=0 last so the destroyed sprite wins.
        if (enemynum == 0)
        {
            if (enemyHP <= 1)
            {
                GetComponent<Image>().sprite = enemyspt[0];
            }

            if (enemyHP <= 0)
            {
                GetComponent<Image>().sprite = enemyspt[1];
            }

        }

        if (enemynum == 1)
        {
            if (enemyHP <= 2)
            {
                GetComponent<Image>().sprite = enemyspt[0];
            }

            if (enemyHP <= 0)
            {
                GetComponent<Image>().sprite = enemyspt[1];
            }
        }


        if (enemynum == 2)
        {
            if (enemyHP <= 3)
            {
                GetComponent<Image>().sprite = enemyspt[0];
            }

            if (enemyHP <= 0)
            {
                GetComponent<Image>().sprite = enemyspt[1];
            }
        }


        if (enemyHP <= 0)
        {
            // Update keeps running during the 0.5 s before destruction, so addPoint limits the
            // credit to one per enemy.
            if (!addPoint)
            {
                FindObjectOfType<GameManager>().towerDestroyed += 1;
                addPoint = true;
            }

            Destroy(gameObject, 0.5f);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<AudioManager>().Playsound(3);
        enemyHP -= 1;
        Instantiate(damage, new Vector3(transform.position.x,transform.position.y+1.5f,transform.position.z), Quaternion.identity, transform);
    }
}
