/*
 * Declares the Win32 calls and structures used to inject synthetic keyboard or mouse input and to
 * bring a window to the front. Two SendInput overloads take one of two layouts of the Windows
 * INPUT structure: the type field sits at offset 0, and the keyboard and mouse members overlap in
 * a union placed at offset 4 or offset 8. The keyboard constants fill the type and dwFlags fields,
 * and the VK_ constants are the virtual-key codes of the modifier keys.
 */
using System.Runtime.InteropServices;
namespace MediaBrowserWS.Service.Classes {

    internal static class PinvokeMethods {

        /// <summary>
        /// Passing one structure by ref means nInputs should be 1 and cbSize the size of that
        /// structure; the return value is the count of events inserted, where 0 means failure and
        /// SetLastError lets Marshal.GetLastWin32Error read the reason.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint SendInput(uint nInputs, ref TOTALINPUT pInputs, int cbSize);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint SendInput(uint nInputs, ref TOTALINPUT64 pInputs, int cbSize);

        /// <summary>
        /// Written to the type field, this tells Windows to read the union as the keyboard member.
        /// </summary>
        public const int INPUT_KEYBOARD = 1;
        /// <summary>
        /// Without this bit in dwFlags the event is a key press, so each press needs a matching
        /// event carrying this flag.
        /// </summary>
        public const uint KEYEVENTF_KEYUP = 2;

        // Virtual-key codes of the modifier keys.
        public const ushort VK_SHIFT = 0x10;
        public const ushort VK_CONTROL = 0x11;
        public const ushort VK_MENU = 0x12;
        public const ushort VK_LWIN = 0x5B;
        
        [StructLayout(LayoutKind.Explicit)]
        public struct TOTALINPUT {
            [FieldOffset(0)]
            public uint type;
            [FieldOffset(4)]
            public MBMOUSEINPUT mi;
            [FieldOffset(4)]
            public MBKEYBDINPUT ki;
        }

        // Use this struct for 64bit
        [StructLayout(LayoutKind.Explicit)]
        public struct TOTALINPUT64 {
            [FieldOffset(0)]
            public uint type;
            [FieldOffset(8)]
            public MBMOUSEINPUT mi;
            [FieldOffset(8)]
            public MBKEYBDINPUT ki;
        }

        /// <summary>
        /// Default sequential layout keeps these fields in the native KEYBDINPUT order.
        /// </summary>
        public struct MBKEYBDINPUT {
            public ushort wVk;
            public ushort wScan;
            public uint dwFlags;
            public uint time;
            public System.IntPtr dwExtraInfo;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct MBMOUSEINPUT {
            [FieldOffset(0)]
            public System.IntPtr dx;
            [FieldOffset(4)]
            public System.IntPtr dy;
            [FieldOffset(8)]
            public System.IntPtr mouseData;
            [FieldOffset(12)]
            public System.IntPtr dwFlags;
            [FieldOffset(16)]
            public System.IntPtr time;
            [FieldOffset(20)]
            public System.IntPtr dwExtraInfo;
        }
        /// <summary>
        /// SendInput delivers events to whichever window has focus, so this call is what directs
        /// the keystrokes at a particular window.
        /// </summary>
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(System.IntPtr hWnd);    
    }
}
