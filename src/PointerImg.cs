using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PointerImg : MonoBehaviour, IPointerClickHandler
{
    public Sprite[] spritehowto;
    int press;


    // Start is called before the first frame update
    void Start()
    {
      
    }

    private void OnEnable()
    {
        // Re-enabling the object restarts the guide from its first page.
        press = 0;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (press == 0)
        {
            GetComponent<Image>().sprite = spritehowto[1];
            press = 1;

        }
        else if (press == 1) {
            GetComponent<Image>().sprite = spritehowto[0];
            // The first sprite is restored before the object hides, so it shows again on the next
            // open.
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
