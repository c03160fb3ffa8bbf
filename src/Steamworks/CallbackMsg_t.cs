    /*
     * Sequential layout packed to 8 bytes lets this struct match a native callback message in
     * memory.
     */
    using System;
    using System.Runtime.InteropServices;

    namespace Steamworks
    {
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct CallbackMsg_t
        {
            public int m_hSteamUser;

            public int m_iCallback;

            /// <summary>
            /// Pointer-sized, so the struct's total size depends on process bitness.
            /// </summary>
            public IntPtr m_pubParam;

            public int m_cubParam;
        }
    }
