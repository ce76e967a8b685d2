// Stand-in for Unity's engine and UI (UnityEngine.dll, UnityEngine.UI.dll): UnityEvent with
// persistent listeners, the pointer click interface, Canvas and the UI components, and IMGUI, which
// records what is drawn in a frame so that the start can show it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A listener set in the inspector (a prefab file): a public method called by name.</summary>
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;

        public void Invoke()
        {
            if (!target)
            {
                Debug.LogError("MissingReferenceException: the object of the listener " + methodName + " has been destroyed.");
                return;
            }
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name == methodName && ps.Length == (argument == null ? 0 : 1))
                {
                    object[] args = ps.Length == 0 ? new object[0] : new[] { Convert.ChangeType(argument, ps[0].ParameterType) };
                    m.Invoke(target, args);
                    return;
                }
            }
            Debug.LogError("Method " + methodName + " not found on " + target.name);
        }
    }

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        /// <summary>Removes the listeners added by code; the persistent ones stay, as in Unity.</summary>
        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            foreach (PersistentCall p in m_PersistentCalls.ToArray())
            {
                p.Invoke();
            }
            foreach (UnityAction a in m_Calls.ToArray())
            {
                a();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic,
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public sealed class GUIContent
    {
        public string text = string.Empty;
    }

    public sealed class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public sealed class GUIStyle
    {
        public float fixedWidth;
        public bool wordWrap;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();

        /// <summary>Lines of about fontSize / 2 pixels per character, wrapped to width when asked.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            int size = fontSize > 0 ? fontSize : 13;
            int perLine = wordWrap ? Math.Max(1, (int)(width / (size * 0.5f))) : int.MaxValue;
            int lines = 0;
            foreach (string line in content.text.Split('\n'))
            {
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            }
            return lines * size * 1.2f;
        }
    }

    /// <summary>Immediate-mode GUI: what OnGUI draws in a frame is kept until the next frame's OnGUI.</summary>
    public static class GUI
    {
        internal static readonly List<string> s_Drawn = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            // Only the text is recorded, and the rectangle and style are ignored, unlike Unity,
            // which draws the label.
            s_Drawn.Add(text);
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            s_Drawn.Add(content.text);
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            // This stub returns the scroll position unchanged, unlike Unity, which returns it as
            // moved by the user's input.
            return scrollPosition;
        }

        public static void EndScrollView() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;

        /// <summary>
        /// This stub has an empty body, unlike Unity, which sizes the rectangle to the sprite's
        /// pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>A tap on the button: nothing unless it is active, enabled and interactable.</summary>
        internal bool Press()
        {
            if (!isActiveAndEnabled || !interactable)
            {
                return false;
            }
            m_OnClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// This is a plain field in this stub, so setting it fires no event, unlike Unity's
        /// InputField, whose text setter raises onValueChanged.
        /// </summary>
        public string text = string.Empty;
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical = true;
    }
}
