/*
 * Handlers for scenario commands that set or tween image effects found under the sprite camera
 * object, toggle the video gallery and point the character viewer at an id. The methods that take
 * a command read optional argument cells, falling back to defaults when a cell is empty. The two
 * timed methods first snap the effect to its start value, then let a DOTween tween carry it to the
 * target.
 */
using DG.Tweening;
using Utage;
using UnityEngine;
using HLAdv;

public class AdvCommandExtend : MonoBehaviour {
    public GameObject SpriteCameraGameObject;
    public GameObject VideoGallery;
    public CharacterScrollViewer characterScrollViewer;

    #region 标签

    /// <summary>
    /// Arg3 sets the blur size directly, and an empty cell gives 2.
    /// </summary>
    public void BlurSize(AdvCommandSendMessageByName command) {
        float blurSize = command.ParseCellOptional(AdvColumnName.Arg3, 2f);
        SpriteCameraGameObject.GetComponentInChildren<Blur>().blurSize = blurSize;
    }

    public void BlurTime(AdvCommandSendMessageByName command) {
        // Arg3 is the start value, Arg4 the target and Arg6 the seconds, so all-empty cells blur
        // from 0 to 2 over 1 second.
        float time = command.ParseCellOptional(AdvColumnName.Arg6, 1f);
        float from = command.ParseCellOptional(AdvColumnName.Arg3, 0f);
        float to = command.ParseCellOptional(AdvColumnName.Arg4, 2f);
        Blur blur = SpriteCameraGameObject.GetComponentInChildren<Blur>();
        if (blur) {
            blur.blurSize = from;
            DOTween.To(() => blur.blurSize, x => blur.blurSize = x, to, time);
        }
    }

    /// <summary>
    /// Arg3, Arg4 and Arg6 mean the same as in BlurTime, with the same defaults, but the tween
    /// drives bloom intensity.
    /// </summary>
    public void BloomTime(AdvCommandSendMessageByName command) {
        float time = command.ParseCellOptional(AdvColumnName.Arg6, 1f);
        float from = command.ParseCellOptional(AdvColumnName.Arg3, 0f);
        float to = command.ParseCellOptional(AdvColumnName.Arg4, 2f);

        Bloom bloom = SpriteCameraGameObject.GetComponentInChildren<Bloom>();

        if (bloom) {
            bloom.intensity = from;
            DOTween.To(() => bloom.intensity, x => bloom.intensity = x, to, time);
        }
    }

    public void VideoPlayStart() {
        // The gallery stays hidden while a video plays, and VideoPlayEnd shows it again.
        VideoGallery.SetActive(false);
    }

    public void VideoPlayEnd() {
        VideoGallery.SetActive(true);
    }

    public void CharacterViewer(AdvCommandSendMessageByName command) {
        // Arg3 picks the character id, and an empty cell falls back to the fixed default string.
        string characterId = command.ParseCellOptional(AdvColumnName.Arg3, "中");
        characterScrollViewer.SetContent(characterId);
    }

    #endregion
}
