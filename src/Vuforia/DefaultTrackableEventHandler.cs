/*
 * Receives Vuforia tracking changes for one image target and reports them to the object tagged
 * SceneManager, which must carry MenuHandler and Tracking. A found target is shown and recorded
 * only while MenuHandler.enableAR is true. A lost target is always hidden and clears isTracking.
 * Every target writes to the same Tracking component, so isTracking and TargetID reflect whichever
 * target changed last.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// 
    /// Changes made to this file could be overwritten when upgrading the Vuforia version.
    /// When implementing custom event handler behavior, consider inheriting from this class instead.
    /// </summary>
    public class DefaultTrackableEventHandler : MonoBehaviour,
                                                ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES

        private TrackableBehaviour mTrackableBehaviour;
		private GameObject sceneManager, target;
        #endregion // PRIVATE_MEMBER_VARIABLES

        #region UNTIY_MONOBEHAVIOUR_METHODS

        void Start()
        {	
			// Initialization.
			sceneManager = GameObject.FindGameObjectWithTag("SceneManager");
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            
            // Registration happens only when a TrackableBehaviour is on this object; without one,
            // no state changes arrive.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }
        
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS



        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                                        TrackableBehaviour.Status previousStatus,
                                        TrackableBehaviour.Status newStatus)
        {
			// Detected, tracked and extended tracked all count as found; every other status goes
			// to the lost branch.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
				
				if (sceneManager.GetComponent<MenuHandler>().enableAR) {			// If enableAR flag in MenuHandler is true.
					OnTrackingFound();											// Tracking status changes.
					sceneManager.GetComponent<Tracking>().isTracking = true;
					// TargetID comes from the ImageTargetBehaviour's target name, so this object
					// must carry one.
					sceneManager.GetComponent<Tracking>().getTargetID(
								GetComponent<ImageTargetBehaviour>().ImageTarget.Name);	// Tracking the target ID now in camera.
				}
				else {
					// With AR off, renderers and colliders are left as they were and only the flag
					// is cleared.
					sceneManager.GetComponent<Tracking>().isTracking = false;
				}
			}
			else {
				OnTrackingLost();
				sceneManager.GetComponent<Tracking>().isTracking = false;
			}
        }

        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS

        private void OnTrackingFound()
        {
            // Passing true includes inactive children, so content under disabled child objects is
            // switched too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
                component.enabled = true;

            // Enable colliders:
            foreach (Collider component in colliderComponents)
                component.enabled = true;

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }


        private void OnTrackingLost()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
                component.enabled = false;

            // Disable colliders:
            foreach (Collider component in colliderComponents)
                component.enabled = false;

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }

        #endregion // PRIVATE_METHODS
    }
}
