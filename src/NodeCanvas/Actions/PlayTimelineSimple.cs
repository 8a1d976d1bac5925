/*
 * NodeCanvas action that sets up the agent's PlayableDirector from its fields and plays
 * TargetTimeline. It either finishes on the first update or waits out the timeline's duration.
 */
using NodeCanvas.Framework;
using UnityEngine.Playables;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.NodeCanvas.Actions
{
	[Category("Timeline")]
	public class PlayTimelineSimple : ActionTask<PlayableDirector>
	{
		[RequiredField]
		public BBParameter<PlayableAsset> TargetTimeline;
		public DirectorUpdateMode TimeUpdateMode;
		public DirectorWrapMode WrapMode;
		public float InitialTime;
		public bool WaitUntilFinish;

		protected override string OnInit()
		{
			return null;
		}

		protected override void OnExecute()
		{
			agent.playableAsset = TargetTimeline.value;
			agent.extrapolationMode = WrapMode;
			agent.timeUpdateMode = TimeUpdateMode;
			agent.initialTime = InitialTime;
			agent.Play();
		}

		protected override void OnUpdate()
		{
			if (WaitUntilFinish)
			{
				// elapsedTime counts from the start of the action, and duration is the whole asset
				// length whatever InitialTime is: a 3 s timeline ends the action after 3 s.
				if (elapsedTime >= agent.playableAsset.duration)
				{
					EndAction();
				}
			}
			else
			{
				EndAction();
			}
		}

		protected override void OnStop()
		{
		}

		protected override void OnPause()
		{
		}
	}
}
