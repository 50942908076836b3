/*
 * Mirrors GameManager onto the HUD each frame: tower count, elapsed and best time, HP icons, the
 * charge slider and the result panel shown while endGame is set. Start fills the texts once and
 * caches the Player-tagged animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
     [SerializeField] private GameObject[] playerHPImage;
   
     [SerializeField] private Text timeText;
     [SerializeField] private Text destroyedTower;
    [SerializeField] private Image resultPanel;

    public Text timetxt;

    public Text hightimetxt;

    public Slider hpCharge;
    Animator anim;

    float hpPlayer;
    // Start is called before the first frame update
    void Start()
    {
      
        destroyedTower.text ="Destroyed:" + FindObjectOfType<GameManager>().towerDestroyed;
        // ToString(".00") gives two decimals without a forced leading zero, so 0.5 shows as ".50"
        // and 12.5 as "12.50".
        timeText.text ="Time:"+ FindObjectOfType<GameManager>().time.ToString(".00");

        anim = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
        hpPlayer = FindObjectOfType<GameManager>().playerHP;
    }

    // Update is called once per frame
    void Update()
    {
        destroyedTower.text = "Destroyed:" + FindObjectOfType<GameManager>().towerDestroyed;
        timeText.text = "Time:" + FindObjectOfType<GameManager>().time.ToString(".00");
        hpPlayer = FindObjectOfType<GameManager>().playerHP;
        CheckPlayerHP();

        hpCharge.value = FindObjectOfType<GameManager>().hpcharge;

        // The "charge" flag is set only when the slider reads exactly 1; PlayerCollision clears it
        // on heal.
        if(hpCharge.value == 1)
        {
            anim.SetBool("charge", true);
        }

      

        timetxt.text = FindObjectOfType<GameManager>().time.ToString(".00");
        hightimetxt.text = PlayerPrefs.GetFloat("high").ToString(".00");

        if (FindObjectOfType<GameManager>().endGame)
        {
            resultPanel.gameObject.SetActive(true);
        }
        else
        {
            resultPanel.gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Hides every icon, then shows the first hpPlayer of them, so 3 HP shows icons 0 to 2;
    /// playerHP must not exceed the array length.
    /// </summary>
    void CheckPlayerHP()
    {
        for(int i = 0; i < playerHPImage.Length; i++)
        {
            playerHPImage[i].SetActive(false);
        }

        for(int i = 0; i < hpPlayer; i++)
        {
            playerHPImage[i].SetActive(true);
        }


    }

    public void Restart()
    {
        
        // Adds this run's towers to the stored "des" total that DestroyManager displays.
        PlayerPrefs.SetInt("des", PlayerPrefs.GetInt("des") + FindObjectOfType<GameManager>().towerDestroyed);
     
    }

    public void Clickplay()
    {
        SceneManager.LoadScene(1, LoadSceneMode.Single);
        
    }



}
