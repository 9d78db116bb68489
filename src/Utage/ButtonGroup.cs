/*
 * Cycles through named buttons so that only the current one is visible. Clicking it shows the next
 * button in list order, wrapping to the first, and raises a name-change event. The first
 * SetActiveItemByName call, made directly or through CurrentName, wires the click listeners and
 * sets the initial button without raising the event; later calls raise it.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

namespace Utage {
    [Serializable]
    public class ButtonGroupItem {
        public string name;
        public Button button;
    }

    public class ButtonGroup : MonoBehaviour {

        [Serializable]
        public class ButtonGroupChangedEvent : UnityEvent<string> { }

        public List<ButtonGroupItem> items;
        public string defaultItemName = "";

        public ButtonGroupChangedEvent onButtonNameChanged;

        string _currentName;

        bool isInit = false;

        public string CurrentName {
            get {
                return _currentName;
            }
            set {
                _currentName = value;
                SetActiveItemByName(value);
            }
        }

        void Start() {

        }

        public void SetActiveItemByName(string name) {
            for (int i = 0; i < items.Count; i++) {
                ButtonGroupItem item = items[i];
                var button = item.button;
                // Listeners are added only on the first call, so later calls do not stack them.
                if (!isInit) {
                    button.onClick.AddListener(() => { OnButtonClick(item.name); });
                }
                // When this is called directly with an unknown name, all buttons are hidden and
                // _currentName stays as it was.
                if(item.name.Equals(name)) {
                    _currentName = name;
                    if (isInit) {
                        OnCurrentNameChange();
                    }
                }
                button.gameObject.SetActive(item.name == name);
            }
            if(!isInit) {
                isInit = true;
            }
        }

        private void OnButtonClick(string itemName) {
            ButtonGroupItem item = null;
            foreach (ButtonGroupItem _item in items) {
                if (_item.name.Equals(itemName)) {
                    item = _item;
                    break;
                }
            }

            int index = items.IndexOf(item);
            // With three items, clicking the third shows the first again.
            int nextIndex = index + 1 < items.Count ? index + 1 : 0;
            SetActiveItemByName(items[nextIndex].name);
        }

        void OnCurrentNameChange() {
            if(onButtonNameChanged != null) {
                onButtonNameChanged.Invoke(_currentName);
            }
        }
    }

}
