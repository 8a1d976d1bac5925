/*
 * A panel with two buttons whose click listeners are attached during injection, plus Open and
 * Close that toggle its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using RENNOTIA.Town.Services;
using Zenject;

namespace RENNOTIA.Town.UI
{
    public class ModelLocatePresenter : MonoBehaviour, IModelLocatePresenter
    {
        [SerializeField]
        private Button _indicatiorButton;

        [SerializeField]
        private Button _resetButton;

        public ModelLocatePresenter()
        {
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        [Inject]
        void Construct()
        {
            // Listeners are added once, during injection, so each click calls its private handler
            // once.
            _indicatiorButton.onClick.AddListener(LocateModel);
            _resetButton.onClick.AddListener(ResetModel);
        }

        private void LocateModel()
        {

        }

        private void ResetModel()
        {

        }
    }
}
