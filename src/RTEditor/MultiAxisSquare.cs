    /*
     * Axis pairs XY = 0, XZ = 1, YZ = 2, or None = 3.
     */
    namespace RTEditor;

    public enum MultiAxisSquare
    {
        XY,
        XZ,
        YZ,
        None
    }
