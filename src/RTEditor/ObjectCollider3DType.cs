    namespace RTEditor;

    /// <summary>
    /// Box = 0, Sphere = 1, Capsule = 2, MeshCollider = 3. Unlike the 2D set, this one has Sphere
    /// and Capsule instead of Circle and Polygon.
    /// </summary>
    public enum ObjectCollider3DType {
        /// <summary>
        /// The collider is a 3D box collider.
        /// </summary>
        Box,

        /// <summary>
        /// The collider is a 3D sphere collider.
        /// </summary>
        Sphere,

        /// <summary>
        /// The collider is a 3D capsule collider.
        /// </summary>
        Capsule,

        /// <summary>
        /// The collider is a 3D mesh collider.
        /// </summary>
        MeshCollider
    }
