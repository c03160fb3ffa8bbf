    /*
     * Center takes 0, so each corner sits one above its BoxFaceCornerPoint value.
     */
    namespace RTEditor;

    public enum BoxFacePoint
    {
        Center,
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft
    }
