/*
 * Binds an AdvSelection to a choice button, showing its text through TextMeshProNovelText and
 * reporting clicks back with this component.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace Utage
{
	/// <summary>
	/// 選択肢で使う、ボタンのUGUI
	/// </summary>
	[AddComponentMenu("Utage/ADV/TMP/UiSelection")]
	public class AdvUguiSelectionTMP : AdvUguiSelection
	{
		public TextMeshProNovelText textMeshPro;
		/// <summary>
		/// Advの選択肢のデータと関連付け初期化
		/// </summary>
		/// <param name="data"> 選択肢のデータ</param>
		/// <param name="ButtonClickedEvent">選択肢のボタンが押されたときのイベント</param>
		public override void Init(AdvSelection data, Action<AdvUguiSelection> ButtonClickedEvent)
		{
			this.data = data;
			textMeshPro.SetText(data.Text);
			// Each Init call adds another listener, and the callback receives this component
			// rather than the data.
			GetComponent<Button>().onClick.AddListener(()=>ButtonClickedEvent(this));
		}

		public override void OnInitSelected(Color color)
		{
			textMeshPro.Color = color;
		}
	}
}
