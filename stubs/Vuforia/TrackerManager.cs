// Stand-in for Vuforia's TrackerManager, ObjectTracker and StateManager: one ObjectTracker, there while the AR camera
// runs, holding the datasets made with it; the StateManager lists the live trackables of its active datasets.
// Stopping the tracker loses the found targets on the next frame, as the camera then reports none.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public class TrackerManager
    {
        private static readonly TrackerManager _instance = new TrackerManager();
        private readonly ObjectTracker _objectTracker = new ObjectTracker();
        private readonly StateManager _stateManager = new StateManager();

        public static TrackerManager Instance { get { return _instance; } }

        /// <summary>The tracker, or null before the AR camera runs.</summary>
        public T GetTracker<T>() where T : Tracker
        {
            return VuforiaARController.Instance.IsRunning ? _objectTracker as T : null;
        }

        public StateManager GetStateManager() { return _stateManager; }

        internal ObjectTracker ObjectTracker { get { return _objectTracker; } }

        /// <summary>The AR camera is gone: the tracker stops and forgets its datasets.</summary>
        internal void Clear()
        {
            _objectTracker.IsActive = false;
            _objectTracker.DataSets.Clear();
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; internal set; }
        public virtual bool Start() { IsActive = true; return true; }
        public virtual void Stop() { IsActive = false; }
    }

    public class ObjectTracker : Tracker
    {
        internal readonly List<DataSet> DataSets = new List<DataSet>();

        public DataSet CreateDataSet() { return new DataSet(); }

        /// <summary>Makes the live target objects of a loaded dataset; false for one that did not load.</summary>
        public bool ActivateDataSet(DataSet dataSet)
        {
            if (dataSet == null || !dataSet.Loaded) return false;
            if (!DataSets.Contains(dataSet))
            {
                dataSet.CreateBehaviours();
                DataSets.Add(dataSet);
            }
            return true;
        }

        public override void Stop()
        {
            base.Stop();
            Engine.NextFrame(() =>
            {
                if (IsActive) return;
                foreach (var behaviour in TrackerManager.Instance.GetStateManager().GetTrackableBehaviours()) behaviour.Lose();
            });
        }
    }

    public class StateManager
    {
        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours()
        {
            return TrackerManager.Instance.ObjectTracker.DataSets.SelectMany(d => d.Behaviours).Where(b => b != null).ToList();
        }
    }
}
