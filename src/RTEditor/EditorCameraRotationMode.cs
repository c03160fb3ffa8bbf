    /*
     * Editor camera rotation is either LookAround = 0 or Orbit = 1.
     */
    namespace RTEditor;

    public enum EditorCameraRotationMode {
        LookAround,
        Orbit,
    }
