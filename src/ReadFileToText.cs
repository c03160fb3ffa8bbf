/*
 * Loads the text asset named by fileToLoad from Resources on Awake, shows it in this object's Text
 * component and logs it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadFileToText : MonoBehaviour {
    public string fileToLoad = "Data/ChangeLog";

    void Awake(){
        string myStringFromResourcesTXT = Resources.Load<TextAsset>(fileToLoad).text;
        GetComponent<Text>().text = myStringFromResourcesTXT;
        Debug.Log(myStringFromResourcesTXT);
    }
}
