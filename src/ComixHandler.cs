/*
 * Activates each frame in array order at 2.5-second intervals once the component starts. GoToArmy
 * hands off to the scene's UIController and hides this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComixHandler : MonoBehaviour
{
    public GameObject[] frames;
    private void Start()
    {
        StartCoroutine(Show());
    }
    public IEnumerator Show()
    {
        foreach (var frame in frames)
        {
            // Earlier frames are never deactivated, so they stay visible as each new one appears.
            frame.SetActive(true);
            yield return new WaitForSeconds(2.5f);
        }
    }
    public void GoToArmy()
    {
        FindObjectOfType<UIController>().GoToArmy();
        // Deactivating the object also stops any Show coroutine still running.
        gameObject.SetActive(false);
    }
}
