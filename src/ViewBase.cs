using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;

[RequireComponent(typeof(CanvasGroup))]
public class ViewBase : MonoBehaviour
{
    public bool ShowOnStart;
    public bool OptimizeHidden;
    private CanvasGroup canvasGroup;

    private bool showing;

    public Subject<bool> OnShowingChanged = new Subject<bool>();

    void Awake()
    {
        // ShowOnStart is read only here, so changing it later has no effect. No OnShowingChanged
        // event fires for this initial state.
        this.showing = ShowOnStart;

        //Make sure the view's components are correct for its show state
        UpdateShowView();
    }

    public bool Showing
    {
        get { return showing; }
        set
        {
            // Setting the same value does nothing and fires no event, so subscribers see only real
            // changes.
            if (this.showing != value)
            {
                this.showing = value;
                UpdateShowView();

                OnShowingChanged.OnNext(this.showing);
            }
        }
    }

    void UpdateShowView()
    {
        //Always Get Canvas Group In Case This Is Done In Awake By Another Component
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        if (showing)
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
        else
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        //Make sure no Graphics are rendered in the view while hidden
        if (OptimizeHidden)
        {
            // The children are searched again on every change, so children added later are covered
            // too.
            var list = GetComponentsInChildren<MaskableGraphic>();

            foreach (MaskableGraphic g in list)
            {
                // TextMeshProUGUI objects stay enabled, and only the canvas group alpha hides
                // them.
                if (g.GetComponent<TextMeshProUGUI>() == null)
                {
                    g.enabled = showing;
                }
            }

        }
    }
}
