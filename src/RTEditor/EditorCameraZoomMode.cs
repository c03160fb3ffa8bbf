    /*
     * Editor camera zooming is either Standard = 0 or Smooth = 1.
     */
    namespace RTEditor;

    public enum EditorCameraZoomMode {
        Standard,
        Smooth,
    }
