/*
 * At start, gives each clip in this object's Animator controller whose name contains "show", in
 * any letter case, an animation event calling EndEvent at the clip's last moment with the clip
 * name as argument. When such a clip plays to its end, EndEvent raises OnEndShow. SixGodDefines
 * holds the game-state enum.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.GameSixAncestors
{
    public class SixGodAnimator : MonoBehaviour
    {
        RuntimeAnimatorController animatorController;
        public EventHandler OnEndShow;

        // Use this for initialization
        void Start()
        {
            var animator = GetComponent<Animator>();

            animatorController = animator.runtimeAnimatorController;
            var clips = animatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].name.ToLower().Contains("show"))
                {
                    var clip = clips[i];
                    var endEvent = new AnimationEvent();
                    endEvent.functionName = "EndEvent";
                    endEvent.stringParameter = clips[i].name;
                    // Time equals the clip length, so the event fires as the clip finishes, e.g.
                    // at 2.5 s for a 2.5 s clip.
                    endEvent.time = clips[i].length;

                    // Clips belong to the controller asset and may be shared, so an existing
                    // EndEvent means the clip is already set up and adding another would fire it
                    // twice.
                    bool isAdd = true;

                    for (int j = 0; j < clip.events.Length; j++)
                    {
                        if (clip.events[j].functionName == "EndEvent")
                        {
                            isAdd = false;
                        }
                    }

                    if(isAdd)
                    {
                        Debug.Log("Add End:"+ clips[i].name);
                        clips[i].AddEvent(endEvent);
                    }
                }
            }
        }

        void EndEvent(string clipName)
        {
            Debug.Log(clipName);
            if (OnEndShow != null)
            {
                // The sender is this transform, not the component.
                OnEndShow(transform, EventArgs.Empty);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

    public class SixGodDefines
    {
        public enum GameState
        {
            // 无状态
            None,
            // 游戏准备中
            Prepare,
            // 游戏开始
            Start,
            // 显示提示
            ShowTips,
            // 准备扫描
            PrepareScan,
            // 开始扫描
            StartScan,
            // 暂停扫描
            PauseScan,
            // 继续扫描
            ContinueScan,
            // 显示结束提示
            ShowEndTips,
            // 游戏结束
            Finished,
        }
    }
}
