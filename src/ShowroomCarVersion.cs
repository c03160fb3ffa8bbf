/*
 * Lists the configurations of the car returned by the showroom controller's GetCarToLoad, one
 * button per configuration index. Show rebuilds the window through Prepare in OnBeforeShow and
 * disables the showroom button list and the pie menu; Hide re-enables the list once hiding
 * completes. Choosing a different version starts the controller's RunChangeCarVersion coroutine on
 * this window, while choosing the current one just closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowroomCarVersion : ButtonsWindowMenu {

    private ShowroomController showroomController;
    private UIListManager uiListManager;

    public override void Prepare() {
        windowName = "ShowroomCarVersion";
        base.Prepare();
        currentWindowType = ButtonsWindowType.ShowroomCarVersion;
        canCancel = true;
        SetWindowTitle("GUI_ShowroomCarVersion");
        uiListManager = transform.parent.Find("ShowroomPanel/Buttons").GetComponent<UIListManager>();

        showroomController = transform.parent.parent.Find("Scripts").GetComponent<ShowroomController>();

        string carToLoad = showroomController.GetCarToLoad();

        CarConfigData configData = Singleton<CarBundleLoader>.Instance.CarNames().Find(x => x.CarID == carToLoad);

        for (int i = 0; i < configData.AmountOfConfigs; i++) {
            string carNameWithSuffix = Singleton<CarBundleLoader>.Instance.GetCarNameWithSuffix(carToLoad, i);
            CreateCarVersionButton(carNameWithSuffix, i);
        }

        // A stored version beyond the created buttons falls back to the first: with three buttons
        // in ButtonsGroup, version 3 selects child 0.
        int carVersion = showroomController.GetCarVersion();

        if (showroomController.GetCarVersion() >= ButtonsGroup.childCount) {
            carVersion = 0;
        }

        if (ButtonsGroup.GetChild(carVersion) != null) {
            SelectItem(ButtonsGroup.GetChild(carVersion).gameObject);
        }

        

        foreach (Transform child in transform.Find("Content/Buttons")) {
            if (child != null && child.gameObject != null) {
                items.Add(child.gameObject);
            }
        }

    }

    private void OnDestroy() {
        LeanTween.cancel(gameObject);
    }

    public override void Show() {

        OnBeforeShow = () => {
            Prepare();
            if (uiListManager != null) {
                uiListManager.SetEnabled(false);
            }

            if (GameScript.Get()) {
                GameScript.Get().CanOpenPieMenu = false;
            }
        };

        base.Show();
    }

    public override void Hide() {
        OnHideComplete = () => {
            if (uiListManager != null) {
                uiListManager.SetEnabled(true);
            }
        };

        base.Hide();
    }

    private void CreateCarVersionButton(string name, int index) {
        // Each closure captures its own index, so button 2 compares against version 2 and switches
        // to it.
        System.Action toRun = () => {

            if (showroomController.GetCarVersion() != index) {
                StartCoroutine(showroomController.RunChangeCarVersion(index));
            }
            else {
                Hide();
            }
        };

        // Packs the window name, a RunAction type and the closure into the hash that the created
        // button runs.
        NewHash hash = new NewHash("WindowType", "ShowroomCarVersion", "Type", "RunAction", "Action", toRun);

        CreateButton(ButtonsGroup, ButtonPrefab, hash, name, this);
    }
}
