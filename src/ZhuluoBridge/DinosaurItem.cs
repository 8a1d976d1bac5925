/*
 * Judges each landing of a jumping character from its collisions and keeps the score.
 * PrepareNewGame clears the state, and the first collision after it is ignored. A later hit on a
 * "box"-tagged object is measured against NextBox's centre: landings too far out fail, and the
 * others add points with a bonus for runs of centred landings. A hit on anything else fails.
 * Outcomes go to the Animator through the SucceedState integer and the isReset flag.
 */
using DG.Tweening;

using UnityEngine;


namespace RENNOTIA.Town.ZhuluoBridge
{
    public class DinosaurItem : MonoBehaviour
    {

        private bool _isSucceed = false;
        public bool IsSucceed
        {
            get{
                return _isSucceed;
            }
            set{
                _isSucceed = value;
            }
        }

		public GameObject NextBox;
		public GameObject CurrentBox;
		private GameObject _centerPoint;
		private GameObject _edgePoint;
		private GameObject _currentCenterPoint;


		public Animator DinosuaAnim;

        /// <summary>
        /// Reads -1 until PrepareNewGame sets it to 0.
        /// </summary>
        private int _score = -1;
		public int Score
		{
			get
			{
				return _score;
			}

		}

		private bool _isFail;


		/// <summary>
		/// Set to true on reset and cleared by the first collision, which is never scored.
		/// </summary>
		private bool _isFirstHit=true;

        private int _perfectCount = 0;
        private int _count = 0;

		public GameObject ZhongjianFX;

        private const int _back = 1;
		private const int _front = 2;

        private const int _succeed=1;
        private const int _fail=-1;
        private const int _judging=0;

        /// <summary>
        /// Must be called before each round. It clears the outcome flags, the score and the
        /// perfect-landing streak, and it resets the Animator parameters.
        /// </summary>
        public void PrepareNewGame(){
			_isSucceed = false;
			_isFail = false;
			_isFirstHit = true;
			_score = 0;
            _perfectCount = 0;
            _count = 0;
            DinosuaAnim.SetInteger("dir",0);
			DinosuaAnim.SetBool("isReset",true);
            DinosuaAnim.SetInteger("SucceedState",_judging);
        }


		/// <summary>
		/// The points added by the most recent scored landing.
		/// </summary>
		private int _addScore;
        public int AddScore
        {
            get{return _addScore;}
        }


		public bool IsFail{
			get{
				return _isFail;
			}
			set{
				_isFail = value;
			}	
		}

        private bool _isOneJump;
		public bool IsOneJump
		{
			set
			{
                _isOneJump = value;
			}
		}


		void OnCollisionEnter(Collision collision)
		{
            if(!_isFirstHit){
                if (collision.transform.tag == "box")
                {
                    // NextBox must have its centre marker as child 0 and its edge marker as child
                    // 1.
                    _centerPoint = NextBox.transform.GetChild(0).gameObject;
                    _edgePoint = NextBox.transform.GetChild(1).gameObject;
                    _currentCenterPoint = CurrentBox.transform.GetChild(0).gameObject;

                    var currentToNextDis = Vector3.Distance(transform.position, _centerPoint.transform.position);
                    // If the centre-to-edge distance is 0.5, any landing more than 0.6 from the
                    // centre fails.
                    var nextBoxCenterToEdgeDis = Vector3.Distance(_centerPoint.transform.position, _edgePoint.transform.position);
                    
                //如果恐龙中心到盒子中心的距离大于 盒子的1.2倍 
                    if(currentToNextDis>nextBoxCenterToEdgeDis*1.2f){
                        if(!_isFail){
                            _isFail = true;
                            DinosuaAnim.SetInteger("SucceedState",_fail);
                            DinosuaAnim.SetBool("isReset",false);
                        }	
                    }
                //放在盒子上
                else{   
                    
                    // A landing within 0.06 of the centre counts as perfect.
                    if(currentToNextDis<=0.06f){
                        _perfectCount ++;

                            ZhongjianFX.SetActive(true);
                            // In a run of perfect landings, the 1st, 2nd, 4th and 5th each add 10
                            // points. The 3rd sets _count to 1 and adds 30, and the 6th sets it to
                            // 2 and adds 60.
                            if(_perfectCount%3==0){
                                _count++;
                                _addScore = 30*_count;
                            }
                            else{
                                _addScore = 10;
                            }
                    }else {
                        // A landing that is not perfect adds 1 point and resets the streak and the
                        // bonus multiplier.
                        _addScore = 1;
                        _perfectCount = 0;
                        _count = 0;
                    }
                    _score+=_addScore;
                    // The Animator state is set only on the first success, and later landings only
                    // add to the score.
                    if(!_isSucceed){
                        _isSucceed = true;
                        DinosuaAnim.SetInteger("SucceedState",_succeed);
                    }
                    
                }

                }else {
                    // A hit on any object not tagged "box" fails, unless the item has already
                    // failed.
                    if (!_isFail)
                    {
                        _isFail = true;
                        DinosuaAnim.SetInteger("SucceedState", _fail);
                        DinosuaAnim.SetBool("isReset", false);
                    }
                }
            }
            // The first collision only clears this flag, whatever object it hits.
            if(_isFirstHit){
                _isFirstHit = false;
            }
		}

    }
}
