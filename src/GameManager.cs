/*
 * Holds the run's shared state that other scripts read and change; Update advances time, saves it
 * under the "time" key and raises "high" whenever it is beaten.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

    [HideInInspector]
    public float hpcharge ;
    [HideInInspector]
    public float time;
    [HideInInspector]
    public float hightime;
    [HideInInspector]
    public int towerDestroyed;
    [HideInInspector]
    public bool endGame;
    [HideInInspector]
    public float playerHP = 5;
   



    // Update is called once per frame
    void Update()
    {
        if (FindObjectOfType<GameManager>().endGame)
        {
            return;
        }

        time += Time.deltaTime;
        PlayerPrefs.SetFloat("time", time);

        if(PlayerPrefs.GetFloat("time") > PlayerPrefs.GetFloat("high")){
            hightime = PlayerPrefs.GetFloat("time");
            PlayerPrefs.SetFloat("high", hightime);
        }

        // Once HP reaches 0, endGame freezes the timer here and halts the spawners and the boss.
        if (playerHP <= 0)
        {
            endGame = true;

        }

       


    }



   
}
