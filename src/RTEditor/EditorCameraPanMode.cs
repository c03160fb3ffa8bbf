    /*
     * Editor camera panning is either Standard = 0 or Smooth = 1.
     */
    namespace RTEditor;

    public enum EditorCameraPanMode {
        Standard,
        Smooth
    }
