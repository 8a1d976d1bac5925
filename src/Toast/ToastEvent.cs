/*
 * Event names for the toast state machine, where each value is the same text as its constant's
 * name. The names must match the events used by the machine's graph. ToastController sends
 * ShowTipEvent, GameEndedEvent, RestartEvent and ResetEvent itself.
 */
using System;

namespace RENNOTIA.Town.Toast
{
	public class ToastEvent
	{
		
		public const string EpisodeEvent="EpisodeEvent";
		public const string ShowTipEvent="ShowTipEvent";
		public const string WalkTowardsEvent="WalkTowardsEvent";
        //100人露头       
        public const string TalkEvent="TalkEvent"; 
        //数人头
        public const string CheckCountEvent="CheckCountEvent"; 
        //群演
        public const string MassesDanceEvent="MassesDanceEvent"; 
        //user
        public const string LeadDanceEvent="LeadDanceEvent";
        //倒出 动画
        public const string LeadTowardsEvent="LeadTowardsEvent";
        //聊天 动画+Action
        public const string LeadTalkEvent="LeadTalkEvent";
        //女 播放
        public const string FemaleTalkEvent="FemaleTalkEvent";
        //杯子闪烁
        public const string CupTweenEvent="CupTweenEvent";
        //欢迎
        public const string LeadWelcomeEvent="LeadWelcomeEvent";
        //X人演欢迎。
        public const string GameEndedEvent="GameEndedEvent";
		//重玩
		public const string RestartEvent="RestartEvent";
		//重置
		public const string ResetEvent="ResetEvent";
	}
}
