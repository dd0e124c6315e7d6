/*
 * Stand-in for Unity's UI library (UnityEngine.UI): only the Image that the scripts of src/ set.
 * Nothing is drawn.
 */
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }
}
