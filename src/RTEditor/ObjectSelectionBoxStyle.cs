    namespace RTEditor;

    /// <summary>
    /// Enumerates the different styles under which the selection boxes of scene objects can appear.
    /// </summary>
    public enum ObjectSelectionBoxStyle
    {
        /// <summary>
        /// Corner lines connecting the 8 corner points of the box are drawn.
        /// </summary>
        CornerLines,

        /// <summary>
        /// The entire box is drawn as a wire-frame box.
        /// </summary>
        WireBox
    }
