/*
 * Keeps a row of UI image slots that fill in order with collected sprites, plus one pop-up image
 * that grows in place and then shrinks away toward this object. Start hides every slot and records
 * the pop-up's starting local position, and ResetCollection hides the slots again and rewinds the
 * fill index. SetCollctionImg fills the slot at collectionIndex and advances it, while SetKeyImg
 * writes to the same slot without advancing. The show methods put the pop-up back at the recorded
 * position, swap its sprite and scale it up over 2 seconds. OnAnimationImg then runs as the
 * tween's completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RENNOTIA.Town.Games;

namespace RENNOTIA.Town.BravirenHouse
{
    /// <summary>
    /// 苏尼收集体验官
    /// </summary>
    public class BravirenHouseCollection : MonoBehaviour
    {
        public Image[] collections;
        public Image animationImg;
        private Vector3 tempPosition;
        /// <summary>
        /// Index of the next slot to fill. It is shared by SetCollctionImg and SetKeyImg and goes
        /// back to 0 only in ResetCollection.
        /// </summary>
        private int collectionIndex = 0;
        public Sprite show_yaoshi;
        public Sprite show_zhitiao;
        public Sprite show_zidian;

        private void Start()
        {
            for (int i = 0; i < collections.Length; i++)
            {
                if (collections[i].gameObject.activeSelf)
                {
                    collections[i].gameObject.SetActive(false);
                }
            }
            // Captured once here so that each show call can undo the move made by OnAnimationImg.
            tempPosition = animationImg.rectTransform.localPosition;
        }

        public bool SetCollctionImg(Sprite tempSprite)
        {
            // Callers must keep collectionIndex below collections.Length, since nothing here stops
            // it from running past the array.
            collections[collectionIndex].gameObject.SetActive(true);
            collections[collectionIndex].sprite = tempSprite;
            collectionIndex++;
            // Reports full one slot early. For example, with 4 slots the third call leaves the
            // index at 3 and returns true, so a following SetKeyImg fills the last slot, index 3.
            if (collectionIndex >= collections.Length-1)
            {
                return true;
            }
            return false;
        }
        
        public void SetKeyImg(Sprite tempSprite) {
            collections[collectionIndex].gameObject.SetActive(true);
            collections[collectionIndex].sprite = tempSprite;
            
        }

        public void SetAnimationImg(Sprite tempSprite) {
            // Resets the position first, because the previous run of OnAnimationImg moved the
            // image away.
            animationImg.rectTransform.localPosition = tempPosition;
            animationImg.sprite = tempSprite;
            var temptween = animationImg.rectTransform.DOScale( new Vector3(10f,10f,1f), 2f);
            temptween.OnComplete(OnAnimationImg);
        }

        public void SetAnimationImg(int index) {
            switch (index)
            {
                case 0:
                    // Each case uses its own x scale with the same y of 10. Any index other than
                    // 0, 1 or 2 shows nothing.
                    OnShowCollection(new Vector3(8f, 10f, 0f), show_zidian);
                    break;
                case 1:
                    OnShowCollection(new Vector3(6f, 10f, 0f), show_zhitiao);
                    break;
                case 2:
                    OnShowCollection(new Vector3(10f, 10f, 0f), show_yaoshi);
                    break;
            }
        }

        public void OnShowCollection(Vector3 tempScale, Sprite showSprite) {
            animationImg.rectTransform.localPosition = tempPosition;
            animationImg.sprite = showSprite;
            var temptween = animationImg.rectTransform.DOScale(tempScale, 2f);
            temptween.OnComplete(OnAnimationImg);
        }

        public void OnAnimationImg() {
            animationImg.rectTransform.DOScale(new Vector3(0f,0f,1f), 1.5f);
            // The image flies to the local position of the Image on this same GameObject, so that
            // component must be present. It moves while shrinking to zero over the same 1.5
            // seconds.
            animationImg.rectTransform.DOLocalMove(GetComponent<Image>().rectTransform.localPosition,1.5f);
        }

        public void ResetCollection() {
            collectionIndex = 0;
            for (int i = 0; i < collections.Length; i++)
            {
                if (collections[i].gameObject.activeSelf)
                {
                    collections[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
