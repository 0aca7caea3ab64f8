/*
 * Turns one typed line into a person's action on the scene built in code, then lets the game move
 * on. Run splits the line into a verb and the rest and hands the rest to Click, Hover, Set or
 * Type. Each of these finds its target with Find and acts through Unity UI components or
 * SendMessage. Run then steps one frame with Engine.Frame, or steps Engine.Run for the wait
 * command. The pointer's position is kept in EventSystem.current.pointerObject, and PointAt keeps
 * it in step with the enter and exit handlers it calls. Show writes a text snapshot of everything
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A person's actions, one typed line each: click, hover, leave, set, type, wait, show, quit.
/// Every action but show and quit is followed by at least one frame.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Printed after an unknown verb so the person sees every accepted form.
    /// </summary>
    const string Help = "commands: click NAME, hover NAME, leave NAME, set NAME VALUE, type NAME TEXT, wait SECONDS, show, quit";

    /// <summary>
    /// Set by the Application.quitting handler and cleared at the start of each Run, so only a quit
    /// raised during the current command ends the loop.
    /// </summary>
    static bool gameQuit;

    static Commands()
    {
        // The handler is registered once, before the first use of any Commands member, and stays
        // registered for the life of the program.
        Application.quitting += () => gameQuit = true;
    }

    // False once quit: the quit command, or the game's own Quit during the command.
    public static bool Run(string line)
    {
        // A quit left over from an earlier command must not end this one.
        gameQuit = false;
        string trimmed = line.Trim();
        if (trimmed.Length == 0)
        {
            // A blank line does nothing: no frame is stepped and reading goes on.
            return true;
        }
        // Only the first space splits. For example, "set Thrust 20" gives the verb "set" and the
        // rest "Thrust 20"; "show" gives the rest "".
        int space = trimmed.IndexOf(' ');
        string verb = space < 0 ? trimmed : trimmed.Substring(0, space);
        string rest = space < 0 ? "" : trimmed.Substring(space + 1).Trim();
        switch (verb)
        {
            case "quit":
                // Returns false at once, without stepping a frame.
                return false;
            case "show":
                // No frame is stepped, so repeated shows report the same state.
                Console.Write(Show());
                return true;
            case "click":
                Click(rest);
                break;
            case "hover":
                Hover(rest, true);
                break;
            case "leave":
                Hover(rest, false);
                break;
            case "set":
                Set(rest);
                break;
            case "type":
                Type(rest);
                break;
            case "wait":
                // Parsing uses the invariant culture, so "1.5" is read the same in every locale; a
                // negative number or a non-number is refused without stepping time.
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                {
                    Console.WriteLine("wait needs a number of seconds");
                    return true;
                }
                // The game runs for the given span. A quit the game raises during that span is
                // reported through gameQuit.
                Engine.Run(seconds);
                return !gameQuit;
            default:
                // No frame passes for an unknown verb.
                Console.WriteLine("Unknown command '" + verb + "'; " + Help);
                return true;
        }
        // Every action case breaks to here, so one frame follows it even when Find printed that no
        // target exists or the target could not be used.
        Engine.Frame();
        return !gameQuit;
    }

    // A button (if it can be clicked), the toggle (flipped), or a world object (OnMouseDown).
    static void Click(string name)
    {
        // Find prefers an object that has a Button, a Toggle, or a world OnMouseDown. Otherwise it
        // returns the first on-screen object with that name, which then falls through to the last
        // message.
        GameObject go = Find(name, o => o.GetComponent<Button>() != null || o.GetComponent<Toggle>() != null || IsClickable(o, "OnMouseDown"));
        if (go == null)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        // A button wins over a toggle on the same object, and both win over a collider.
        if (button != null)
        {
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
            else
            {
                Console.WriteLine(name + " can't be clicked now");
            }
        }
        else if (toggle != null)
        {
            if (toggle.interactable)
            {
                // Assigning isOn to the opposite value changes it, so Unity's Toggle raises
                // onValueChanged, as a real click would.
                toggle.isOn = !toggle.isOn;
            }
            else
            {
                Console.WriteLine(name + " can't be clicked now");
            }
        }
        else if (go.GetComponent<Collider>() != null)
        {
            // The pointer is on the world, not over the UI.
            PointAt(null);
            // SendMessage calls OnMouseDown on every behaviour of the object. The collider check
            // above matches what IsClickable required.
            go.SendMessage("OnMouseDown");
        }
        else
        {
            // This is reached only by a same-named object that Find returned as its fallback.
            Console.WriteLine(name + " can't be clicked");
        }
    }

    // A world object gets OnMouseEnter/OnMouseExit; a UI object gets the pointer and its handlers.
    static void Hover(string name, bool enter)
    {
        // Only enter or exit handlers on the object itself count, not those on its children; a
        // world object counts if it has the matching mouse method.
        GameObject go = Find(name, o => (enter ? Own<IPointerEnterHandler>(o).Count : Own<IPointerExitHandler>(o).Count) > 0
            || IsClickable(o, enter ? "OnMouseEnter" : "OnMouseExit"));
        if (go == null)
        {
            return;
        }
        // A RectTransform marks a UI object. Every UI object made by Scene.Ui has one.
        if (go.GetComponent<RectTransform>() != null)
        {
            if (enter)
            {
                // PointAt sends the exit to the object previously pointed at and the enter to this
                // one.
                PointAt(go);
            }
            else if (EventSystem.current.pointerObject == go)
            {
                // Leaving the object under the pointer clears the pointer, and PointAt sends that
                // object its exit.
                PointAt(null);
            }
            else
            {
                // Leaving an object that is not under the pointer still runs its exit handlers,
                // but the pointer stays where it is.
                Exit(go);
            }
        }
        else if (go.GetComponent<Collider>() != null)
        {
            // The pointer leaves the UI first, so a UI object under it gets its exit before the
            // world object gets its message.
            PointAt(null);
            go.SendMessage(enter ? "OnMouseEnter" : "OnMouseExit");
        }
        else
        {
            Console.WriteLine(name + " can't be pointed at");
        }
    }

    // Moves the pointer: the UI object it leaves gets its exit, the one it reaches its enter.
    static void PointAt(GameObject go)
    {
        EventSystem events = EventSystem.current;
        GameObject previous = events.pointerObject;
        // Pointing again at the same object sends nothing, so a repeated hover does not enter
        // twice.
        if (previous == go)
        {
            return;
        }
        // The pointer is moved before any handler runs, so handlers that read pointerObject
        // already see the new target.
        events.pointerObject = go;
        if (previous != null)
        {
            Exit(previous);
        }
        if (go != null)
        {
            foreach (IPointerEnterHandler handler in Own<IPointerEnterHandler>(go))
            {
                // Each handler gets a fresh PointerEventData. An exception in one handler is
                // logged, and the remaining handlers still run.
                Guard(() => handler.OnPointerEnter(new PointerEventData(events)));
            }
        }
    }

    /// <summary>
    /// Runs the exit handlers on the object itself; pointerObject is left unchanged.
    /// </summary>
    static void Exit(GameObject go)
    {
        foreach (IPointerExitHandler handler in Own<IPointerExitHandler>(go))
        {
            Guard(() => handler.OnPointerExit(new PointerEventData(EventSystem.current)));
        }
    }

    // set NAME VALUE: the slider on the object or in its children, if it can be used.
    static void Set(string rest)
    {
        // The last space splits, so a name may contain spaces. For example, "Volume Slider 0.8"
        // gives the name "Volume Slider" and the value 0.8.
        int space = rest.LastIndexOf(' ');
        if (space < 0 || !float.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            Console.WriteLine("set needs a name and a number");
            return;
        }
        string name = rest.Substring(0, space).Trim();
        // The slider may sit on a child. Volume, for example, holds VolumeSlider.
        GameObject go = Find(name, o => o.GetComponentInChildren<Slider>() != null);
        if (go == null)
        {
            return;
        }
        Slider slider = go.GetComponentInChildren<Slider>();
        // Reached when Find fell back to a same-named object that has no slider.
        if (slider == null)
        {
            Console.WriteLine(name + " has no slider");
        }
        else if (!slider.interactable)
        {
            Console.WriteLine(name + " can't be set now");
        }
        else
        {
            // Unity's Slider clamps the value to its range and raises onValueChanged when the
            // value changes. For example, 40 on Thrust (5 to 30) becomes 30.
            slider.value = value;
        }
    }

    // type NAME TEXT: the input field on the object or in its children gets the text, then its end of edit.
    static void Type(string rest)
    {
        // The first space splits, so the name is one word and the text keeps its own spaces. With
        // no text, the field is cleared.
        int space = rest.IndexOf(' ');
        string name = space < 0 ? rest : rest.Substring(0, space);
        string text = space < 0 ? "" : rest.Substring(space + 1);
        GameObject go = Find(name, o => o.GetComponentInChildren<InputField>() != null);
        if (go == null)
        {
            return;
        }
        InputField input = go.GetComponentInChildren<InputField>();
        if (input == null)
        {
            Console.WriteLine(name + " has no input field");
        }
        else if (!input.interactable)
        {
            Console.WriteLine(name + " can't be typed in now");
        }
        else
        {
            input.text = text;
            // Ending the edit is simulated after the text is set, so listeners that read the field
            // see the new text.
            input.onEndEdit.Invoke(text);
        }
    }

    // What a person sees: the active UI on the screen, what the cameras draw, the rocket and the
    // probe, the camera, the level and the XP.
    public static string Show()
    {
        var s = new StringBuilder();
        foreach (GameObject go in Engine.Objects)
        {
            // Only active UI objects count. Objects on a panel slid nearer its hidden spot are
            // skipped, as they are by Find.
            if (!go.activeInHierarchy || go.GetComponent<RectTransform>() == null || OffScreen(go))
            {
                continue;
            }
            Text text = go.GetComponent<Text>();
            // Alpha below 0.01 counts as invisible. The planet labels that Scene makes transparent
            // are hidden this way.
            if (text != null && text.enabled && text.color.a >= 0.01f)
            {
                s.AppendLine(go.name + ": \"" + text.text + "\"");
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                s.AppendLine(go.name + ": slider " + Number(slider.value) + " (" + Number(slider.minValue) + " to " + Number(slider.maxValue) + ")" + Usable(slider));
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                s.AppendLine(go.name + ": toggle " + (toggle.isOn ? "on" : "off") + Usable(toggle));
            }
            InputField input = go.GetComponent<InputField>();
            if (input != null)
            {
                s.AppendLine(go.name + ": input \"" + input.text + "\"" + Usable(input));
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                s.AppendLine(go.name + ": button" + Usable(button));
            }
            Image image = go.GetComponent<Image>();
            // An image that is missing, disabled or transparent gives an empty look. So does a
            // plain one with no sprite, full fill, white colour and no scale or angle, and such an
            // image is not listed.
            string look = image == null || !image.enabled || image.color.a < 0.01f ? "" : Name(image.sprite) + Look(go.transform, image.color)
                + (image.fillAmount < 1 ? ", fill " + Number(image.fillAmount) : "");
            if (look != "")
            {
                s.AppendLine(go.name + ": image" + look);
            }
        }
        // A second pass lists world objects after all the UI, in Engine.Objects order.
        foreach (GameObject go in Engine.Objects)
        {
            if (go.activeInHierarchy && go.GetComponent<RectTransform>() == null)
            {
                Draw(s, go);
            }
        }
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so a hidden rocket is
        // still reported, as "hidden".
        Rocket rocket = Resources.FindObjectsOfTypeAll<Rocket>().Length > 0 ? Resources.FindObjectsOfTypeAll<Rocket>()[0] : null;
        if (rocket != null)
        {
            s.AppendLine("Rocket: " + Body(rocket.gameObject, "on pad"));
        }
        PseudoRocket[] probes = Resources.FindObjectsOfTypeAll<PseudoRocket>();
        if (probes.Length > 0)
        {
            s.AppendLine("Probe: " + Body(probes[0].gameObject, "stopped"));
        }
        if (Camera.main != null)
        {
            s.AppendLine("Camera: " + Camera.main.transform.position);
        }
        // A missing GameManager or ScoreBoard prints "?" instead of failing.
        GameManager gameManager = UnityEngine.Object.FindObjectOfType<GameManager>();
        ScoreBoard scoreBoard = UnityEngine.Object.FindObjectOfType<ScoreBoard>();
        s.AppendLine("Level: " + (gameManager != null ? gameManager.sceneIndex.ToString() : "?"));
        s.AppendLine("XP: " + (scoreBoard != null ? Number(scoreBoard.xp) : "?"));
        return s.ToString();
    }

    // A world object as a camera draws it: its sprite, its line or trail, the field lines of an
    // FLines object summed up, or, for a camera other than the main one, where it is.
    static void Draw(StringBuilder s, GameObject go)
    {
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.enabled && sprite.color.a >= 0.01f)
        {
            s.AppendLine(go.name + ": sprite" + Name(sprite.sprite) + " at " + go.transform.position + Look(go.transform, sprite.color));
        }
        LineRenderer line = go.GetComponent<LineRenderer>();
        // Lines under an FLines object are skipped one by one here, because the FLines branch
        // below sums them up.
        if (line != null && line.enabled && go.transform.parent.GetComponent<FLines>() == null)
        {
            // A line drawn in local space is turned into world points, so every path is reported
            // in world coordinates.
            s.AppendLine(go.name + " of " + go.transform.parent.name + ":" + Path(line.positionCount, i => line.useWorldSpace ? line.GetPosition(i) : go.transform.TransformPoint(line.GetPosition(i))));
        }
        TrailRenderer trail = go.GetComponent<TrailRenderer>();
        if (trail != null && trail.enabled && trail.positionCount > 1)
        {
            // A trail with fewer than two points is not listed.
            s.AppendLine(go.name + " of " + go.transform.parent.name + ":" + Path(trail.positionCount, trail.GetPosition));
        }
        if (go.GetComponent<FLines>() != null)
        {
            int lines = 0, count = 0;
            // Passing false leaves out inactive children, and only enabled lines add their points.
            foreach (LineRenderer fieldLine in go.GetComponentsInChildren<LineRenderer>(false))
            {
                lines += fieldLine.enabled ? 1 : 0;
                count += fieldLine.enabled ? fieldLine.positionCount : 0;
            }
            s.AppendLine(go.name + " of " + go.transform.parent.name + ": " + lines + " field lines, " + count + " points");
        }
        Camera camera = go.GetComponent<Camera>();
        // The main camera is left out here because Show reports it on its own line.
        if (camera != null && camera.enabled && camera != Camera.main)
        {
            s.AppendLine(go.name + ": camera at " + go.transform.position);
        }
    }

    // The count of world points, the ends and the length along them.
    static string Path(int count, Func<int, Vector3> point)
    {
        // The length is the sum of the distances between neighbouring points. For example,
        // (0,0,0), (3,4,0), (3,4,12) gives 5 + 12 = 17 and prints "3 points ... length 17".
        float length = 0;
        for (int i = 1; i < count; i++)
        {
            length += Vector3.Distance(point(i - 1), point(i));
        }
        return " " + count + " points from " + point(0) + " to " + point(count - 1) + ", length " + Number(length);
    }

    static string Name(Sprite sprite)
    {
        return sprite != null ? " " + sprite.name : "";
    }

    // What differs from plain: the colour when not white, the scale, the angle.
    static string Look(Transform t, Color color)
    {
        // Colour is compared exactly with white. Unity's Vector3 equality is approximate, so a
        // near-unit scale or a near-zero angle also counts as plain.
        return (color.Equals(Color.white) ? "" : ", colour " + color)
            + (t.lossyScale == Vector3.one ? "" : ", scale " + t.lossyScale)
            + (t.eulerAngles == Vector3.zero ? "" : ", angle " + t.eulerAngles);
    }

    static string Body(GameObject go, string held)
    {
        Rigidbody rb = go.GetComponent<Rigidbody>();
        // An inactive object is "hidden". An active kinematic body shows the held word ("on pad"
        // or "stopped"); any other body is "flying".
        string state = !go.activeInHierarchy ? "hidden" : rb.isKinematic ? held : "flying";
        return state + " at " + go.transform.position + ", velocity " + rb.velocity;
    }

    static string Usable(Selectable selectable)
    {
        return selectable.interactable ? ", can click" : ", can't click";
    }

    static string Number(float value)
    {
        // Prints at most two decimals in the invariant culture. For example, 2.456 gives "2.46"
        // and 15 gives "15".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    // Among the active objects with that name on the screen, the first one the command can use,
    // else the first one.
    static GameObject Find(string name, Func<GameObject, bool> usable)
    {
        // Objects are tried in Engine.Objects order. The first usable one wins at once; otherwise
        // the first on-screen match is kept, and null is returned only if none was on screen.
        GameObject first = null;
        bool offScreen = false;
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name != name || !go.activeInHierarchy)
            {
                continue;
            }
            if (OffScreen(go))
            {
                // This is remembered only to explain why nothing was found.
                offScreen = true;
                continue;
            }
            if (usable(go))
            {
                return go;
            }
            if (first == null)
            {
                first = go;
            }
        }
        if (first == null)
        {
            Console.WriteLine(offScreen ? name + " can't be reached: its panel is off the screen" : "No active object named '" + name + "'");
        }
        return first;
    }

    // On a panel the game has slid nearer its hidden spot than its shown one.
    static bool OffScreen(GameObject go)
    {
        // Walks from the object up through its ancestors, so any slid panel above it hides it.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            foreach (var slide in Scene.Slides)
            {
                // Squared distances to the hidden and shown spots are compared, and a tie counts
                // as shown. For example, the menu (shown 0,0; hidden 0,5) at (0,3) is 4 from
                // hidden and 9 from shown squared, so it is off screen.
                if (slide.panel == t && (slide.panel.anchoredPosition - slide.hidden).sqrMagnitude < (slide.panel.anchoredPosition - slide.shown).sqrMagnitude)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // A world object Unity would send the mouse message to: a collider and a behaviour with that method.
    static bool IsClickable(GameObject go, string message)
    {
        // Without a collider, no behaviour's mouse method counts.
        if (go.GetComponent<Collider>() == null)
        {
            return false;
        }
        foreach (MonoBehaviour behaviour in Own<MonoBehaviour>(go))
        {
            // Each class up to, but not including, MonoBehaviour is searched on its own.
            // DeclaredOnly with NonPublic finds private methods that a derived class's lookup
            // would miss.
            for (System.Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // The object's own components of a type (interfaces too).
    static List<T> Own<T>(GameObject go)
    {
        var own = new List<T>();
        // Includes inactive children, then keeps only the components on the object itself. The
        // cast assumes every match is a Component.
        foreach (T item in go.GetComponentsInChildren<T>(true))
        {
            if (((Component)(object)item).gameObject == go)
            {
                own.Add(item);
            }
        }
        return own;
    }

    /// <summary>
    /// Logs an exception instead of letting it escape, so one failing handler does not end the
    /// command.
    /// </summary>
    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
