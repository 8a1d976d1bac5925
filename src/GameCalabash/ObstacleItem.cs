/*
 * Runs one obstacle slot that shows a bomb, a big reward or one of five animals, picked by
 * CurrentState. Setting IsSwitch makes the next Update build or re-show that state's model,
 * keeping one model per state as a child and hiding the others. While enabled, a fixed-step timer
 * hides the object after 10 seconds and puts its models back in place. SwitchAddScoreText shows a
 * score popup for the state and hides it a second later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.GameCalabash
{
    public class ObstacleItem : MonoBehaviour
    {
        /// <summary>
        /// Each state is also an index into animals, and max is the count of real states that sizes
        /// that array.
        /// </summary>
        public enum State
        {
            Bomb,
            BigReward,
            Panther,
            Tiger,
            Chimpanc,
            Gazella,
            Impala,
            max,
        }
        #region Public Fields
        public State CurrentState;
        public int Index;
        /// <summary>
        /// Seconds the object has been enabled, counted in fixed steps; reaching 10 deactivates it.
        /// </summary>
        public float _time = 0;
        #endregion
        #region Serialized Fields
        bool _isActive = false;
        GameObject _addScore = null;
        Text _addScoreText = null;
        #endregion
        #region [SerializeField]
        /// <summary>
        /// Starts true, so the first Update builds the model for the state set in the inspector.
        /// </summary>
        bool _isSwitch = true;
        [SerializeField]
        private GameObject _bombPrefab;
        [SerializeField]
        private GameObject _rewardPrefab;
        [SerializeField]
        private GameObject _bigRewardPrefab;
        [SerializeField]
        private GameObject _pantherPrefab;
        [SerializeField]
        private GameObject _tigerPrefab;
        [SerializeField]
        private GameObject _chimpancPrefab;
        [SerializeField]
        private GameObject _gazellaPrefab;
        [SerializeField]
        private GameObject _impalaPrefab;
        #endregion

        public GameObject[] animals;
        bool isFinish = false;
        public bool IsSwitch { get { return _isSwitch; } set { _isSwitch = value; } }
        public bool IsActive { get { return _isActive; } set { _isActive = value; } }
        public GameObject AddScore { get { return _addScore; } set { _addScore = value; } }

        private void Awake()
        {
            animals = new GameObject[(int)State.max];
            for(int i = 0; i < (int)State.max; ++i)
            {
                animals[i] = null;
            }
        }

        private void Update()
        {
            // The flag is cleared after one switch, so other code must set IsSwitch again after
            // changing CurrentState.
            if(_isSwitch == true)
            {
                SwitchState();
                _isSwitch = false;
            }
        }

        private void OnEnable()
        {
            // Restarting the timer on enable gives each reuse a full 10 seconds.
            _time = 0;
        }
        private void FixedUpdate()
        {
            DeactiveObstacle();
        }

        public void SetFinish()
        {
            // Hides every child but leaves this object active, so its timer runs again from zero.
            _time = 0;
            if (transform.childCount != 0)
            {
                for(int i = 0; i < transform.childCount; ++i)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        private void DeactiveObstacle()
        {
            _time += Time.fixedDeltaTime;
            // Once 10 seconds pass, the object hides itself and restores its model positions.
            if(_time >= 10.0f)
            {
                gameObject.SetActive(false);
                ResetPos();
                _time = 0;
            }
            // Only states from Panther onward are animals, and they spin 2.5 degrees per fixed
            // step.
            if((int)CurrentState >= (int)State.Panther)
            {
                if(animals[(int)CurrentState] != null)
                {
                    animals[(int)CurrentState].transform.Rotate(transform.up, 2.5f);
                }
            }
        }

        private void ResetPos()
        {
            for(int i = 0; i < animals.Length; ++i)
            {
                // The bomb rests 8 units below the slot origin, and every other model sits at the
                // origin.
                if(i == (int)State.Bomb)
                {
                    if(animals[i] != null)
                    animals[i].transform.localPosition = new Vector3(0, -8, 0);
                }
                else
                {
                    if(animals[i] != null)
                    animals[i].transform.localPosition = Vector3.zero;
                }
            }
        }

        private void SwitchState()
        {
            // State max has no case, so nothing is built for it.
            switch(CurrentState)
            {
                case State.Bomb:
                    SetState(State.Bomb, _bombPrefab);
                    // This runs after SetState has put a new model at the origin, so the bomb is
                    // lowered even when it is first created.
                    animals[(int)State.Bomb].transform.localPosition = new Vector3(0, -8, 0);
                    break;
                case State.BigReward:
                    SetState(State.BigReward, _bigRewardPrefab);
                    break;
                case State.Panther:
                    SetState(State.Panther, _pantherPrefab);
                    break;
                case State.Tiger:
                    SetState(State.Tiger, _tigerPrefab);
                    break;
                case State.Chimpanc:
                    SetState(State.Chimpanc, _chimpancPrefab);
                    break;
                case State.Gazella:
                    SetState(State.Gazella, _gazellaPrefab);
                    break;
                case State.Impala:
                    SetState(State.Impala, _impalaPrefab);
                    break;
            }
        }
        /// <param name="state"></param>
        /// <param name="objPrefab"></param>
        private void SetState(State state, GameObject objPrefab)
        {
            // Instantiates the prefab once per state under this object in local space and later
            // only reactivates it. Every other stored model is then hidden, so only this one
            // shows.
            int index = (int)state;
            if(animals[index] == null)
            {
                animals[index] = Instantiate(objPrefab);
                animals[index].transform.SetParent(gameObject.transform, false);
                animals[index].transform.localPosition = Vector3.zero;
            }
            else
            {
                animals[index].SetActive(true);
            }
            for (int i = 0; i < animals.Length; ++i)
            {
                if (i == index)
                    continue;
                if(animals[i] != null)
                {
                    animals[i].SetActive(false);
                }
            }
        }

        private void DeactiveAddScore()
        {
            _addScore.SetActive(false);
        }

        public void SwitchAddScoreText()
        {
            if (AddScore != null)
            {
                _addScoreText = AddScore.transform.GetComponentInChildren<Text>();
                if (AddScore.activeSelf)
                {
                    // BigReward shows +50, Bomb shows -20, and every animal state shows +10.
                    switch (CurrentState)
                    {
                        case State.BigReward:
                            _addScoreText.text = "+50";
                            break;
                        case State.Bomb:
                            _addScoreText.text = "-20";
                            break;
                        default:
                            _addScoreText.text = "+10";
                            break;
                    }
                }
                // The hide is scheduled even when the popup is already inactive. Invoke finds the
                // method by its name string, so renaming DeactiveAddScore breaks this call.
                Invoke("DeactiveAddScore", 1.0f);
            }
        }
    }
}
