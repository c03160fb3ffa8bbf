    /*
     * Three axes, X = 0, Y = 1, Z = 2, with no None member.
     */
    namespace RTEditor;

    public enum Axis {
        X,
        Y,
        Z,
    }
