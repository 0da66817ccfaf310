namespace LabelDesigner.Infrastructure
{
    /// <summary>
    /// What the current user's shop has, as the caller sets it.
    /// </summary>
    public class LabelXUserContext
    {
        private static readonly LabelXUserContext _current = new LabelXUserContext();

        /// <summary>
        /// The context of the current user.
        /// </summary>
        public static LabelXUserContext Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Whether items carry a self code; false until the caller sets it.
        /// </summary>
        public bool HasSelfCode { set; get; }
    }
}
