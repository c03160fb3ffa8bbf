    /*
     * Six box faces, Front = 0 through Right = 5, with opposite faces adjacent.
     */
    namespace RTEditor;

    public enum BoxFace
    {
        Front,
        Back,
        Top,
        Bottom,
        Left,
        Right
    }
