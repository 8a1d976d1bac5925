/*
 * Controller for one animal button. Its four On…Event methods forward fixed event names to the
 * button's own FSM, and ShowModel, ShowImage and DisableButton switch the button between its
 * thumbnail Image and its 3D Model. AnimalsGameFSMController sets Index and Model on click and
 * resets both in PrepareNewGame.
 */
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Animals
{
    public class AnimalsButtonFSMController : MonoBehaviour
    {
        public FSMOwner FSMController;
        public Image ButtonImage;
        public GameObject Model;
        /// <summary>
        /// Index is -1 until the button is clicked in the current round; the game controller's
        /// unselect loop compares it with the clicked button's index.
        /// </summary>
        public int Index;

        private const string SelectedEvent = "SelectedEvent";
        private const string UnselectEnent = "UnselectEnent";
        private const string EmptyEvent = "EmptyEvent";
        private const string RestartEvent = "RestartEvent";
        

        public void OnSelectedEvent()
        {
            FSMController.SendEvent(SelectedEvent);
        }

        public void OnUnselectEnent()
        {
            FSMController.SendEvent(UnselectEnent);
        }

        public void OnEmptyEvent()
        {
            FSMController.SendEvent(EmptyEvent);
        }

        public void OnRestartEvent()
        {
            FSMController.SendEvent(RestartEvent);
        }


        public void ShowModel()
        {
            // A fully transparent image with raycastTarget off no longer catches UI clicks, so
            // touches can reach the model instead.
            ButtonImage.color = new Color(1, 1, 1, 0);
            ButtonImage.raycastTarget = false;
            if (Model != null)
            {
                Model.SetActive(true);
                // The model's root needs a Collider, because GetComponent would return null
                // without one; enabling it lets raycasts hit the model.
                Model.GetComponent<Collider>().enabled = true;
            }
        }

        public void ShowImage()
        {
            ButtonImage.color = new Color(1, 1, 1, 1);
            ButtonImage.raycastTarget = true;
            if (Model != null)
            {
                Model.SetActive(false);
                Model.GetComponent<Collider>().enabled = false;
            }
        }

        public void DisableButton()
        {
            ButtonImage.color = new Color(1, 1, 1, 0);
            ButtonImage.raycastTarget = false;
            if (Model != null)
            {
                // Nulling the field after Destroy makes later ShowModel, ShowImage and
                // DisableButton calls skip the model; UnloadUnusedAssets then releases assets that
                // nothing references any more.
                Destroy(Model);
                Model = null;
                Resources.UnloadUnusedAssets();
            }
        }
    }
}
