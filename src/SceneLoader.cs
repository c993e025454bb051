/*
 * Plays the transition animator's Start trigger, waits transitionTime seconds, then loads either
 * the next scene by build index or a given one. Awake publishes the instance as current.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader current;

    public Animator transition;
    public float transitionTime;

    void Awake()
    {
        current = this;
    }

    public void LoadScene()
    {
        StartCoroutine(WaitToLoad(SceneManager.GetActiveScene().buildIndex + 1));
    }

    public void LoadScene(int sceneToLoad)
    {
        StartCoroutine(WaitToLoad(sceneToLoad));
    }

    IEnumerator WaitToLoad(int sceneToLoad)
    {
        transition.SetTrigger("Start");
        yield return new WaitForSeconds(transitionTime);
        SceneManager.LoadScene(sceneToLoad);
    }
}
