/*
 * Reports store page selections. selectedPage starts at -1 so the first click fires, and clicks on
 * the current page are ignored.
 */
using UniRx;
using UnityEngine;

public class StoreController : MonoBehaviour {

    public Subject<int> OnSelectedPageChanged = new Subject<int>();

    private int selectedPage = -1;

    public void OnClick_PageSelect(int page) {
        if (page == selectedPage)
            return;

        ChangePage(page);
    }

    void ChangePage(int page) {
        OnSelectedPageChanged.OnNext(page);
        selectedPage = page;
    }
}
