// The user's actions, one a line, delivered to the game's UI the way the engine's input would deliver them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        // Runs one command line; returns what it prints (show) or why it was ignored, else "".
        // Like the engine's event system, an exception thrown by a handler is logged, not raised.
        public static string Run(string line)
        {
            try { return Apply(line); }
            catch (Exception e) { Debug.LogException(e); return "error: " + e.Message; }
        }

        static string Apply(string line)
        {
            var p = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return "";
            string arg = p.Length > 1 ? p[1] : "", rest = p.Length > 2 ? p[2] : "";
            switch (p[0])
            {
                case "click": return Click(arg);
                case "type":
                    return Use<TMP_InputField>(arg, f => f.IsInteractable(), f => f.text = rest);
                case "slide":
                    return Use<Slider>(arg, s => s.IsInteractable(), s => s.value = Num(rest));
                case "key": Host.PressKey(Enum.Parse<KeyCode>(arg, true)); return "";
                case "wait": Host.Run(Num(arg)); return "";
                case "show": return Show();
                case "quit": Application.Quit(); return "";
            }
            return "unknown command: " + p[0];
        }

        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // Active objects of every loaded scene, roots first, each followed by its children.
        public static List<GameObject> Active()
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeInHierarchy) return;
                list.Add(t.gameObject);
                for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i));
            }
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).OrderBy(t => t.GetInstanceID()))
                Walk(t);
            return list;
        }

        // "NAME" or "NAME#N" (the Nth active object of that name, from 1).
        public static GameObject Find(string name)
        {
            int n = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
            return Active().Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
        }

        // Graphics under a group that blocks no raycasts get no pointer events.
        static bool Reachable(Component c)
        {
            if (EventSystem.current == null || !EventSystem.current.isActiveAndEnabled) return false;
            for (var t = c.transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
            }
            return true;
        }

        static string Use<T>(string name, Func<T, bool> usable, Action<T> act) where T : Component
        {
            var go = Find(name);
            var c = go == null ? null : go.GetComponent<T>();
            if (c == null) return "no active " + typeof(T).Name + " named " + name;
            if (!Reachable(c) || !usable(c)) return "ignored: " + name + " is not interactable";
            act(c);
            return "";
        }

        // The named object's Button, Toggle or pointer handlers, else those of its first descendant having any.
        static string Click(string name)
        {
            var go = Find(name);
            if (go == null) return "no active object named " + name;
            foreach (var t in go.GetComponentsInChildren<Transform>())
            {
                var target = t.gameObject;
                if (!target.activeInHierarchy) continue;
                var button = target.GetComponent<Button>();
                var toggle = target.GetComponent<Toggle>();
                var handlers = target.GetComponents<MonoBehaviour>().Where(m => m.enabled && m is IEventSystemHandler).ToList();
                if (button == null && toggle == null && handlers.Count == 0) continue;
                if (!Reachable(t)) return "ignored: input blocked at " + target.name;
                var data = new PointerEventData(EventSystem.current) { position = t.position };
                foreach (var h in handlers.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
                foreach (var h in handlers.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
                foreach (var h in handlers.OfType<IPointerClickHandler>()) h.OnPointerClick(data);
                if (button != null && button.enabled)
                {
                    if (!button.IsInteractable()) return "ignored: " + target.name + " is not interactable";
                    button.onClick.Invoke();
                }
                if (toggle != null && toggle.enabled)
                {
                    if (!toggle.IsInteractable()) return "ignored: " + target.name + " is not interactable";
                    toggle.isOn = toggle.group != null || !toggle.isOn;
                }
                return "";
            }
            return "nothing to click on " + name;
        }

        static string Line(string text) => text.Replace("\n", " | ");

        static bool Visible(Component c)
        {
            if (c is Behaviour b && !b.enabled) return false;
            for (var t = c.transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && g.alpha <= 0) return false;
            }
            return true;
        }

        // The active scene, then every visible text, input field, toggle and slider.
        public static string Show()
        {
            var s = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            foreach (var go in Active())
            {
                foreach (var c in go.GetComponents<Component>())
                {
                    if (!Visible(c)) continue;
                    if (c is TMP_Text tmp && tmp.text != "") s.Append($"text  {go.name}: {Line(tmp.text)}\n");
                    else if (c is Text txt && txt.text != "") s.Append($"text  {go.name}: {Line(txt.text)}\n");
                    else if (c is TMP_InputField f) s.Append($"input {go.name}: {f.text}\n");
                    else if (c is Toggle tg) s.Append($"toggle {go.name}: {(tg.isOn ? "on" : "off")}\n");
                    else if (c is Slider sl) s.Append($"slider {go.name}: {sl.value.ToString(CultureInfo.InvariantCulture)}\n");
                }
            }
            return s.ToString().TrimEnd('\n');
        }
    }
}
