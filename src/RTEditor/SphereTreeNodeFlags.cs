    using System;

    namespace RTEditor;

    /// <summary>
    /// Enumerates the different flags a sphere having a node in a sphere-tree may have.
    /// </summary>
    [Flags]
    public enum SphereTreeNodeFlags {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// The sphere does not have a parent.
        /// </summary>
        Root = 1,

        /// <summary>
        /// This is its own bit, so it combines with Root and the others; for example, Root |
        /// SuperSphere is 3.
        /// </summary>
        SuperSphere = 2,

        /// <summary>
        /// The sphere does not have any children.
        /// </summary>
        Terminal = 4,

        /// <summary>
        /// The sphere needs to re-compute its radius.
        /// </summary>
        MustRecompute = 8,

        /// <summary>
        /// The sphere needs to inform all its parents about the new size of its radius.
        /// </summary>
        MustIntegrate = 16
    }
