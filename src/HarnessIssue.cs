/*
 * Marks one tappable defect on an inspection model. NGUI's UICamera sends it OnClick and OnHover,
 * which toggle a child highlight; a click also reports the object through the onClick callback
 * that HarnessInspectController assigns. Input is ignored while restrictButtonDuringTweening is
 * set and any tweener on this object or its parents is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class HarnessIssue : MonoBehaviour
{
    Collider collider;
    GameObject highlight;

    public ClickDelegate onClick;

    public bool selected;

    public float sliderPosition;

    public bool notAnIssue;

    /// <summary>
    /// Label text for the issue; as a field it hides the inherited Object.name wherever the static
    /// type is HarnessIssue.
    /// </summary>
    public string name;

    /// <summary>
    /// exclusiveObject is shown in place of this issue whenever the issue is hidden, and
    /// exclusiveIssue names a defect that is not shown alongside this one.
    /// </summary>
    public GameObject exclusiveObject;
    public HarnessIssue exclusiveIssue;

    public AudioClip selectSound;

    protected UITweener[] tweensOnButton;
    public bool restrictButtonDuringTweening;

    /// <summary>
    /// Needs a child named "highlight"; without it the .gameObject access throws.
    /// </summary>
    void Awake()
    {
        collider = GetComponent<Collider>();
        highlight = transform.Find("highlight").gameObject;
        SetHightlight(false);
        GetTweens();
    }

    void Start()
    {

    }

    void OnClick()
    {
        bool doSomething = CheckButtonObjectTweening();

        if (doSomething)
        {
            return;
        }
        // onClick stays null after Reset until SelectIssues assigns it, which it does only for
        // issues it shows.
        onClick(gameObject);
        selected = true;

        SetHightlight(true);
        AudioManager.instance.PlaySFXClip(selectSound);
    }

    void OnHover(bool isOver)
    {
        bool doSomething = CheckButtonObjectTweening();

        if (doSomething)
        {
            return;
        }

        // Once an issue is selected its highlight stays on, because hover changes are ignored from
        // then on.
        if (selected)
        {
            return;
        }

        SetHightlight(isOver);
    }

    void SetHightlight(bool on)
    {
        highlight.SetActive(on);
    }

    public void ToggleCollider(bool on)
    {
        collider.enabled = on;
    }

    public void Reset()
    {
        SetHightlight(false);
        selected = false;
        collider.enabled = true;
        onClick = null;
    }

    protected void GetTweens()
    {
        var buttonTweens = GetComponents<UITweener>();
        var buttonParentTweens = GetComponentsInParent<UITweener>();

        tweensOnButton = new UITweener[buttonTweens.Length + buttonParentTweens.Length];
        buttonTweens.CopyTo(tweensOnButton, 0);
        buttonParentTweens.CopyTo(tweensOnButton, buttonTweens.Length);
    }

    /// <summary>
    /// An enabled UITweener counts as playing. The scan is skipped entirely unless
    /// restrictButtonDuringTweening is set.
    /// </summary>
    protected bool CheckButtonObjectTweening()
    {
        if (!restrictButtonDuringTweening)
        {
            return false;
        }

        bool buttonIsTweening = false;

        for (int index = 0; index < tweensOnButton.Length; index++)
        {
            if (tweensOnButton[index].enabled)
            {
                buttonIsTweening = true;
            }
        }

        return buttonIsTweening;
    }
}
