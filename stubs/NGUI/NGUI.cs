// Stand-in for the NGUI user-interface kit: the widgets, the button with its click delegates and
// NGUITools.AddChild, as the level selector uses them. Nothing draws.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour {
}

public class UIGrid : MonoBehaviour {
}

public class UIScrollView : MonoBehaviour {
}

public class UIDragScrollView : MonoBehaviour {
    public UIScrollView scrollView;
}

public class UIButton : MonoBehaviour {
    public Sprite normalSprite2D;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;

    /// <summary>
    /// Only the onClick delegates run here, while NGUI's UIButton also sets UIButton.current to the
    /// clicked button for the length of the call.
    /// </summary>
    public void OnClick() {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UI2DSprite : MonoBehaviour {
    public Sprite sprite2D;

    /// <summary>
    /// The body is empty, so the widget keeps its size, while NGUI resizes the widget to the pixel
    /// size of its sprite.
    /// </summary>
    public void MakePixelPerfect() {
    }
}

public class UILabel : MonoBehaviour {
    public string text = "";
}

public static class NGUITools {
    public static GameObject AddChild(GameObject parent, GameObject prefab) {
        // The child keeps the prefab's local rotation and its own layer, while NGUI's AddChild
        // also resets the local rotation to identity and gives the child the parent's layer.
        GameObject child = Object.Instantiate(prefab, parent.transform);
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
        return child;
    }
}

public class EventDelegate {
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback callback) {
        this.callback = callback;
    }

    public static void Set(List<EventDelegate> list, Callback callback) {
        list.Clear();
        Add(list, callback);
    }

    public static void Add(List<EventDelegate> list, Callback callback) {
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list) {
        foreach (EventDelegate d in list.ToArray()) d.callback();
    }
}
