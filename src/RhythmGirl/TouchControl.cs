/*
 * Tracks multi-touch presses on 3D string buttons by raycasting from SceneCamera. When a touch
 * begins on a collider whose name holds a nonzero number, the finger id is mapped to that
 * zero-based index in buttonDict and OnButtonDown fires. Moving or resting fingers raise
 * OnButtonTouched with the mapped index. Ended or canceled fingers raise OnButtonUp and remove
 * their mapping. The index is passed as each event's sender.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RENNOTIA.Town.RhythmGirl
{
    public class TouchControl : MonoBehaviour
    {
        public EventHandler OnButtonDown;
        public EventHandler OnButtonTouched;
        public EventHandler OnButtonUp;
        public Camera SceneCamera;
        /// <summary>
        /// Maps a touch's fingerId to the button index it began on. Entries are added on Began and
        /// removed on Ended or Canceled.
        /// </summary>
        private Dictionary<int, int> buttonDict = new Dictionary<int, int>();

        void Start()
        {
            Input.multiTouchEnabled = true;
        }

        void Update()
        {
            if (Input.touchCount > 0)
            {
                //Get Touch Postion
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.touches[i].phase == TouchPhase.Began)
                    {
                        Ray ray = SceneCamera.ScreenPointToRay(Input.touches[i].position);
                        RaycastHit hit;
                        // Begin rays reach 30 units. A name like "StringButton2" gives 2 and index
                        // 1. A name that leaves no parsable number gives 0 and is ignored.
                        Physics.Raycast(ray, out hit, 30);
                        if (hit.collider)
                        {
                            int buttonNumber;
                            int.TryParse(hit.transform.name.Replace("StringButton", string.Empty), out buttonNumber);
                            if (buttonNumber != 0)
                            {
                                int index = buttonNumber - 1;
                                SetButtonDict(Input.touches[i].fingerId, index);
                                if (OnButtonDown != null)
                                {
                                    OnButtonDown(index, EventArgs.Empty);
                                }
                            }
                        }
                    }
                    else if (Input.touches[i].phase == TouchPhase.Moved || Input.touches[i].phase == TouchPhase.Stationary)
                    {
                        // Hold rays reach 100 units, and any collider counts as a hit. The index
                        // sent is the one recorded when the finger began, not the one now under
                        // it, and it is -1 if the finger did not begin on a button.
                        Ray ray = SceneCamera.ScreenPointToRay(Input.touches[i].position);
                        RaycastHit hit;
                        Physics.Raycast(ray, out hit, 100);
                        if (hit.collider)
                        {
                            int index = GetButtonDict(Input.touches[i].fingerId);
                            if (OnButtonTouched != null)
                            {
                                OnButtonTouched(index, EventArgs.Empty);
                            }
                        }
                    }
                    else if (Input.touches[i].phase == TouchPhase.Ended)
                    {
                        // Fingers that never began on a button have no mapping and return -1, so
                        // they raise no OnButtonUp.
                        int index = GetButtonDict(Input.touches[i].fingerId);
                        if (index != -1)
                        {
                            if (OnButtonUp != null)
                            {
                                OnButtonUp(index, EventArgs.Empty);
                            }
                            RemoveButtonDict(Input.touches[i].fingerId);
                        }
                    }
                    else if (Input.touches[i].phase == TouchPhase.Canceled)
                    {
                        int index = GetButtonDict(Input.touches[i].fingerId);
                        if (index != -1)
                        {
                            if (OnButtonUp != null)
                            {
                                OnButtonUp(index, EventArgs.Empty);
                            }
                            RemoveButtonDict(Input.touches[i].fingerId);
                        }
                    }
                }
            }
        }

        private void SetButtonDict(int fingerId, int buttonIndex)
        {
            if (buttonDict.ContainsKey(fingerId))
            {
                buttonDict[fingerId] = buttonIndex;
            }
            else
            {
                buttonDict.Add(fingerId, buttonIndex);
            }
        }

        /// <summary>
        /// Returns -1 when the finger has no mapping.
        /// </summary>
        private int GetButtonDict(int fingerId)
        {
            if (buttonDict.ContainsKey(fingerId))
            {
                return buttonDict[fingerId];
            }
            return -1;
        }
        private void RemoveButtonDict(int fingerId)
        {
            if (buttonDict.ContainsKey(fingerId))
            {
                buttonDict.Remove(fingerId);
            }
        }

    }
}
