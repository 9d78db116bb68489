/*
 * Shows an ad button described by a JSON-mapped AdConfigButton. ShowAd fades the panel in and
 * points the open button at the config URL, while CloseAd fades it out and deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Newtonsoft.Json;

namespace Utage.HL
{

	public class AdConfigButton
	{
		[JsonProperty(PropertyName = "normal")]
		public string Normal;
		[JsonProperty(PropertyName = "over")]
		public string Over;
		[JsonProperty(PropertyName = "x")]
		public int X;
		[JsonProperty(PropertyName = "y")]
		public int Y;
		[JsonProperty(PropertyName = "url")]
		public string Url;
	}

	/// <summary>
	/// Maps a key to a button entry, so a JSON object of named entries deserializes directly.
	/// </summary>
	public class AdConfig : Dictionary<string, AdConfigButton>
	{

	}

	public class AdView : MonoBehaviour, IPointerClickHandler
	{

		[SerializeField]
		protected Image adImage;
		[SerializeField]
		protected Button openButton;

		public CanvasGroup canvasGroup;

		private AdConfigButton _config;

		public void OnPointerClick(PointerEventData eventData)
		{
		}

		public void ShowAd(AdConfigButton config)
		{
			_config = config;
			canvasGroup.alpha = 0.0f;

			canvasGroup.DOFade(1.0f, 0.3f)
						.SetEase(Ease.Linear);

			// Clearing first keeps repeated ShowAd calls from stacking URL listeners.
			openButton.onClick.RemoveAllListeners();
			openButton.onClick.AddListener(() => {
				Application.OpenURL(_config.Url);
			});
		}

		public void OnDisable()
		{
			openButton.onClick.RemoveAllListeners();
		}

		public void CloseAd()
		{
			canvasGroup.DOFade(0.0f, 0.3f)
							   .SetEase(Ease.InBack).OnComplete(() => {
								   // Deactivating also runs OnDisable, which clears the button
								   // listeners.
								   gameObject.SetActive(false);
							   });
		}



	}
}
