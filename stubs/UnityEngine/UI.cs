// Stand-in for Unity's UI (UnityEngine.UI), UnityEvents, pointer events and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// In this stub, a scene name that was never registered gets the fallback builder. Unity
    /// instead logs an error and loads nothing.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    /// <summary>A call wired in a scene or prefab: copied by Instantiate, target remapped.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string stringArg;
        public Object objectArg;
        public bool hasArg;
    }

    [Serializable]
    public class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Wires target.method as a scene file does; an argument, if given, is passed.</summary>
        public void AddPersistent(Object target, string method, object arg = null) =>
            persistentCalls.Add(new PersistentCall { target = target, method = method, hasArg = arg != null, objectArg = arg as Object, stringArg = arg is Object ? null : arg?.ToString() });

        protected void InvokePersistent(object dynamicArg, bool hasDynamic)
        {
            foreach (PersistentCall c in persistentCalls.ToList())
            {
                if (!c.target) continue;
                try { Call(c, dynamicArg, hasDynamic); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        static void Call(PersistentCall c, object dynamicArg, bool hasDynamic)
        {
            var methods = c.target.GetType().GetMethods(Engine.Flags).Where(m => m.Name == c.method).ToList();
            var one = methods.FirstOrDefault(m => m.GetParameters().Length == 1);
            var none = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (c.hasArg && one != null) one.Invoke(c.target, new[] { Convert(c.objectArg ?? (object)c.stringArg, one.GetParameters()[0].ParameterType) });
            else if (hasDynamic && one != null) one.Invoke(c.target, new[] { Convert(dynamicArg, one.GetParameters()[0].ParameterType) });
            else if (none != null) none.Invoke(c.target, null);
            else if (one != null && one.GetParameters()[0].IsOptional) one.Invoke(c.target, new[] { one.GetParameters()[0].DefaultValue });
        }

        /// <summary>Like Unity, an exception in one listener is logged and the others still run.</summary>
        protected static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return Enum.Parse(t, v.ToString());
            return System.Convert.ChangeType(v.ToString(), t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => (listeners ??= new List<UnityAction>()).Add(a);
        public void RemoveAllListeners() => listeners?.Clear();
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction a in (listeners ?? new List<UnityAction>()).ToList()) Guard(() => a());
        }
    }

    [Serializable]
    public class UnityEvent<T> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> a) => (listeners ??= new List<UnityAction<T>>()).Add(a);
        public void RemoveAllListeners() => listeners?.Clear();
        public void Invoke(T arg)
        {
            InvokePersistent(arg, true);
            foreach (UnityAction<T> a in (listeners ?? new List<UnityAction<T>>()).ToList()) Guard(() => a(arg));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        public string text
        {
            get => m_Text;
            set { value ??= ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
        }
        /// <summary>The user typed text and finished editing.</summary>
        public void Type(string value) { text = value; onEndEdit.Invoke(m_Text); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue = 0f, maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v; onValueChanged.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text = ""; public OptionData() { } public OptionData(string t) { text = t; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        public int value
        {
            get => m_Value;
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (m_Value == v) return;
                m_Value = v; RefreshShownValue(); onValueChanged.Invoke(v);
            }
        }
        public void RefreshShownValue() { if (captionText && options.Count > 0) captionText.text = options[Mathf.Clamp(m_Value, 0, options.Count - 1)].text; }
        public void AddOptions(List<string> o) => options.AddRange(o.Select(x => new OptionData(x)));
    }

    public class LayoutGroup : Behaviour { }
    public class VerticalLayoutGroup : LayoutGroup { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; public int buildIndex; }

    /// <summary>Scenes are builders the host registers by name and build index.</summary>
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Action fallback;
        static (string name, Action build)? pending;
        static Scene active;

        public static void Register(string name, Action build) => scenes.Add((name, build));
        /// <summary>The builder for any name not registered (the map scene).</summary>
        public static void RegisterFallback(Action build) => fallback = build;
        internal static void Reset() { scenes.Clear(); fallback = null; pending = null; }

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name)
        {
            var s = scenes.FirstOrDefault(x => x.name == name);
            pending = (name, s.build ?? fallback);
        }
        /// <summary>
        /// Here the index is the order in which Register was called, not a build settings list. An
        /// index with no registered scene throws ArgumentOutOfRangeException from the list.
        /// </summary>
        public static void LoadScene(int index) => pending = scenes[index];

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        public static void LoadNow(string name) { LoadScene(name); LoadPending(); }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var p = pending.Value;
            pending = null;
            Engine.ClearScene();
            active = new Scene { name = p.name, buildIndex = scenes.FindIndex(x => x.name == p.name) };
            p.build?.Invoke();
        }
    }
}
