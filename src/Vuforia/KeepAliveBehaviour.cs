namespace Vuforia
{
    // We need a run time component to keep render to texture
    // cameras alive. When a behaviour has render to texture cameras
    // assigned it registers itself with this script. When no render
    // to texture behaviours are active this script will deactivate
    // itself so it doesn't waste Awake()/Update() cycles.
    [UnityEngine.RequireComponent(typeof(VuforiaBehaviour))]
    public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
    {
    }
}
