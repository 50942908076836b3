using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class howto : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Any Fire1 press closes the panel, wherever it lands.
        if (Input.GetButtonDown("Fire1"))
        {
          
            Show(false);

        }


    }

    public void Show(bool show)
    {
        this.gameObject.SetActive (show);
    }
}
