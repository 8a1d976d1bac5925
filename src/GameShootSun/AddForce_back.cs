/*
 * Turns a press-and-hold on a UI element into a charge value that is passed to a release callback.
 * Init supplies the press and release callbacks. OnPointerDown starts the charge. ButtonPress, run
 * every frame from Update, raises the charge, shrinks the aim image and fills the progress bar.
 * OnPointerUp or DefaultShoot fires the shot, and a 0.5 second cooldown then blocks new presses
 * and restores the aim image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace RENNOTIA.Town.GameShootSun
{
    /// <summary>
    /// 长按按钮锁定
    /// </summary>
    public class AddForce_back : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        private bool _isButtonPress = false;
        /// <summary>
        /// Time of the press or of the last charge step; a new step needs more than Delay seconds
        /// since it.
        /// </summary>
        private float _lastIsDownTime = 0;
        //蓄力值
        private int _velocity = 0;
        [SerializeField] private GameObject _progressSlider;
        [SerializeField] private Image _frontSightImage;
        /// <summary>
        /// _isShoot runs from press until the shot fires, _defaultShoot while an early release is
        /// topped up, and _isShootDown during the cooldown.
        /// </summary>
        private bool _isShoot = false;
        private bool _defaultShoot = false;
        private bool _isShootDown = false;
        private float _shootCDTimer = 0;
        /// <summary>
        /// Resting aim image scale, read in Init; shrinking is relative to it and the cooldown
        /// restores it.
        /// </summary>
        private Vector3 _frontSightScale;
        public float Delay = 0.1f;
        private UnityAction _handlePressDown;
        private UnityAction<int> _handlePressUp;

        public bool isExecute = false;

        /// <summary>
        /// 暂停处理
        /// </summary>
        bool isPause;

        /// <summary>
        /// The pointer handlers ignore input until isExecute is true. This also reads the aim image
        /// scale, so that image should be at its resting size here.
        /// </summary>
        public void Init(UnityAction HandlePressDown, UnityAction<int> HandlePressUp, bool isPause = false)
        {
            this.isPause = isPause;
            isExecute = true;
            _frontSightScale = _frontSightImage.transform.localScale;
            _handlePressDown = HandlePressDown;
            _handlePressUp = HandlePressUp;
        }

        private void Update()
        {
            ButtonPress();
        }

        private void TestShootGameX()
        {
            if (Input.GetKeyDown(KeyCode.X))
            {
                if (_isShoot || _isShootDown)
                {
                    return;
                }

                _isButtonPress = true;
                _isShoot = true;
                _lastIsDownTime = Time.time;
                _handlePressDown();
            }

            if (Input.GetKeyUp(KeyCode.X))
            {
                if (_isShoot == false)
                {
                    return;
                }

                if (_velocity <= 4)
                {
                    _isButtonPress = false;
                    _defaultShoot = true;
                    return;
                }

                _progressSlider.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
                _isButtonPress = false;
                _handlePressUp(_velocity);
                _isShoot = false;
                _isShootDown = true;
                _velocity = 0;
            }

            if (Input.GetKey(KeyCode.X))
            {
                ButtonPress();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isExecute == false)
            {
                return;
            }
            
            // Rejects presses during a charge, an automatic top-up or the cooldown.
            if (_isShoot || _isShootDown)
            {
                return;
            }

            _isButtonPress = true;
            _isShoot = true;
            _lastIsDownTime = Time.time;
            _handlePressDown();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isExecute == false)
            {
                return;
            }
            if (_isShoot == false)
            {
                return;
            }

            // A release at charge 4 or less does not fire yet. ButtonPress keeps counting and
            // fires at 4, or at 5 if the charge was already 4.
            if (_velocity <= 4)
            {
                _isButtonPress = false;
                _defaultShoot = true;
                return;
            }

            _progressSlider.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            _isButtonPress = false;
            _handlePressUp(_velocity);
            _isShoot = false;
            _isShootDown = true;
            _velocity = 0;
        }

        /// <summary>
        /// Zeroing _velocity here also stops the top-up branch in ButtonPress from refilling the
        /// bar.
        /// </summary>
        public void DefaultShoot()
        {
            _progressSlider.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
            _defaultShoot = false;
            _handlePressUp(_velocity);
            _isShoot = false;
            _isShootDown = true;
            _velocity = 0;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        public void ButtonPress()
        {
            // While paused nothing advances, not even the cooldown timer.
            if (isPause)
            {
                return;
            }
            // At most one step per frame, so the rate depends on Delay and frame rate. With Delay
            // 0.1, a hold of about 0.65 s reaches charge 6.
            if (_isButtonPress && Time.time - _lastIsDownTime > Delay)
            {
                _lastIsDownTime = Time.time;
                if (_velocity < 10)
                {
                    _velocity++;
                    // The shrink stops at charge 6: charge 3 gives 70% of the resting scale, and
                    // charges 6 to 10 give 40%.
                    var scale = _velocity >= 6 ? 6 : _velocity;
                    _frontSightImage.transform.localScale = _frontSightScale * (1f - scale / 10f);
                }

                if (_velocity > 0)
                {
                    _progressSlider.transform.GetChild(0).GetComponent<Image>().fillAmount = _velocity / 10f;
                }
            }

            // Top-up after an early release uses the same step timing but leaves the aim image
            // alone.
            if (_defaultShoot && Time.time - _lastIsDownTime > Delay)
            {
                _lastIsDownTime = Time.time;
                if (_velocity < 10)
                {
                    _velocity++;
                    if (_velocity >= 4)
                    {
                        DefaultShoot();
                    }
                }

                if (_velocity > 0)
                {
                    _progressSlider.transform.GetChild(0).GetComponent<Image>().fillAmount = _velocity / 10f;
                }
            }

            // The cooldown counts frame time and clears _isShootDown so presses are accepted
            // again.
            if (_isShootDown)
            {
                _shootCDTimer += Time.deltaTime;
                if (_shootCDTimer > 0.5f)
                {
                    _isShootDown = false;
                    _shootCDTimer = 0;
                    _frontSightImage.transform.localScale = _frontSightScale;
                }
            }
        }
    }
}
