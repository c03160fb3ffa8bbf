/*
 * After a delay, reveals a Text component's content one character every 0.125 seconds, each time
 * the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITextTypeWriter : MonoBehaviour
{
    Text txt;
    string story;

    [SerializeField]
    private float delay = 1.5f;

    void OnEnable()
    {
        txt = GetComponent<Text>();
        // The text is captured only on the first enable, so later enables replay the same string
        // rather than the emptied one.
        if (story == null)
        {
            story = txt.text;
        }
        txt.text = "";        
        this.StartCoroutine("PlayText");
    }

    IEnumerator PlayText()
    {
        yield return new WaitForSeconds(this.delay);
        char[] chars = story.ToCharArray();
        foreach (char someChar in chars)
        {
            txt.text += someChar;
            yield return new WaitForSeconds(0.125f);
        }
    }
}
