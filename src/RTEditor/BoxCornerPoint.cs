    /*
     * Eight box corners: front face 0–3, back face 4–7, each ordered top-left, top-right,
     * bottom-right, bottom-left.
     */
    namespace RTEditor;

    public enum BoxCornerPoint
    {
        FrontTopLeft,
        FrontTopRight,
        FrontBottomRight,
        FrontBottomLeft,
        BackTopLeft,
        BackTopRight,
        BackBottomRight,
        BackBottomLeft
    }
