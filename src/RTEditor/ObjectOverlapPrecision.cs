    namespace RTEditor;

    /// <summary>
    /// Enumerates the possible preciseness for the calculation of overlaps between scene objects and geometric primitives.
    /// </summary>
    public enum ObjectOverlapPrecision {
        /// <summary>
        /// The world space bounding boxes of the scene objects along with the box colliders of the scene objects are used to perform the overlap tests.
        /// </summary>
        ObjectBox ,
    }
