    /*
     * Four gizmo kinds, Translation = 0 through VolumeScale = 3, in declaration order.
     */
    namespace RTEditor;

    public enum GizmoType
    {
        Translation,
        Rotation,
        Scale,
        VolumeScale
    }
