    /*
     * Gizmo axes X, Y, Z, plus None = 3; the zero default is X.
     */
    namespace RTEditor;

    public enum GizmoAxis
    {
        X,
        Y,
        Z,
        None
    }
