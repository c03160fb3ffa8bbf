    /*
     * Four corners of one box face, in the per-face order BoxCornerPoint uses.
     */
    namespace RTEditor;

    public enum BoxFaceCornerPoint {
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft
    }
