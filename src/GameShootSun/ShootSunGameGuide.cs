/*
 * Steps a tutorial panel through guideTexts one at a time. Each NextGuide call shows the next text
 * and hides the previous one, and a call after the last text deactivates the panel. Clicks on the
 * panel call the handler from Init, so Init must run before the first click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RENNOTIA.Town.GameShootSun
{
    public class ShootSunGameGuide : MonoBehaviour,IPointerClickHandler
    {
        public Text[] guideTexts;
        public Button skipBtn;//跳过按钮

        bool isClick;
        /// <summary>
        /// Starts at -1 so the first NextGuide shows index 0; with an empty array, the first call
        /// closes the panel.
        /// </summary>
        private int guideTextIndex = -1;
        private float timer;
        private UnityAction _handler;

        private void Start()
        {
        }

        public void Init(UnityAction handler)
        {
            _handler = handler;
        }
        void Update()
        {
            if (isClick)
            {
                timer += Time.deltaTime;
                if (timer>2)
                {
                    isClick = false;
                    timer = 0;
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("开始下一步");
            _handler();

        }

        public void NextGuide()
        {
            //如果是最后一步，关闭引导面板
            if (guideTextIndex == guideTexts.Length - 1)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                guideTextIndex++;
                guideTexts[guideTextIndex].gameObject.SetActive(true);
                if (guideTextIndex != 0)
                {
                    guideTexts[guideTextIndex - 1].gameObject.SetActive(false);
                }
            }
        }

        //跳过引导
        public void SkipBtnListen()
        {
            // Closes at once and leaves the index where it was.
            this.gameObject.SetActive(false);
        }
    }
}
