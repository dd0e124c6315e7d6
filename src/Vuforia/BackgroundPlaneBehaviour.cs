/*
 * Concrete, member-less form of BackgroundPlaneAbstractBehaviour, so it can be added as a
 * component.
 */
using UnityEngine;

namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
