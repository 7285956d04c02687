namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Accordion performs toggle-driven animation.
    /// </summary>
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        /// <summary>
        /// Desired transition.
        /// </summary>
        [SerializeField] private Transition m_Transition;

        /// <summary>
        /// Transition duration.
        /// </summary>
        [SerializeField] private float m_TransitionDuration = 0.3f;

        /// <summary>
        /// Desired transition.
        /// </summary>
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

        /// <summary>
        /// The transition duration.
        /// </summary>
        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }

        /// <summary>
        /// Transition type.
        /// </summary>
        public enum Transition
        {
            /// <summary>
            /// Instant transition.
            /// </summary>
            Instant,

            /// <summary>
            /// Tween-driven transition.
            /// </summary>
            Tween
        }
    }
}
