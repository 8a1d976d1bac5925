/*
 * Turns a held touch into a charge level from 0 to 10 and fires it through callbacks. A touch down
 * starts charging and calls the press-down callback. Each frame, ButtonPress raises the charge one
 * step whenever Delay has passed, shrinking the sight image and filling the progress bar. A
 * release above 4 fires the charge through the press-up callback. A release at 4 or below lets the
 * charge keep climbing until it reaches at least 4, then fires. Each shot starts a half-second
 * cooldown that blocks presses and then restores the sight's scale.
 */
using UnityEngine;

using HedgehogTeam.EasyTouch;

namespace RENNOTIA.Town.GameShootSun
{
    public class AddForce : MonoBehaviour
    {
        private bool _isButtonPress;
        private float _lastIsDownTime;
        /// <summary>
        /// Charge level: rises one step per Delay up to 10 and is reset to 0 after each shot.
        /// </summary>
        private int _velocity;
        
        [SerializeField]
        private GameObject _progressSlider;

        [SerializeField]
        private UnityEngine.UI.Image _frontSightImage;
        public float Delay = 0.1f;
        /// <summary>
        /// _isShoot stays true from the press until the shot fires, and _isShootDown stays true
        /// during the cooldown that follows.
        /// </summary>
        private bool _isShoot;
        private bool _defaultShoot;
        private bool _isShootDown;
        private float _shootCDTimer;
        private Vector3 _frontSightScale;

        private UnityEngine.Events.UnityAction _handlePressDown;
        private UnityEngine.Events.UnityAction<int> _handlePressUp;

        /// <summary>
        /// Stays false until Init runs, and both touch handlers ignore input while it is false.
        /// </summary>
        public bool isExecute;
        
        private bool isPause;
        
        public void Init(UnityEngine.Events.UnityAction HandlePressDown, UnityEngine.Events.UnityAction<int> HandlePressUp, bool isPause = false)
        {
            this.isPause = isPause;
            
            isExecute = true;
            // The base scale is captured here so the sight can shrink relative to it and be
            // restored after the cooldown.
            _frontSightScale = _frontSightImage.transform.localScale;
            _handlePressDown = HandlePressDown;
            _handlePressUp = HandlePressUp;
        }

        private void OnEnable()
        {
            EasyTouch.On_TouchStart += On_MyTouchStart;
            EasyTouch.On_TouchDown += OnTouchDown;
            EasyTouch.On_TouchUp += OnTouchUp;
        }

        private void OnDisable()
        {
            EasyTouch.On_TouchStart -= On_MyTouchStart;
            EasyTouch.On_TouchDown -= OnTouchDown;
            EasyTouch.On_TouchUp -= OnTouchUp;
        }

        private void OnDestroy()
        {
            EasyTouch.On_TouchStart -= On_MyTouchStart;
            EasyTouch.On_TouchDown -= OnTouchDown;
            EasyTouch.On_TouchUp -= OnTouchUp;
        }

        public void On_MyTouchStart(Gesture gesture)
        {
        }

        public void OnTouchDown(Gesture gesture)
        {
            if (!isExecute) return;
            // Rejects a new press while a shot is still charging or cooling down.
            if (_isShoot || _isShootDown) return; 
            
            _isButtonPress = true;
            _isShoot = true;
            
            _lastIsDownTime = Time.time;
            _handlePressDown();
        }

        public void OnTouchUp(Gesture gesture)
        {
            if (!isExecute) return;
            if (!_isShoot) return;

            // A short hold does not fire here. _isShoot stays true, so no new press can start
            // while the auto-charge branch in ButtonPress finishes the shot.
            if (_velocity <= 4)
            {
                _isButtonPress = false;
                _defaultShoot = true;
                return;
            }
                
            
            // The bar's fill is the Image on the slider's first child.
            _progressSlider.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
            _isButtonPress = false;
            _handlePressUp(_velocity);
            _isShoot = false;
            _isShootDown = true;
            _velocity = 0;
        }

        private void Update()
        {
            ButtonPress();
        }

        /// <summary>
        /// Copies the touch handlers using the X key, and also drives ButtonPress while X is held.
        /// </summary>
        private void TestShootGameX()
        {
            if (Input.GetKeyDown(KeyCode.X))
            {
                if(_isShoot || _isShootDown ) return;
                
                _isButtonPress = true;
                _isShoot = true;
                
                _lastIsDownTime = Time.time;
                _handlePressDown();
            }

            if (Input.GetKeyUp(KeyCode.X))
            {
                if (!_isShoot) return;
                
                if (_velocity <= 4)
                {
                    _isButtonPress = false;
                    _defaultShoot = true;
                    return;
                }
                
                _progressSlider.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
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

        /// <summary>
        /// Fires the current charge, clears the auto-charge flag and starts the cooldown, the same
        /// as a long release.
        /// </summary>
        public void DefaultShoot()
        {
            _progressSlider.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = 0;
            _defaultShoot = false;
            _handlePressUp(_velocity);
            _isShoot = false;
            _isShootDown = true;
            _velocity = 0;
        }

        public void ButtonPress()
        {
            // While paused, charging, auto-firing and the cooldown all stay frozen.
            if (isPause) return;
            
            if (_isButtonPress && Time.time - _lastIsDownTime > Delay)
            {
                _lastIsDownTime = Time.time;

                if (_velocity < 10)
                {
                    _velocity++;
                    // The shrink is capped at step 6. Charge 3 gives 0.7 of the base scale, and
                    // charges 6 through 10 all give 0.4.
                    var step = _velocity >= 6 ? 6 : _velocity;
                    
                    _frontSightImage.transform.localScale =
                        _frontSightScale * (1f - (step / 10f));
                }

                if (_velocity > 0)
                {
                    // Fill is charge divided by 10, so a charge of 7 gives 0.7.
                    _progressSlider.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = _velocity / 10f;
                }
            }

            if (_defaultShoot && Time.time - _lastIsDownTime > Delay)
            {
                _lastIsDownTime = Time.time;

                if (_velocity < 10)
                {
                    _velocity++;

                    // Example: release at charge 2. The next two ticks raise it to 3, then to 4,
                    // and that fires a shot with charge 4.
                    if (_velocity >= 4)
                    {
                        DefaultShoot();
                    }
                }

                if (_velocity > 0)
                {
                   _progressSlider.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount = _velocity / 10f;
                }
            }


            // The cooldown adds up frame time. Once it passes 0.5 seconds, presses are allowed
            // again and the sight returns to full size.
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
