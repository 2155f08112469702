// Stand-in for the UI Extensions UILineRenderer: a UI graphic holding the line's points and thickness
// as plain state (nothing is drawn).
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] Vector2[] m_points = new Vector2[0];
        [SerializeField] float lineThickness = 2f;

        public Vector2[] Points
        {
            get { return m_points; }
            set { m_points = value ?? new Vector2[0]; }
        }

        public float LineThickness
        {
            get { return lineThickness; }
            set { lineThickness = value; }
        }

    }
}
