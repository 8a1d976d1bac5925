/*
 * Runs a scripted scene. The ordinary models are called forward and talk one at a time, then the
 * side characters dance, the lead walks up, dances and speaks, a bowl is raised, and the lead
 * welcomes while the side characters clap. Each stage ends by sending a named event string to the
 * ToastController singleton instead of calling the next stage itself. Each callback set on a view
 * replaces the earlier one. _currentModelView is the shared state: ShowTip picks it, WalkTowwards
 * and Talk act on it, and CheckCount clears it once every model is shown.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RENNOTIA.Town.Common;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Toast
{
    public class ModelPresenter : MonoBehaviour
    {
        [SerializeField]
        private GameObject _textPanel;
        [SerializeField]
        private UnityEngine.UI.Button _talkButton;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private SideKickSoundView _sideKickSoundView;
        [SerializeField]
        private BowlPointerPresenter _bowlPointerPresenter;
        private List<ModelView> _modelViews = new List<ModelView>();
        private List<SideKickView> _sideKickViews = new List<SideKickView>();
        private LeadView _leadView;
        private ModelView _currentModelView;

        void Awake()
        {
            // Inactive children are included, so hidden models and side characters are still
            // driven by the loops below.
            _modelViews = GetComponentsInChildren<ModelView>(true).ToList();
            _sideKickViews = GetComponentsInChildren<SideKickView>(true).ToList();
            _leadView = GetComponentInChildren<LeadView>(true);
        }

        public void Init()
        {
            for (int i = 0; i < _modelViews.Count; i++)
            {
                var model = _modelViews[i];
                model.Init();
            }

            _leadView.Init();

            // With no current model, all ordinary models have spoken, so the button moves the
            // story on to the lead dance. The listener of an earlier Init is removed first.
            _talkButton.onClick.RemoveAllListeners();
            _talkButton.onClick.AddListener(() =>
            {
                // 대중춤일 때 예외처리
                if (_currentModelView != null)
                {
                    // The model is marked shown before TalkEvent is sent, so the IsShowed searches
                    // in ShowTip and CheckCount skip it.
                    _currentModelView.IsShowed = true;
                    Singleton<ToastController>.Instance.SendEvent("TalkEvent");
                }
                else
                {
                    Singleton<ToastController>.Instance.SendEvent("LeadDanceEvent");
                }
                
            });

            _bowlPointerPresenter.Init();

            _talkButton.gameObject.SetActive(false);
            _textPanel.SetActive(false);
        }

        public void ShowTip()
        {
            // This picks the first model in child order whose IsShowed is still false; if every
            // model is shown, the model chosen earlier stays current. For example, with A shown
            // and B and C unshown, B becomes current.
            var model = _modelViews.Find(x => x.IsShowed == false);
            if (model != null)
            {
                _currentModelView = model;
            }

            _textPanel.SetActive(true);
            _nameText.text = _currentModelView.ModelName;
            _currentModelView.EnablePoint(true);
            _currentModelView.EnableTalkCanvas(true);
            _currentModelView.EnableTouch(true);

            // Assigning with = replaces any earlier handler, and ModelTouchView turns itself off
            // after one hit, so one tap sends WalkTowardsEvent once.
            _currentModelView.ModelTouchView.OnClick = (sender, args) =>
            {
                Singleton<ToastController>.Instance.SendEvent("WalkTowardsEvent");
            };
        }

        public void WalkTowwards()
        {
            // Touch is turned off first so that a second tap during the walk cannot send
            // WalkTowardsEvent again. IsShowed is set here, so the model counts as handled even
            // before it talks.
            _currentModelView.EnableTouch(false);
            _currentModelView.EnablePoint(false);
            _currentModelView.EnableTalkCanvas(false);
            _textPanel.SetActive(false);
            _currentModelView.IsShowed = true;
            _currentModelView.PlayAnimation(ModelView.Trigger_Walk);

            // The model moves along local Z by WalkDistance over WalkSeconds at constant speed,
            // for example from z = 4 to z = 5.5 in 1.5 seconds with the defaults. The OnWalkEnd
            // coroutine waits the same WalkSeconds, so Idle and TalkEvent follow the end of the
            // move.
            _currentModelView.transform.DOLocalMoveZ(_currentModelView.transform.localPosition.z + _currentModelView.WalkDistance, _currentModelView.WalkSeconds).SetEase(Ease.Linear);

            _currentModelView.OnWalkEnd = (sender, args) =>
            {
                _currentModelView.PlayAnimation(ModelView.Trigger_Idle);
                Singleton<ToastController>.Instance.SendEvent("TalkEvent");
            };
        }

        public void Talk()
        {
            // 있던 버튼 비활성화
            _talkButton.gameObject.SetActive(false);

            _currentModelView.PlayAnimation(ModelView.Trigger_Talk);

            // The handler is set before PlaySound starts the coroutine; either order works because
            // OnSoundEnd is read only after the clip's length has passed.
            _currentModelView.OnSoundEnd = (sender, arg) =>
            {
                _currentModelView.PlayAnimation(ModelView.Trigger_Idle);
                Singleton<ToastController>.Instance.SendEvent("CheckCountEvent");
            };

            // IEPlaySound 호출
            _currentModelView.PlaySound();
        }

        public void CheckCount()
        {
            // Find returns null when all models are shown. The double negation uses
            // UnityEngine.Object's bool conversion, which is false for null or a destroyed object.
            // For example, with three models of which two are shown, the third is found and
            // ShowTipEvent is sent; with all three shown, MassesDanceEvent is sent.
            var model = _modelViews.Find(x => x.IsShowed == false);
            if (!!model)
            {
                Singleton<ToastController>.Instance.SendEvent("ShowTipEvent");
            }
            else
            {
                // Clearing the current model is what makes the talk button send LeadDanceEvent
                // instead of TalkEvent.
                _currentModelView = null;
                Singleton<ToastController>.Instance.SendEvent("MassesDanceEvent");
            }
        }

        public void MassesDance()
        {
            // Every side character gets the Dance trigger in the same frame, and no end callback
            // is wired for this dance.
            for (int i = 0; i < _sideKickViews.Count; i++)
            {
                var model = _sideKickViews[i];
                model.PlayAnimation(SideKickView.Trigger_Dance);
            }
        }

        public void LeadTip()
        {
            // 점 포인터 및 이름 활성화
            _textPanel.SetActive(true);
            _nameText.text = _leadView.ModelName;
            _leadView.EnableTalkCanvas(true);
            _leadView.EnablePoint(true);
            _leadView.EnableTouch(true);
            _leadView.ModelTouchView.OnClick = (sender, args) =>
            {
                Singleton<ToastController>.Instance.SendEvent("LeadTowardsEvent");
            };
        }

        public void LeadTowards()
        {
            //이름, 버튼, 포인터 비활성화
            _leadView.EnableTouch(false);
            _leadView.EnableTalkCanvas(false);
            _leadView.EnablePoint(false);
            _textPanel.SetActive(false);

            // 리드가 걷기 시작
            _leadView.PlayAnimation(ModelView.Trigger_Walk);

            // This is the same tween as in WalkTowwards, but with the lead's defaults of 2 units
            // over 2 seconds. ModelView.Trigger_Walk and Trigger_Idle hold the same strings as
            // LeadView's own constants.
            _leadView.transform.DOLocalMoveZ(_leadView.transform.localPosition.z + _leadView.WalkDistance, _leadView.WalkSeconds).SetEase(Ease.Linear);
            // Idle 상태로 변경 및 대중춤 Presenter로 이동
            _leadView.OnWalkEnd = (sender, args) =>
            {
                _leadView.PlayAnimation(ModelView.Trigger_Idle);
                Singleton<ToastController>.Instance.SendEvent("LeadDanceEvent");
            };
        }

        public void LeadDance()
        {
            _talkButton.gameObject.SetActive(false);
            _leadView.PlayAnimation(LeadView.Trigger_Dance);
            // LeadView raises OnDanceEnd a fixed 41 seconds after the Dance trigger, so
            // LeadTalkEvent follows that delay whatever the clip's length.
            _leadView.OnDanceEnd = (sender, args) =>
            {
                Singleton<ToastController>.Instance.SendEvent("LeadTalkEvent");
            };

        }

        public void LeadTalk()
        {
            _leadView.PlaySound0();
            // The handler is assigned after PlaySound0 and still runs, because the coroutine reads
            // OnSound0End only after waiting the clip's length.
            _leadView.OnSound0End = (sender, args) =>
            {
                Singleton<ToastController>.Instance.SendEvent("FemaleTalkEvent");
            };
        }

        public void PlayFemale()
        {
            _sideKickSoundView.PlayFemale();
        }

        public void ShowCup()
        {
            _bowlPointerPresenter.gameObject.SetActive(true);
            // This replaces any earlier click handler, so each ShowCup leaves a single
            // CupTweenEvent sender on the bowl.
            _bowlPointerPresenter.OnClick = (sender, args) =>
            {
                Singleton<ToastController>.Instance.SendEvent("CupTweenEvent");
            };
        }

        public void CupTween()
        {
            _bowlPointerPresenter.MoveUp();
            // The bowl hides itself only once OnTweenEnd fires, and LeadWelcomeEvent is sent after
            // that.
            _bowlPointerPresenter.OnTweenEnd = (sender, args) =>
            {
                _bowlPointerPresenter.gameObject.SetActive(false);
                Singleton<ToastController>.Instance.SendEvent("LeadWelcomeEvent");
            };
        }

        public void MassesTalk()
        {
            _sideKickSoundView.PlayMasses();
        }

        public void LeadWelcome()
        {
            // The lead talks and starts its second clip while every side character gets the Clap
            // trigger in the same frame.
            _leadView.PlayAnimation(ModelView.Trigger_Talk);
            _leadView.PlaySound1();
            for (int i = 0; i < _sideKickViews.Count; i++)
            {
                var model = _sideKickViews[i];
                model.PlayAnimation(SideKickView.Trigger_Clap);
            }
        }

        /// <summary>
        /// Side characters get the Idle trigger, and the models and the lead return to their saved
        /// world positions. IsShowed flags are not cleared here, only by ModelView.Init.
        /// </summary>
        public void ResetModels()
        {
            for (int i = 0; i < _sideKickViews.Count; i++)
            {
                var model = _sideKickViews[i];
                model.PlayAnimation(ModelView.Trigger_Idle);
            }

            for (int i = 0; i < _modelViews.Count; i++)
            {
                var model = _modelViews[i];
                model.ResetView();
            }

            _leadView.ResetView();
        }
    }


}
