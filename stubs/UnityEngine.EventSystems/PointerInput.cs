// Stand-in for Unity's EventSystem + input module: the Host and the tests press, drag and type through this.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        const int DragSteps = 5;

        // A tap: pointer down (first handler up the parent chain), up on the pressed object, click if it is the click target.
        public static void Click(GameObject go)
        {
            RequireActive(go);
            var e = NewEvent(go);
            var press = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? FindHandler<IPointerClickHandler>(go);
            if (press == null) return;
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(e));
            if (press == FindHandler<IPointerClickHandler>(go))
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(e));
        }

        // Press on go, move from its world position to toScreenPos in steps (one frame each), release.
        // With aim, the pointer is steered so that aim (e.g. the dragged object itself) ends at toScreenPos.
        public static void Drag(GameObject go, Vector2 toScreenPos, Transform aim = null)
        {
            RequireActive(go);
            var e = NewEvent(go);
            Vector2 from = e.position;
            var press = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? FindHandler<IPointerClickHandler>(go);
            var drag = FindHandler<IDragHandler>(go);
            if (drag != null)
            {
                Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
                if (press != null && press != drag)
                {
                    Execute<IPointerUpHandler>(press, h => h.OnPointerUp(e));
                    press = null;
                }
            }
            for (int i = 1; i <= DragSteps; i++)
            {
                float k = (float)i / DragSteps;
                Vector2 offset = aim == null ? Vector2.zero : (Vector2)aim.position - e.position;
                e.position = new Vector2(from.x + (toScreenPos.x - from.x) * k, from.y + (toScreenPos.y - from.y) * k) - offset;
                if (drag != null) Execute<IDragHandler>(drag, h => h.OnDrag(e));
                StandIn.Frame();
            }
            if (press != null) Execute<IPointerUpHandler>(press, h => h.OnPointerUp(e));
            if (drag != null) Execute<IEndDragHandler>(drag, h => h.OnEndDrag(e));
        }

        // Text entry into the InputField on go or above it: text set, then onValueChanged and onEndEdit.
        public static void Type(GameObject go, string text)
        {
            RequireActive(go);
            InputField field = null;
            for (var t = go.transform; t != null && field == null; t = t.parent) field = t.GetComponent<InputField>();
            if (field == null) throw new InvalidOperationException("no InputField on " + go.name);
            field.text = text;
            field.onValueChanged.Invoke(field.text);
            field.onEndEdit.Invoke(field.text);
        }

        // The active hierarchy under root, one object a line, with Text contents, a SpriteRenderer's named sprite <name>, Toggle state and disabled controls.
        public static string Show(GameObject root)
        {
            var sb = new StringBuilder();
            Append(sb, root.transform, 0);
            return sb.ToString();
        }

        static void Append(StringBuilder sb, Transform t, int depth)
        {
            var go = t.gameObject;
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) sb.Append(": \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null && !string.IsNullOrEmpty(sprite.sprite.name)) sb.Append(" <").Append(sprite.sprite.name).Append('>');
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " [x]" : " [ ]");
            var sel = go.GetComponent<Selectable>();
            if (sel != null && (!sel.interactable || !sel.enabled)) sb.Append(" (disabled)");
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++) Append(sb, t.GetChild(i), depth + 1);
        }

        static PointerEventData NewEvent(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new PointerEventData { position = new Vector2(p.x, p.y), enterEventCamera = Camera.main };
        }

        static void RequireActive(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) throw new InvalidOperationException("not an active object: " + (go == null ? "null" : go.name));
        }

        // Enabled components of go itself implementing T (Unity skips disabled behaviours).
        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            foreach (var h in go.GetComponents<T>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled) list.Add(h);
            return list;
        }

        static GameObject FindHandler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject Execute<T>(GameObject go, Action<T> call) where T : class
        {
            var hs = Handlers<T>(go);
            foreach (var h in hs) call(h);
            return hs.Count > 0 ? go : null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            var target = FindHandler<T>(go);
            return target == null ? null : Execute(target, call);
        }
    }
}
