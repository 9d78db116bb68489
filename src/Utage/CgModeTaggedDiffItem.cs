/*
 * A picker that steps one tagged variant value for a CG view through a list with wrap-around. It
 * reports each change to the CG mode by tag and shows the matching label. Init must run first: it
 * sets the value list, starts on the first value and builds the labels, either from the values
 * themselves or as two-digit counters. Values and labels are matched by index, so both lists need
 * the same length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utage.HL;

namespace Utage {
    public class CgModeTaggedDiffItem : MonoBehaviour {
        
        public string tagName;
        public Button prevButton;
        public Button nextButton;
        public Text text;

        public CgMode cgMode;
        public CgModeDiffValuePage ValuePage;
        public string curDiffValue;
        public List<string> diffValues;
        public List<string> texts;

        /// <summary>
        /// The lookup is by value, so with duplicate values the first index wins, and the result is
        /// -1 when the current value is not in the list.
        /// </summary>
        public int CurDiffIndex {
            get {
                return diffValues.IndexOf(curDiffValue);
            }
        }

        public string CurrentTextValue {
            get {
                return texts[CurDiffIndex];
            }
        }

        public void UpdateUI() {
            text.text = texts[CurDiffIndex];
        }

        public void OnPrevButtonClick() {

            if (cgMode == null) {
                return;
            }

            // At the first value this wraps to the last, so values a, b, c at a give c.
            curDiffValue = CurDiffIndex - 1 >= 0 ? diffValues[CurDiffIndex - 1] : diffValues[diffValues.Count - 1];

            cgMode.OnTaggedDiffItemValueChanged(tagName, curDiffValue);

            UpdateUI();
        }

        public void OnNextButtonClick() {

            if (cgMode == null) {
                return;
            }

            // At the last value this wraps to the first.
            curDiffValue = CurDiffIndex + 1 < diffValues.Count ? diffValues[CurDiffIndex + 1] : diffValues[0];

            cgMode.OnTaggedDiffItemValueChanged(tagName, curDiffValue);

            UpdateUI();
        }

        public void OnValueButtonClick() {
            ValuePage.Open(this);
        }

        /// <summary>
        /// Called by the value page with a direct index; it does nothing without a CG mode.
        /// </summary>
        public void OnDiffValueItemChanged(int index) {

            if (cgMode) {

                curDiffValue = diffValues[index];
                cgMode.OnTaggedDiffItemValueChanged(tagName, curDiffValue);

                UpdateUI();
            }
        }

        public void SetTexts(List<string> list) {
            texts = list;
        }

        public void Init(List<string> values, bool useCountAsTexts) {
            diffValues = values;
            curDiffValue = diffValues[0];
            if (useCountAsTexts) {
                texts = CreateValuesFromLength(values.Count);
            }
            else {
                texts = values;
            }
            UpdateUI();
        }

        /// <summary>
        /// Labels are one-based and zero-padded, so three values give 01, 02, 03.
        /// </summary>
        private List<string> CreateValuesFromLength(int length) {
            List<string> values = new List<string>();

            for (int i = 0; i < length; i++) {
                values.Add((i + 1).ToString("00"));
            }

            return values;
        }
    }
}
