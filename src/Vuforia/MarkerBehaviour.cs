/*
 * Concrete, member-less form of MarkerAbstractBehaviour, so it can be added as a component.
 */
namespace Vuforia
{
    public class MarkerBehaviour : MarkerAbstractBehaviour
    {
    }
}
