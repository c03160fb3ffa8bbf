    /*
     * Left = 0, Right = 1, Middle = 2, and None = 3 for no button.
     */
    namespace RTEditor;

    public enum MouseButton {
        Left,
        Right,
        Middle,
        None
    }
