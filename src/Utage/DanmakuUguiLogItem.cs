/*
 * Fills one history row from a comment record, showing the sender, the text and the Unix timestamp
 * formatted as year-month-day hour:minute. It alternates between two backgrounds by row index.
 */
using Utage.HL;
using Utage.HL.AdvDanmu;
using UnityEngine;
using UnityEngine.UI;

namespace Utage {
    public class DanmakuUguiLogItem : MonoBehaviour {
        public virtual void Init(DanmakuJsonData data, int index, ThemeType themeType) {
            nameText.text = data.SteamName;
            contentText.text = data.Content;
            timeText.text = HLSystem.UnixTimeStampToDateTime(data.Time).ToString("yyyy-MM-dd HH:mm");

            // Even rows show bg2 and odd rows show bg1, so the list appears striped.
            if(index % 2 == 0) {
                bg1.SetActive(false);
                bg2.SetActive(true);
            }
            else {
                bg1.SetActive(true);
                bg2.SetActive(false);
            }
        }

        public Text nameText;
        public Text contentText;
        public Text timeText;

        public GameObject bg1;
        public GameObject bg2;
    }
}
