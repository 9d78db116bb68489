/*
 * While this component exists, TextData's static hooks use TextMeshProTextParser to parse text and
 * to build backlog text, and OnDestroy resets both hooks to null.
 */
using UnityEngine;
namespace Utage
{
	/// <summary>
	/// TextMeshProの非表示機能のON/OFFを行うためにはコンポーネントです
	/// </summary>
	[AddComponentMenu("Utage/TextMeshPro/UtageForTextMeshPro")]
	public class UtageForTextMeshPro : MonoBehaviour
	{
		void Awake()
		{
			//非表示文字削除機能を付ける
			TextData.CreateCustomTextParser = CreateCustomTextParser;
			//テキストの非表示部分を削除してバックログのログに表示する機能を付ける
			TextData.MakeCustomLogText = MakeCustomLogText;
		}

		void OnDestroy()
		{
			TextData.CreateCustomTextParser = null;
			TextData.MakeCustomLogText = null;
		}

		TextParser CreateCustomTextParser(string text)
		{
			return new TextMeshProTextParser(text, false);
		}

		string MakeCustomLogText(string text)
		{
			// Log text is the NoneMetaString of a parser built with true, unlike the display
			// parser, which is built with false.
			TextMeshProTextParser parser = new TextMeshProTextParser(text, true);
			return parser.NoneMetaString;
		}
	}
}
