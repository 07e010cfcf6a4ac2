using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders and prefabs share: they put together the objects that the
/// Unity editor would have saved in the scenes and prefabs.
/// </summary>
static class Build
{
    /// <summary>A scene object (or, under a prefab, a part of the prefab).</summary>
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>An object carrying a Text.</summary>
    public static Text Text(string name, Transform parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>An object carrying a Button (and an Image, as Unity's buttons have) whose click runs onClick.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>A CanvasGroup with the given visibility.</summary>
    public static CanvasGroup Group(GameObject go, bool visible)
    {
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        group.alpha = visible ? 1 : 0;
        group.interactable = visible;
        group.blocksRaycasts = visible;
        return group;
    }

    /// <summary>A prefab root, registered under its Resources path when one is given.</summary>
    public static GameObject Prefab(string name, string resourcesPath = null)
    {
        GameObject prefab = Engine.NewPrefab(name);
        if (resourcesPath != null)
        {
            Engine.RegisterPrefab(resourcesPath, prefab);
        }
        return prefab;
    }
}
