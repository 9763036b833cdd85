/*
 * Keeps at most one instance of each panel, keyed by name and marked DontDestroyOnLoad. ShowUI
 * creates a panel on demand, GetUI returns only panels that are active, and notifications are
 * created anew on each call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the UI panels from Resources/UI once, keeps them across scenes and shows or hides them.
/// </summary>
public class UIManager
{
    private static UIManager instance;
    private Dictionary<string, UIBase> uis = new Dictionary<string, UIBase>();

    public static UIManager GetInstance()
    {
        if (instance == null)
        {
            instance = new UIManager();
        }
        return instance;
    }

    public UIBase ShowUI(string name, object param)
    {
        UIBase ui;
        // A panel is recreated when the key is missing or its object was destroyed (Unity's
        // overloaded bool is false).
        if (!uis.TryGetValue(name, out ui) || !ui)
        {
            ui = CreateUI(name);
            uis[name] = ui;
        }
        ui.OnShow();
        return ui;
    }

    public UIBase GetUI(string name)
    {
        UIBase ui;
        // A hidden panel gives null, the same as a panel that was never created.
        if (uis.TryGetValue(name, out ui) && ui && ui.gameObject.activeSelf)
        {
            return ui;
        }
        return null;
    }

    public void Hide(UIBase ui, bool destroy)
    {
        if (destroy)
        {
            DestoryUI(ui);
        }
        else
        {
            ui.Hide();
        }
    }

    public void DestoryUI(UIBase ui)
    {
        // Removal by object name works because CreateUI renamed the clone to its key, without the
        // "(Clone)" suffix.
        uis.Remove(ui.name);
        Object.Destroy(ui.gameObject);
    }

    public void ShowNotify(string text)
    {
        // Each notification is a new instance that is not stored in uis, so GetUI never returns
        // it.
        UINotify notify = CreateUI("UINotify") as UINotify;
        notify.OnShow();
        notify.OnOpen(text);
    }

    private UIBase CreateUI(string name)
    {
        GameObject go = Object.Instantiate(Resources.Load("UI/" + name)) as GameObject;
        go.name = name;
        Object.DontDestroyOnLoad(go);
        UIBase ui = go.GetComponent<UIBase>();
        ui.Init();
        return ui;
    }
}
