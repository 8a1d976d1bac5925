/*
 * Shows typed-out dialogue as a step in a NodeCanvas state machine. EpisodeAction calls
 * ShowEpisode on its agent and ends at once. ShowEpisode activates the object and types the first
 * line character by character, and each background click moves to the next page. Pressing the pass
 * button, or clicking past the last line, sends FinishEpisodeEvent to the state machine and hides
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Games
{
    [Category("Games")]
    public class EpisodeAction : ActionTask<EpisodeController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.ShowEpisode();
            // The action succeeds immediately while the dialogue keeps running on the controller;
            // the state machine learns that it has ended only through FinishEpisodeEvent.
            EndAction(true);
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnStop()
        {
        }

        protected override void OnPause()
        {
        }
    }

    public class EpisodeController : MonoBehaviour
    {
        [SerializeField] private Text _dialogueText;
        [SerializeField] private Button _passButton;
        [SerializeField] private Button _bgButton;
        [SerializeField] private Animator _dialogueAnimator;

        public FSMOwner FSMController;

        const string FinishEpisodeEvent = "FinishEpisodeEvent";
        /// <summary>
        /// Indexes DialogueList and is reset to 0 each time the episode is shown.
        /// </summary>
        private int _page;
        private Coroutine _currentCoroutine;

        [Multiline(3)] public List<string> DialogueList = new List<string>();

        public void ShowEpisode()
        {
            gameObject.SetActive(true);
            _page = 0;
            //根据剧情条数，依次显示
            _currentCoroutine = StartCoroutine(ShowDialogue(_page));
            // Listeners are removed before they are added, so showing it again leaves each click
            // firing once.
            _passButton.onClick.RemoveListener(OnPassButtonClick);
            _passButton.onClick.AddListener(OnPassButtonClick);
            _bgButton.onClick.RemoveListener(Nextpage);
            _bgButton.onClick.AddListener(Nextpage);
        }

        private void FinishEpisode()
        {
            FSMController.SendEvent(FinishEpisodeEvent);
            gameObject.SetActive(false);
        }

        private void OnPassButtonClick()
        {
            FinishEpisode();
        }

        private void Nextpage()
        {
            _page++;
            // With three lines, the first two clicks take _page to 1 and 2 and show the second and
            // third lines, and the third click makes it 3 and finishes; any later click that takes
            // it past Count does nothing.
            if (_page < DialogueList.Count)
            {
                _dialogueAnimator.SetTrigger("ChangeDialogue");
                // Stops the previous typing coroutine so two lines are never typed into the text
                // at the same time.
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = StartCoroutine(ShowDialogue(_page));
            }
            else if (_page == DialogueList.Count)
            {
                FinishEpisode();
            }
        }

        private IEnumerator ShowDialogue(int index)
        {
            // Each line waits half a second, clears the text, then adds one character every 0.05
            // s; a 20-character line takes about 1.5 s in all.
            yield return new WaitForSeconds(.5f);
            _dialogueText.text = string.Empty;
            var charArray = DialogueList[index].ToCharArray();
            for (int i = 0; i < charArray.Length; i++)
            {
                _dialogueText.text += charArray[i];
                yield return new WaitForSeconds(.05f);
            }
        }
    }
}
