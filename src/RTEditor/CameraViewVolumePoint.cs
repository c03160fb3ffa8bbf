    namespace RTEditor;

    /// <summary>
    /// Eight view volume corners: near plane 0–3, far plane 4–7, each ordered top-left, top-right,
    /// bottom-right, bottom-left.
    /// </summary>
    public enum CameraViewVolumePoint
    {
        TopLeftOnNearPlane,
        TopRightOnNearPlane,
        BottomRightOnNearPlane,
        BottomLeftOnNearPlane,
        TopLeftOnFarPlane,
        TopRightOnFarPlane,
        BottomRightOnFarPlane,
        BottomLeftOnFarPlane
    }
