/*
 * Restarts the timeline of a child PlayableDirector from time zero one frame after the scene
 * starts, resetting the time scale to 1 first; it logs an error and stops if no director exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class DirectoryManager : MonoBehaviour
{
    PlayableDirector _director;

    IEnumerator Start()
    {
        // TIME before starting intro
        yield return null;

        _director = GetComponentInChildren<PlayableDirector>(includeInactive: true);
        if (_director == null)
        {
            Debug.LogError("PlayableDirector not found");
            yield break;
        }

        Time.timeScale = 1f;

        _director.Stop();
        _director.time = 0;
        // Evaluate applies the frame at time zero before Play starts.
        _director.Evaluate();
        _director.Play();

        Debug.Log("Timeline started after delay");
    }
}
