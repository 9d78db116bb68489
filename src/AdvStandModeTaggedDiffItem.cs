/*
 * A labeled selector that steps through a list of string values and wraps at both ends. Each
 * change is reported to AdvStandMode.OnTaggedDiffItemValueChanged with tagName, and the label then
 * shows the entry of texts at the same index as the chosen value. Values come from Init or InitBg,
 * and the value page can pick one directly by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utage.HL;

public class AdvStandModeTaggedDiffItem : MonoBehaviour
{
    public string tagName;
    public Button prevButton;
    public Button nextButton;
    public Text text;

    public AdvStandMode standMode;
    public StandModeDiffValuePage ValuePage;

    public string curDiffValue;
    public List<string> diffValues;
    public List<string> texts;

    public int CurDiffIndex
    {
        // IndexOf gives -1 when curDiffValue is not in diffValues; Next then picks the first value
        // and Prev the last.
        get { return diffValues.IndexOf(curDiffValue); }
    }

    public string CurrentTextValue
    {
        get { return texts[CurDiffIndex]; }
    }

    public void UpdateUI()
    {
        text.text = texts[CurDiffIndex];
    }

    public void OnPrevButtonClick()
    {
        if (standMode == null)
            return;
        // With three values, Prev at index 0 wraps to index 2, and Next at index 2 wraps to index
        // 0.
        curDiffValue = CurDiffIndex - 1 >= 0
            ? diffValues[CurDiffIndex - 1]
            : diffValues[diffValues.Count - 1];

        standMode.OnTaggedDiffItemValueChanged(tagName, curDiffValue);
        UpdateUI();
    }

    public void OnNextButtonClick()
    {
        if (standMode == null)
            return;
        curDiffValue = CurDiffIndex + 1 < diffValues.Count
            ? diffValues[CurDiffIndex + 1]
            : diffValues[0];
        standMode.OnTaggedDiffItemValueChanged(tagName, curDiffValue);
        UpdateUI();
    }

    public void OnValueButtonClick()
    {
        ValuePage.Open(this);
    }

    public void OnDiffValueItemChanged(int index)
    {
        if (standMode)
        {
            curDiffValue = diffValues[index];
            standMode.OnTaggedDiffItemValueChanged(tagName, curDiffValue);
            UpdateUI();
        }
    }

    public void SetTexts(List<string> list)
    {
        this.texts = list;
    }

    /// <summary>
    /// With useCountAsTexts the labels are "01", "02" and so on; otherwise the values serve as
    /// their own labels. values needs at least one entry.
    /// </summary>
    public void Init(List<string> values, bool useCountAsTexts)
    {
        diffValues = values;
        curDiffValue = diffValues[0];
        if (useCountAsTexts)
        {
            texts = CreateValuesFromLength(values.Count);
        }
        else
        {
            texts = values;
        }
        UpdateUI();
    }

    public void InitBg(int count)
    {
        // Values and labels share one "01".."NN" list; curDiffValue and the shown label are left
        // unchanged.
        diffValues = CreateValuesFromLength(count);
        texts = diffValues;
    }

    public string ConvertedIndexText(int index)
    {
        int textValue = index + 1;
        // Index 0 gives "01", 9 gives "10" and 99 gives "100", because the format only pads to two
        // digits.
        return textValue.ToString("00");
    }

    private List<string> CreateValuesFromLength(int length)
    {
        List<string> _results = new List<string>();
        for (int i = 0; i < length; i++)
        {
            _results.Add(ConvertedIndexText(i));
        }
        return _results;
    }
}
