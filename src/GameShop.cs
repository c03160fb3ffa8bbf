/*
 * Keeps a single persistent shop object across scenes and connects its "Shop" child to the UI once
 * its dependencies are ready. Connect waits frame by frame until the car bundle loader,
 * localization and inventory report ready, skipping any that do not exist. The first run removes
 * duplicate instances, marks the object DontDestroyOnLoad and has the UI manager create the shop.
 * Later runs, triggered by each garage scene load, only reconnect. shopCategories stores one
 * category per shop index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameShop : MonoBehaviour
{
    private bool isInitialized;
    private int[] shopCategories;

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (GameScript.Get() == null)
            return;
        if (GameScript.Get().CurrentSceneType == SceneType.Garage)
        {
            StartCoroutine(Connect());
        }
    }

    private void Awake()
    {
        // Paired with the unsubscribe in OnDestroy, so a destroyed duplicate stops receiving
        // scene-load callbacks.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    public void Start()
    {
        StartCoroutine(Connect());
        shopCategories = new int[15];
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    public IEnumerator Connect()
    {
        while (Singleton<CarBundleLoader>.Instance != null && !Singleton<CarBundleLoader>.Instance.Ready)
        {
            yield return new WaitForEndOfFrame();
        }
        while (Localization.Instance != null && !Localization.Instance.IsReady)
        {
            yield return new WaitForEndOfFrame();
        }
        while (GameInventory.Get() != null && !GameInventory.Get().IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        if (isInitialized)
        {
            if (UIManager.Get() == null)
                yield break;

            UIManager.Get().ConnectShop(transform.Find("Shop"));
        }
        else
        {
            GameShop[] objectsInScene = FindObjectsOfType<GameShop>();
            // The search includes this object. More than one result means an earlier instance
            // exists; that instance is already initialized and takes the reconnect branch, so this
            // newer one removes itself.
            if (objectsInScene != null && objectsInScene.Length > 1)
            {
                Destroy(gameObject);
                yield break;
            }
            DontDestroyOnLoad(gameObject);
            isInitialized = true;

            UIManager.Get().ConnectShop(transform.Find("Shop"));

            UIManager.Get().CreateShop();
        }
    }

    /// <summary>
    /// An index at or past the array length, or an array not yet allocated, yields category 0.
    /// Negative indexes are not checked and must not be passed.
    /// </summary>
    public int GetCategoryInShop(int shopNumber)
    {
        if (shopCategories == null)
            return 0;

        if (shopNumber >= shopCategories.Length)
            return 0;

        return shopCategories[shopNumber];
    }

    public void SetShopCategory(int shopNumber, int category)
    {
        if (shopCategories == null)
            return;

        if (shopNumber >= shopCategories.Length)
            return;

        shopCategories[shopNumber] = category;
    }
}
