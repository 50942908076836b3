using UnityEngine;

public class Boomboom : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Called every frame, but the object is removed 0.1 seconds after its first frame.
        Destroy(gameObject, 0.1f);
    }
}
