using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This class extends CylinderTargetAbstractBehaviour,
    /// which allows the cylinder target to show up in the Editor
    /// along the virtual buttons for easy configuration.
    /// </summary>
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    }
}
