    /*
     * Editor camera focus moves at constant speed, smoothly, or instantly: values 0–2.
     */
    namespace RTEditor;

    public enum EditorCameraFocusMode {
        ConstantSpeed,
        Smooth,
        Instant
    }
