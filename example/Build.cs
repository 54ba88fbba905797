using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor does for the scenes: makes objects, sets their fields (private serialized
/// ones too) and wires buttons. Clips and sprites are blank placeholders.
/// </summary>
static class Build
{
    public static GameObject Make(string name, GameObject parent = null, Vector3 position = default(Vector3), bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    public static Vector3 At(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }

    // A field that the inspector sets, public or private.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Image Image(string name, GameObject parent, float fill = 1f, bool active = true)
    {
        Image image = Make(name, parent, default(Vector3), active).AddComponent<Image>();
        image.fillAmount = fill;
        return image;
    }

    public static Button Button(string name, GameObject parent, UnityAction onClick, bool active = true)
    {
        Button button = Make(name, parent, default(Vector3), active).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    // A panel that fades: its CanvasGroup starts shown or hidden.
    public static GameObject Panel(string name, GameObject parent, bool shown = false)
    {
        GameObject panel = Make(name, parent, default(Vector3), shown);
        panel.AddComponent<CanvasGroup>().alpha = shown ? 1f : 0f;
        return panel;
    }

    // The loading screen: its random text, its throbber and four pictures.
    public static GameObject LoadingPanel(GameObject canvas, out TextMeshProUGUI text, out Image throbber, out GameObject[] images)
    {
        GameObject loading = Panel("Loading Panel", canvas);
        text = Text("Loading Text", loading);
        throbber = Image("Loading Fill", loading, 0f);
        images = Range(4, i => Make("Loading Image " + (i + 1), loading, default(Vector3), false));
        return loading;
    }

    public static AudioClip Clip(string name, float length = 0.5f)
    {
        return new AudioClip(name, length);
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static GameObject[] Range(int count, Func<int, GameObject> make)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
            list[i] = make(i);
        return list;
    }
}

/// <summary>
/// The pointer events of a button that acts on press and release (Unity's EventTrigger on the
/// shoot button).
/// </summary>
public class PressButton : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();
}

/// <summary>
/// The slide animation of the menu's level list: the list shows while the animator's isVisible is
/// set.
/// </summary>
public class SlideAnimation : MonoBehaviour
{
    public GameObject list;

    void Update()
    {
        bool visible = GetComponent<Animator>().GetBool("isVisible");
        if (list.activeSelf != visible)
            list.SetActive(visible);
    }
}
