using UnityEngine;

namespace Utage.HL
{
    public class AdManager : MonoBehaviour
    {
        public AdView adView;

        /// <summary>
        /// Fades out and hides the ad view.
        /// </summary>
        public void Close()
        {
            if (adView != null)
            {
                adView.CloseAd();
            }
        }
    }
}
