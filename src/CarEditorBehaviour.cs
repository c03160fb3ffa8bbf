/*
 * Polls the keyboard each frame; when Escape is released, the CarEditorUI on the same GameObject
 * clears the property panel content and retitles the inspector.
 */
using UnityEngine;
using System.IO.Compression;
using INI;
using INIParser;

public class CarEditorBehaviour : MonoBehaviour
{
    private void Update()
    {
        CheckInput();
    }

    private void CheckInput()
    {
        if (Input.GetKeyUp(KeyCode.C))
        {
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            GetComponent<CarEditorUI>().CleanUIElement("Menu/PropertyPanel/Panel/Content");
            GetComponent<CarEditorUI>().ChangeInspectorName("Inspector");
        }
    }
}
