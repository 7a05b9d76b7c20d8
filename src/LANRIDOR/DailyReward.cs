/*
 * Shows the current day's sprite in todayImage. GetCurrentDay always sets day 0, so the first of
 * the dayImages, which must not be empty, is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
    public class DailyReward : MonoBehaviour
    {

        public Image[] dayImages;
        public Image todayImage;

        public int currentDay;

        private void GetCurrentDay()
        {
            currentDay = 0;
        }

        // Use this for initialization
        void Start()
        {
            GetCurrentDay();
            todayImage.sprite = dayImages[currentDay].sprite;
        }
    }
}
