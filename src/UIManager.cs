using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads each panel from "UI/" + name once, keeps it under the UIRoot child of its layer and caches
/// it by name. The root is kept across scene loads.
/// </summary>
public class UIManager
{
    private static UIManager _inst;

    public static UIManager Get()
    {
        if (_inst == null)
        {
            _inst = new UIManager();
        }
        return _inst;
    }

    private GameObject _root;
    private Dictionary<string, UIBase> _panels = new Dictionary<string, UIBase>();

    public UIBase show(string name)
    {
        UIBase panel = find(name);
        if (panel == null)
        {
            GameObject prefab = Resources.Load<GameObject>("UI/" + name);
            if (prefab == null)
            {
                Debug.LogError("UIManager can't load UI/" + name);
                return null;
            }
            GameObject go = GameObject.Instantiate(prefab);
            // UIName values may carry a sub-folder: the object is named after the last part.
            go.name = name.Substring(name.LastIndexOf('/') + 1);
            panel = go.GetComponent<UIBase>();
            go.transform.SetParent(GetLayer(panel.layer), false);
            _panels[name] = panel;
        }
        panel.Show();
        return panel;
    }

    public T show<T>(string name) where T : UIBase
    {
        return show(name) as T;
    }

    /// <summary>
    /// Does nothing when the panel is not shown.
    /// </summary>
    public void hide(string name)
    {
        UIBase panel = find(name);
        if (panel != null && panel.gameObject.activeSelf)
        {
            panel.Hide();
        }
    }

    public void hideAll(UILayerId layer)
    {
        foreach (var pair in new List<KeyValuePair<string, UIBase>>(_panels))
        {
            if (pair.Value != null && pair.Value.layer == layer)
            {
                hide(pair.Key);
            }
        }
    }

    /// <summary>
    /// Returns null for a panel never shown or already destroyed.
    /// </summary>
    public UIBase find(string name)
    {
        UIBase panel;
        if (!_panels.TryGetValue(name, out panel))
        {
            return null;
        }
        if (panel == null)
        {
            _panels.Remove(name);
            return null;
        }
        return panel;
    }

    private Transform GetLayer(UILayerId layer)
    {
        if (_root == null)
        {
            _root = new GameObject("UIRoot", typeof(RectTransform));
            GameObject.DontDestroyOnLoad(_root);
            // Children in layer order, so a later layer is drawn above an earlier one.
            foreach (UILayerId id in Enum.GetValues(typeof(UILayerId)))
            {
                new GameObject(id.ToString(), typeof(RectTransform)).transform.SetParent(_root.transform, false);
            }
        }
        return _root.transform.Find(layer.ToString());
    }
}
