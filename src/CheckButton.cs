using UnityEngine;

/// <summary>
/// A row of a ListSection that brings itself up to date on Check.
/// </summary>
public abstract class CheckButton : MonoBehaviour {
    public abstract void Check();
}
