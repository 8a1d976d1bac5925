using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.GameCalabash
{
    /// <summary>
    /// Shows one grid cell with an animal image and a state image; a null animal sprite hides both,
    /// and CloseGrid hides both.
    /// </summary>
    public class CalabashAnimalGrid : MonoBehaviour
    {
        [SerializeField]
        private Image animalImg;
        [SerializeField]
        private Image stateImg;

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetAnimalImg(Sprite sprite)
        {
            // Shown first, so a non-null sprite always leaves the animal image visible.
            this.animalImg.gameObject.SetActive(true);
            this.animalImg.sprite = sprite;
            if (sprite == null)
            {
                // A null sprite hides the state image and then the animal image through CloseItem.
                this.stateImg.gameObject.SetActive(false);
                CloseItem();
            }

        }

        public void SetStateImg(Sprite sprite)
        {
            // Always makes the state image visible, even for a null sprite.
            stateImg.gameObject.SetActive(true);
            this.stateImg.sprite = sprite;
        }

        public void CloseItem()
        {
            this.animalImg.gameObject.SetActive(false);
        }

        public void CloseGrid()
        {
            this.animalImg.gameObject.SetActive(false);
            this.stateImg.gameObject.SetActive(false);
        }
    }
}
