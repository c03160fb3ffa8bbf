    /*
     * Message kinds: gizmo transforms, their undo or redo, and vertex snapping on or off.
     */
    namespace RTEditor;

    public enum MessageType
    {
        GizmoTransformedObjects,
        GizmoTransformOperationWasUndone,
        GizmoTransformOperationWasRedone,
        VertexSnappingEnabled,
        VertexSnappingDisabled
    }
