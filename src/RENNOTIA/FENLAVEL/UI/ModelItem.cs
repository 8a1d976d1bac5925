/*
 * A scene component that pairs a thumbnail Image with a settable string ModelId.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Services;

namespace RENNOTIA.FENLAVEL.UI
{
    public class ModelItem : MonoBehaviour
    {
        public Image ThumbnailImage;
        public string ModelId { get; set; }
    }
}
