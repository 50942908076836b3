using UnityEngine;

public class AudioManager : MonoBehaviour
{
    AudioSource audi;
    public AudioClip[] clip;


    void Awake()
    {
       
    }

    // Start is called before the first frame update
    void Start()
    {
      audi = GetComponent<AudioSource>();
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Playsound(int i)
    {
        // i indexes clip directly, so any value outside the clip array throws.
        audi.PlayOneShot(clip[i]);
    }

    public void PlayBgm()
    {
        audi.Play();
    }

    public void SwapSound(int i)
    {
        // Stopping first ends the current looping track before the clip is replaced.
        audi.Stop();
        audi.clip = clip[i];
        audi.Play();
    }
}
