using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.GameCalabash
{
    /// <summary>
    /// The animal order of the animal phase: three slots showing the animals to catch in order,
    /// each marked right or wrong as the boat reaches it.
    /// </summary>
    public class CalabashGridControl : MonoBehaviour
    {
        /// <summary>
        /// One slot per entry of animalGrids.
        /// </summary>
        public CalabashAnimalGrid[] grids;
        /// <summary>
        /// One sprite per ObstacleItem.State, read by the state's value as ObstacleItem.animals is.
        /// </summary>
        public Sprite[] animalSprites;
        public Sprite rightSprite;
        public Sprite wrongSprite;

        /// <summary>
        /// The ObstacleItem.State values to catch, in order.
        /// </summary>
        public int[] animalGrids = new int[3];

        /// <summary>
        /// Draws three different animals from Tiger to Impala. Panther is left out: hitting it
        /// freezes the boat and is never matched.
        /// </summary>
        public void RefreshAnimalItem()
        {
            List<int> animals = new List<int>();
            for (int i = (int)ObstacleItem.State.Tiger; i < (int)ObstacleItem.State.max; i++)
            {
                animals.Add(i);
            }
            for (int i = 0; i < animalGrids.Length; i++)
            {
                int index = Random.Range(0, animals.Count);
                animalGrids[i] = animals[index];
                animals.RemoveAt(index);
                grids[i].SetAnimalImg(animalSprites[animalGrids[i]]);
            }
        }

        public void MatchGrid(int index, bool matched)
        {
            grids[index].SetStateImg(matched ? rightSprite : wrongSprite);
        }

        /// <summary>
        /// A null sprite hides both images of every slot.
        /// </summary>
        public void CloseAnimalItem()
        {
            for (int i = 0; i < grids.Length; i++)
            {
                grids[i].SetAnimalImg(null);
            }
        }

        public void CloseGrid()
        {
            for (int i = 0; i < grids.Length; i++)
            {
                grids[i].CloseGrid();
            }
        }
    }
}
