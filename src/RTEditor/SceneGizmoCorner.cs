    /*
     * Four corners, 0–3, ordered top-left, top-right, bottom-right, bottom-left.
     */
    namespace RTEditor;

    public enum SceneGizmoCorner
    {
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
    }
