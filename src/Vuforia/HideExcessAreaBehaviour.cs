/*
 * Concrete, member-less form of HideExcessAreaAbstractBehaviour, so it can be added as a
 * component.
 */
using UnityEngine;

namespace Vuforia
{
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {
    }
}
