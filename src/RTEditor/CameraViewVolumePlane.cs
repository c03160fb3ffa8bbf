    /*
     * Six view volume planes: Left, Right, Bottom, Top as 0–3, then Near = 4, Far = 5.
     */
    namespace RTEditor;

    public enum CameraViewVolumePlane
    {
        Left,
        Right,
        Bottom,
        Top,
        Near,
        Far
    }
