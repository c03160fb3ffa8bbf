    /*
     * Cube = 0, then a positive and a negative entry per axis, 1–6.
     */
    namespace RTEditor;

    public enum SceneGizmoComponent {
        Cube,
        PositiveX,
        NegativeX,
        PositiveY,
        NegativeY,
        PositiveZ,
        NegativeZ
    }
