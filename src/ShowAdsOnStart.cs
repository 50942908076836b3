/*
 * Shows an ad through Unity Advertisements and reacts to its result in HandleShowResult.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class ShowAdsOnStart : MonoBehaviour
{

    public string zoneId;

    public void OnReward()
    {
        // An empty zoneId is turned into null before it is passed to Advertisement.Show.
        if (string.IsNullOrEmpty(zoneId))
        {
            zoneId = null;
        }
        // Setup show options with callback
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(zoneId, options);
    }
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                SceneManager.LoadScene(0);
                break;
            case ShowResult.Skipped:
                SceneManager.LoadScene(0);
                Debug.LogWarning("Video was skipped.");
            
                break;
            // Failure only logs, so the scene stays loaded, unlike Finished and Skipped, which
            // both load scene 0.
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                break;
                
        }
    }

}
