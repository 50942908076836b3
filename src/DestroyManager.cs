using UnityEngine;
using UnityEngine.UI;

public class DestroyManager : MonoBehaviour
{
    public Text destroytxt;
    public int destroycount;

    // Start is called before the first frame update
    void Start()
    {
        // Reads the running kill total that UIManager.Restart accumulates under the "des" key; it
        // is zero on first launch.
        destroycount = PlayerPrefs.GetInt("des");
    }

    // Update is called once per frame
    void Update()
    {
        destroytxt.text = "Total Destroyed : " + destroycount;
    }
}
