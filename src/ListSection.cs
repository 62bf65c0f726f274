using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scrolling list of CheckButton rows with a badge; PlantListSection is the flower shop.
/// </summary>
public abstract class ListSection : MonoBehaviour {
    public GameObject badge;
    public ScrollRect scrollRect;
    public bool isActive;
    public List<CheckButton> checkButtons = new List<CheckButton>();

    // The rows stand in the scroll view's content.
    public Transform section {
        get { return scrollRect.content; }
    }

    public abstract void Start();
    public abstract void Check();
}
