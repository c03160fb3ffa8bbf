    namespace RTEditor;

    /// <summary>
    /// Enumerates the different types of 2D colliders an object can have.
    /// </summary>
    public enum ObjectCollider2DType {
        /// <summary>
        /// The collider is a 2D box collider.
        /// </summary>
        Box,

        /// <summary>
        /// The collider is a 2D circle collider.
        /// </summary>
        Circle,

        /// <summary>
        /// The collider is a 2D polygon collider.
        /// </summary>
        Polygon
    }
