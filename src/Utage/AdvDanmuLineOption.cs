/*
 * Spacing state that the comment manager keeps for one lane: the last item's speed and entry time,
 * a count of items scheduled, and a minimum gap of 0.5 s.
 */
namespace Utage {
    public class AdvDanmuLineOption {
        public int lineNo;
        public float lastItemMoveSpeed;
        public float lastItemEnterViewTime;
        public int curTextId;
        public float minDelayTime = 0.5f;
    }
}
