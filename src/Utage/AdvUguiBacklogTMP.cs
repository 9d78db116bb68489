/*
 * Fills one backlog entry from an AdvBacklog record. It sets the log text and character name
 * through TextMeshProNovelText, and when isMultiTextInPage is set it resizes the text and the
 * whole entry vertically to fit. It then chooses how clicks play voices, based on the record's
 * voice count.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UtageExtensions;

namespace Utage
{
	/// <summary>
	/// バックログで使う、メッセージウィンドウのUGUI
	/// </summary>
	[AddComponentMenu("Utage/ADV/TMP/UiBacklog")]
	[RequireComponent(typeof(Button))]
	public class AdvUguiBacklogTMP : AdvUguiBacklog
	{
		/// <summary>TextMeshProNovelTextのスクリプト</summary>
		public TextMeshProNovelText textMeshProLogText;

		/// <summary>TextMeshProNovelTextのスクリプト</summary>
		public TextMeshProNovelText textMeshProCharacterName;

		TMP_Text TextMeshPro { get { return textMeshProLogText.TextMeshPro; } }

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="data">参照するBacklogのデータ</param>
		public override void Init(AdvBacklog data)
		{
			this.data = data;
			//テキスト設定
			if (isMultiTextInPage)
			{
				// The height before the new text is set is kept, so that only the growth is added
				// to the entry.
				float fixPreferredHeight = TextMeshPro.rectTransform.rect.height;
				textMeshProLogText.SetText(data.Text);
				// The update is forced so that preferredHeight below reflects the new text.
				textMeshProLogText.ForceUpdate(false);
				float preferredHeight = TextMeshPro.preferredHeight;
				TextMeshPro.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, preferredHeight);
				
				//縦幅設定
				float viewSizeDelta = (this.transform as RectTransform).rect.height;
				Transform scaleBaseTransform = textMeshProLogText.transform;
				// Converts the text's height change into the entry's units. For example, growth
				// from 100 to 160 with scales 0.5 and 1 makes the entry 30 taller.
				float scale = scaleBaseTransform.lossyScale.y / this.transform.lossyScale.y;
				viewSizeDelta += (preferredHeight - fixPreferredHeight) * scale;
				(this.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, viewSizeDelta);
			}
			else
			{
				textMeshProLogText.SetText(data.Text);
			}
			textMeshProCharacterName.SetText(data.MainCharacterNameText);

			int count = data.CountVoice;
			// With no voice there is nothing to play, so the icon is hidden and the button is
			// disabled.
			if (count <= 0)
			{
				//ボイスなしなら、クリックできないようにする
				soundIcon.SetActive(false);
				Button.interactable = false;
			}
			else if (1 < count || isMultiTextInPage)
			{
				//複数行ならテキストをクリックで、リストをクリック
				text.gameObject.GetComponentCreateIfMissing<UguiNovelTextEventTrigger>().OnClick.AddListener(x => OnClickHitArea(x, OnClicked));
			}
			else
			{
				//1行のみのならボタンをクリックしたら1つだけ再生
				Button.onClick.AddListener(() => {
					OnClicked(data.MainVoiceFileName);
				});
			}
		}
	}
}
