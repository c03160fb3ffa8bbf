/*
 * Gamepad list element that moves a highlight through the Upgrades tiles and simulates a click on
 * the highlighted one. It acts only while selected as an element, since selection sets the
 * component's enabled state, and OnEnable and OnDisable reset the index to 0 and -1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UpgradesMenuElements : UIElement
{
    [SerializeField] GameObject[] Upgrades;
    
    int selectedObjectIndex = -1;
    
    public void OnEnable()
    {
        selectedObjectIndex = 0;
    }

    public void OnDisable()
    {
        selectedObjectIndex = -1;
    }
    
    public override void Prepare()
    {
        base.Prepare();
    }

    public override void Select(bool select = true)
    {
        base.Select(select);

        if (OnElementSelect != null)
        {
            OnElementSelect(index);
        }

        // Update runs only while this element is selected, and selecting starts at the first tile.
        this.enabled = select;
        if (select)
        {
            SelectUpgrade(0);
        }
    }

    void Update()
    {
        if (Upgrades.Length == 0)
        {
            return;
        }

        bool navigationUp = InputManager.Instance.UIVerticalButtonUpDown();
        
        if(navigationUp)
            selectedObjectIndex -= 1;
        
        navigationUp = InputManager.Instance.UIVerticalButtonDownDown();

        if(navigationUp)
            selectedObjectIndex += 1;
        
        // Wraps around: with 5 tiles, up from 0 gives 4 and down from 4 gives 0.
        if (selectedObjectIndex > Upgrades.Length - 1)
        {
            selectedObjectIndex = 0;
        }
        else if (selectedObjectIndex < 0)
        {
            selectedObjectIndex = Upgrades.Length - 1;
        }

        // Called every frame, so the highlighted tile's click is simulated on each frame, not only
        // when the index changes.
        SelectUpgrade(selectedObjectIndex);    
    }

    void SelectUpgrade(int _selectedObjectIndex)
    {
        selectedObjectIndex = _selectedObjectIndex;
        for (int i = 0; i < Upgrades.Length; i++)
        {
         
            if (i == selectedObjectIndex)
            {
                Upgrades[i].GetComponent<UpgradeButton>().SetSelected(true);
                // The event system's selection is set to this element, not to the tile.
                EventSystem.current.SetSelectedGameObject(gameObject);
                Upgrades[i].GetComponent<ButtonAction>().SimulateClick();
     

            }
            else
            {
                Upgrades[i].GetComponent<UpgradeButton>().SetSelected(false);
            }
        }
    }

    void DisableAll()
    {
        for (int i = 0; i < Upgrades.Length; i++)
        {
            Upgrades[i].GetComponent<UpgradeButton>().SetSelected(false);
        }
    }
}
