/*
 * Concrete, member-less form of ImageTargetAbstractBehaviour, so it can be added as a component.
 */
using UnityEngine;

namespace Vuforia
{
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {
    }
}
