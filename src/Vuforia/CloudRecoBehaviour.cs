/*
 * Concrete, member-less form of CloudRecoAbstractBehaviour, so it can be added as a component.
 */
using UnityEngine;

namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    }
}
