    /*
     * Outcome of testing a box against a plane: in front, behind, crossing, or on it.
     */
    namespace RTEditor;

    public enum BoxPlaneClassificationResult {
        InFront,
        Behind,
        Spanning,
        OnPlane
    }
