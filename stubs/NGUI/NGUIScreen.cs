// NGUI's part of the Unity stand-in's screen and touch panel: the screen, click and type commands of Player's loop (drag is Player's own).
using System;
using System.Reflection;
using UnityEngine;

public static class NGUIScreen
{
    public static void Register()
    {
        Player.Commands["screen"] = ShowScreen;
        Player.Commands["click"] = Click;
        Player.Commands["type"] = TypeText;
    }

    /// <summary>
    /// Prints the active UI in hierarchy order, one line each: "label PATH = TEXT" (labels with
    /// text; a line break shows as \n), "input PATH = VALUE", "toggle PATH = true|false", and
    /// "button PATH" for an object a tap reaches, "button PATH (disabled)" when its UIButton is
    /// not enabled; then "touch PATH" for each object with a tagged collider (what the game's rays
    /// look for, e.g. a battle's tiles, which a drag presses on and lets go over).
    /// </summary>
    static void ShowScreen(string arguments)
    {
        foreach (GameObject root in Player.RootObjects)
        {
            // Active objects only, each object's components together, parents before children.
            MonoBehaviour[] components = root.GetComponentsInChildren<MonoBehaviour>(false);
            for (int first = 0, next; first < components.Length; first = next)
            {
                GameObject go = components[first].gameObject;
                bool isButton = false;
                for (next = first; next < components.Length && components[next].gameObject == go; next++)
                {
                    MonoBehaviour component = components[next];
                    if (!component.enabled)
                        continue;
                    if (component is UILabel label && !string.IsNullOrEmpty(label.text))
                        Player.Output.WriteLine("label " + PathOf(go) + " = " + label.text.Replace("\n", "\\n"));
                    else if (component is UIInput input)
                        Player.Output.WriteLine("input " + PathOf(go) + " = " + input.value);
                    else if (component is UIToggle toggle)
                        Player.Output.WriteLine("toggle " + PathOf(go) + " = " + (toggle.value ? "true" : "false"));
                    else if (FindOnClick(component) != null)
                        isButton = true;
                }
                if (isButton)
                    Player.Output.WriteLine("button " + PathOf(go) + (IsDisabled(go) ? " (disabled)" : ""));
            }
            foreach (Collider collider in root.GetComponentsInChildren<Collider>(false))
                if (collider.enabled && collider.tag != "Untagged")
                    Player.Output.WriteLine("touch " + PathOf(collider.gameObject));
        }
    }

    /// <summary>
    /// Runs what a tap on the object runs: the OnClick method of each of its enabled components,
    /// as NGUI sends it. UIButton's runs onClick with UIButton.current set, UIToggle's flips the
    /// value. A UIButton that is not enabled takes no tap.
    /// </summary>
    static void Click(string path)
    {
        GameObject go = Player.FindByPath(path);
        MonoBehaviour[] components = go == null ? new MonoBehaviour[0] : ComponentsOf<MonoBehaviour>(go);
        MethodInfo[] onClicks = Array.ConvertAll(components, component => component.enabled ? FindOnClick(component) : null);
        if (Array.TrueForAll(onClicks, method => method == null))
            Player.Output.WriteLine("no such button: " + path);
        else if (IsDisabled(go))
            Player.Output.WriteLine("button disabled: " + path);
        else
            for (int i = 0; i < components.Length; i++)
                if (onClicks[i] != null)
                    onClicks[i].Invoke(components[i], null);
    }

    /// <summary>
    /// "type PATH TEXT": the path is the shortest leading part of the words that names an active
    /// object with a UIInput (paths may hold spaces); the rest, possibly empty, becomes its value.
    /// </summary>
    static void TypeText(string arguments)
    {
        for (int space = arguments.IndexOf(' '); ; space = arguments.IndexOf(' ', space + 1))
        {
            GameObject go = Player.FindByPath(space < 0 ? arguments : arguments.Substring(0, space));
            UIInput[] inputs = go == null ? new UIInput[0] : ComponentsOf<UIInput>(go);
            if (inputs.Length > 0)
            {
                inputs[0].value = space < 0 ? string.Empty : arguments.Substring(space + 1);
                return;
            }
            if (space < 0)
                break;
        }
        Player.Output.WriteLine("no such input: " + arguments);
    }

    static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
            path = parent.name + "/" + path;
        return path;
    }

    /// <summary>
    /// The object's own components, without making one as GetComponent would.
    /// </summary>
    static T[] ComponentsOf<T>(GameObject go) where T : Component
    {
        return Array.FindAll(go.GetComponentsInChildren<T>(true), component => component.gameObject == go);
    }

    static bool IsDisabled(GameObject go)
    {
        return Array.Exists(ComponentsOf<UIButton>(go), button => !button.isEnabled);
    }

    static MethodInfo FindOnClick(MonoBehaviour component)
    {
        for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            MethodInfo method = type.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method != null)
                return method;
        }
        return null;
    }
}
