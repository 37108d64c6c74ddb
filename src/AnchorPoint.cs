using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point on a bridge that the worker can tie off to. Like HarnessIssue it needs a child named
/// "highlight" and a Collider, and it passes clicks back through onClick.
/// </summary>
public class AnchorPoint : MonoBehaviour
{
    public AnchorPointType type;
    public List<AnchorageDevice> deviceChoices = new List<AnchorageDevice>();
    public Feedback.Goodness goodness;

    public ClickDelegate onClick;

    private bool selected;
    private GameObject highlight;

    void Awake()
    {
        highlight = transform.Find("highlight").gameObject;
        highlight.SetActive(false);
    }

    /// <summary>
    /// A clicked point stays highlighted until Deselect.
    /// </summary>
    void OnClick()
    {
        onClick(gameObject);
        selected = true;
        highlight.SetActive(true);
    }

    void OnHover(bool isOver)
    {
        if (!selected)
        {
            highlight.SetActive(isOver);
        }
    }

    public Feedback.Goodness GetGoodness()
    {
        return goodness;
    }

    public void Deselect()
    {
        selected = false;
        highlight.SetActive(false);
    }

    public void ToggleCollider(bool on)
    {
        GetComponent<Collider>().enabled = on;
    }
}
