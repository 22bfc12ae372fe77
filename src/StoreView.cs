/*
 * Shows only the store page selected by the StoreController, subscribing to its page changes in
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class StoreView : ViewBase
{
    public CharacterStoreView[] Pages;

    void Start()
    {
        var storeController = GetComponent<StoreController>();
        var gameController = GameObject.FindObjectOfType<GameController>();

        gameController.OnGameDataLoaded.Subscribe(Init);
        storeController.OnSelectedPageChanged.Subscribe(p => UpdateDisplayedPage(p));

    }

    private void Init(IdleRpgModel model)
    {
      

    }

    private void UpdateDisplayedPage(int p)
    {
        for(int i = 0; i < Pages.Length; i++)
        {
            // An index outside Pages hides every page.
            Pages[i].Showing = (p == i);
        }
    }
}
