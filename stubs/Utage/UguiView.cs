// Stand-in for Utage's uGUI helpers (UguiView, ITransition, UguiToggleGroupIndexed, the Utage screen views, UtageExtensions): plain.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Utage
{
    public interface ITransition
    {
        bool IsPlaying { get; }
        void Open();
        void Close();
        void CancelClosing();
    }

    /// <summary>A screen: Open/Close send OnOpen/OnClose and run the ITransitions on its object.</summary>
    public class UguiView : MonoBehaviour
    {
        bool closing;

        public virtual void Open()
        {
            gameObject.SetActive(true);
            SendMessage("OnOpen");
            foreach (ITransition transition in GetComponents<ITransition>())
            {
                if (closing)
                {
                    transition.CancelClosing();
                }
                transition.Open();
            }
            closing = false;
        }

        public virtual void Close()
        {
            SendMessage("OnClose");
            foreach (ITransition transition in GetComponents<ITransition>())
            {
                transition.Close();
            }
            closing = true;
            if (!IsPlayingTransition() || !gameObject.activeInHierarchy)
            {
                closing = false;
                gameObject.SetActive(false);
            }
            else
            {
                StartCoroutine(CoClosing());
            }
        }

        bool IsPlayingTransition()
        {
            foreach (ITransition transition in GetComponents<ITransition>())
            {
                if (transition.IsPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        IEnumerator CoClosing()
        {
            while (closing && IsPlayingTransition())
            {
                yield return null;
            }
            if (closing)
            {
                closing = false;
                gameObject.SetActive(false);
            }
        }
    }

    public class UtageUguiMainGame : UguiView
    {
    }

    public class UtageUguiConfig : UguiView
    {
    }

    public class UtageUguiSaveLoad : UguiView
    {
    }

    public class UtageUguiGallery : UguiView
    {
    }

    public class UtageUguiLoadWait : UguiView
    {
    }

    [System.Serializable]
    public class UguiToggleGroupIndexedEvent : UnityEvent<int>
    {
    }

    /// <summary>Toggles chosen by index: only the current one is on; a toggle turned on becomes current.</summary>
    public class UguiToggleGroupIndexed : MonoBehaviour
    {
        public List<Toggle> toggles = new List<Toggle>();
        public UguiToggleGroupIndexedEvent OnValueChanged = new UguiToggleGroupIndexedEvent();

        int currentIndex = -1;
        bool changing;
        readonly List<Toggle> listened = new List<Toggle>();

        public Toggle[] TogglesToArray => toggles.ToArray();

        public int CurrentIndex
        {
            get { return currentIndex; }
            set
            {
                Listen();
                if (value == currentIndex || changing)
                {
                    return;
                }
                currentIndex = value;
                changing = true;
                for (int i = 0; i < toggles.Count; i++)
                {
                    if (toggles[i] != null)
                    {
                        toggles[i].isOn = i == value;
                    }
                }
                changing = false;
                OnValueChanged.Invoke(value);
            }
        }

        void Awake()
        {
            Listen();
        }

        void Start()
        {
            Listen();
        }

        // Toggles may be wired after Awake, so each one is hooked on first sight.
        void Listen()
        {
            foreach (Toggle toggle in toggles)
            {
                if (toggle != null && !listened.Contains(toggle))
                {
                    listened.Add(toggle);
                    toggle.onValueChanged.AddListener(OnToggleValueChanged);
                }
            }
        }

        void OnToggleValueChanged(bool isOn)
        {
            if (!isOn || changing)
            {
                return;
            }
            for (int i = 0; i < toggles.Count; i++)
            {
                if (i != currentIndex && toggles[i] != null && toggles[i].isOn)
                {
                    CurrentIndex = i;
                    return;
                }
            }
        }
    }
}

namespace UtageExtensions
{
    public static class UtageExtensions
    {
        public static T GetComponentCreateIfMissing<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }
    }
}
