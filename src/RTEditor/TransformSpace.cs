    namespace RTEditor;

    /// <summary>
    /// Enumerates the possible transform spaces that can be used with transform gizmos.
    /// </summary>
    public enum TransformSpace
    {
        /// <summary>
        /// Object transforms are carried-out relative to the local coordinate system of the object.
        /// </summary>
        Local,

        /// <summary>
        /// Object transforms are carried-out relative to the global coordinate system of the scene..
        /// </summary>
        Global
    }
