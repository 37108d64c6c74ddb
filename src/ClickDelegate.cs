using UnityEngine;

/// <summary>
/// Hands the clicked object to whoever listens, as HarnessIssue and AnchorPoint do.
/// </summary>
public delegate void ClickDelegate(GameObject target);
