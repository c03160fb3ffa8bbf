    namespace RTEditor;

    /// <summary>
    /// Enumerates flags that can be used to restrict scene objects that are hit by the mouse cursor during a mouse object pick operation.
    /// Multiple flags can be combined using bitwise operators.
    /// </summary>
    [System.Flags]
    public enum MouseCursorObjectPickFlags {
        /// <summary>
        /// No restrictions. Any scene object can be hit by the mouse cursor during a mouse object pick operation.
        /// </summary>
        None = 0,

        /// <summary>
        /// Only scene objects that have a box collider component can be hit during a mouse object pick operation.
        /// </summary>
        ObjectBox = 1,

        /// <summary>
        /// Only scene objects that have a mesh renderer component can be hit during a mouse object pick operation.
        /// </summary>
        ObjectMesh = 2,

        /// <summary>
        /// Only scene objects that have a sprite renderer component can be hit during a mouse object pick operation.
        /// </summary>
        ObjectSprite = 4,

        /// <summary>
        /// Only the terrain can be hit during a mouse object pick operation.
        /// </summary>
        ObjectTerrain = 8
    }
