/*
 * Stand-in for the Vuforia AR camera's library, a host that no registry serves and that does not run
 * here: the members that the scripts of src/Vuforia call. There is no camera: the host plays the
 * tracker by calling OnTrackerUpdate on a target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        private Status status = Status.NOT_FOUND;

        public string TrackableName => gameObject.name;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        // The tracker's call: sets the new status and tells every registered handler the old and the new.
        public void OnTrackerUpdate(Status newStatus)
        {
            var previous = status;
            status = newStatus;
            foreach (var handler in handlers.ToArray())
                handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class ImageTarget
    {
        public string Name { get; internal set; }
    }

    public abstract class ImageTargetAbstractBehaviour : TrackableBehaviour
    {
        public ImageTarget ImageTarget => new ImageTarget { Name = TrackableName };
    }

    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
    public abstract class CylinderTargetAbstractBehaviour : MonoBehaviour { }
    public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour { }
    public abstract class KeepAliveAbstractBehaviour : MonoBehaviour { }
    public abstract class MarkerAbstractBehaviour : MonoBehaviour { }
    public class VuforiaBehaviour : MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Method)]
    public class FactorySetter : Attribute { }

    public class BehaviourComponentFactory
    {
        public static BehaviourComponentFactory Instance { get; set; }
    }

    public class VuforiaBehaviourComponentFactory : BehaviourComponentFactory { }
}
