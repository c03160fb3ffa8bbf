    namespace RTEditor;

    /// <summary>
    /// Enumerates the different ways of locating the pivot of a transform gizmo.
    /// </summary>
    public enum TransformPivotPoint {
        /// <summary>
        /// The currently selected object--you can also think of it as the currently active object--is the gizmo's pivot.
        /// </summary>
        MeshPivot,

        /// <summary>
        /// The gizmo's center point is the pivot. Have in mind that this is not a real center of mass. Instead, it is calculated by taken the mean position of all selected objects.
        /// </summary>
        Center
    }
