using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using MediaBrowserWS.Logging;
using MediaBrowserWS.Service.Enums;

namespace MediaBrowserWS.Service.Classes
{
    /// <summary>
    /// Sends one key, with optional modifiers, to the ehshell window in this process's session
    /// using SendInput.
    /// </summary>
    public class SendKey
    {
        private static System.Collections.Generic.Dictionary<SpecialKeys, ushort> _specialKeysDictionary;
        private static readonly object _specialKeysLockObj = new object();
        /// <summary>
        /// Built on first use. Windows maps to the left Windows key.
        /// </summary>
        private static System.Collections.Generic.Dictionary<SpecialKeys, ushort> SpecialKeysDictionary
        {
            get
            {
                // Locked so that no thread reads the table while another fills it.
                lock (_specialKeysLockObj)
                {
                    if (_specialKeysDictionary == null)
                    {
                        InitialiseSpecialKeyDictionary();
                    }
                }

                return _specialKeysDictionary;
            }
        }

        private static void InitialiseSpecialKeyDictionary()
        {
            _specialKeysDictionary = new System.Collections.Generic.Dictionary<SpecialKeys, ushort>();
            _specialKeysDictionary.Add(SpecialKeys.Alt, PinvokeMethods.VK_MENU);
            _specialKeysDictionary.Add(SpecialKeys.Control, PinvokeMethods.VK_CONTROL);
            _specialKeysDictionary.Add(SpecialKeys.Shift, PinvokeMethods.VK_SHIFT);
            _specialKeysDictionary.Add(SpecialKeys.Windows, PinvokeMethods.VK_LWIN);
        }

        private ushort key;
        private SpecialKeys specialKeys;

        public SendKey(ushort key, SpecialKeys specialKeys)
        {
            this.key = key;
            this.specialKeys = specialKeys;
        }

        public SendKey(ushort key)
        {
            this.key = key;
            this.specialKeys = SpecialKeys.None;
        }

        /// <summary>
        /// SendInput goes to whichever window has focus, so the window is brought forward first.
        /// This throws when no ehshell window is found or it cannot be focused. The INPUT layout
        /// differs by pointer size, so the struct variant follows IntPtr.Size.
        /// </summary>
        public void Execute()
        {
            // if we found the handle of our process
            if (!PinvokeMethods.SetForegroundWindow(GetWindowHandle()))
            {
                //invalid operation, we didn't find the handle of our process.
                throw new InvalidOperationException("Unable to find MediaCenter window.");
            }

            // if we're 64 bit then set the 64 bit INPUT structures
            if (IntPtr.Size == 8)
            {
                Send64Command();
            }
            // if we're 32 bit then set the 32 bit INPUT structures
            else if (IntPtr.Size == 4)
            {
                Send32Command();
            }
        }

        private void Send64Command()
        {
            //Create the INPUT structure
            PinvokeMethods.TOTALINPUT64 structInput64 = new PinvokeMethods.TOTALINPUT64();

            //It's a Keyboard event
            structInput64.type = PinvokeMethods.INPUT_KEYBOARD;
            structInput64.ki.wScan = 0;			//Not used
            structInput64.ki.time = 0;			//Let the system determine the timestamp
            structInput64.ki.dwFlags = 0;			//Not used, set it to zeros
            structInput64.ki.dwExtraInfo = IntPtr.Zero;	//Not used...,changed everytime

            //Press our modifier keys
            DoSpecial(SpecialKeys.Alt, ref structInput64);
            DoSpecial(SpecialKeys.Control, ref structInput64);
            DoSpecial(SpecialKeys.Shift, ref structInput64);
            DoSpecial(SpecialKeys.Windows, ref structInput64);

            //Execute press
            DoKey(key, ref structInput64);
            // From here dwFlags stays KEYEVENTF_KEYUP, and that is what makes the second DoSpecial
            // block release the modifiers. Keep the order: modifiers down, key down, key up,
            // modifiers up.
            structInput64.ki.dwFlags = PinvokeMethods.KEYEVENTF_KEYUP;
            //Execute depress
            DoKey(key, ref structInput64);

            //Depress our modifier keys
            DoSpecial(SpecialKeys.Alt, ref structInput64);
            DoSpecial(SpecialKeys.Control, ref structInput64);
            DoSpecial(SpecialKeys.Shift, ref structInput64);
            DoSpecial(SpecialKeys.Windows, ref structInput64);
        }

        private void Send32Command()
        {
            //Create the INPUT structure
            //NOTE: you need to set the size of the struct for SendInput to work.
            PinvokeMethods.TOTALINPUT structInput = new PinvokeMethods.TOTALINPUT();

            //It's a Keyboard event
            structInput.type = PinvokeMethods.INPUT_KEYBOARD;
            structInput.ki.wScan = 0;			//Not used
            structInput.ki.time = 0;			//Let the system determine the timestamp
            structInput.ki.dwFlags = 0;			//Not used, set it to zeros
            structInput.ki.dwExtraInfo = IntPtr.Zero;	//Not used...,changed everytime

            //Press our modifier keys
            DoSpecial(SpecialKeys.Alt, ref structInput);
            DoSpecial(SpecialKeys.Control, ref structInput);
            DoSpecial(SpecialKeys.Shift, ref structInput);
            DoSpecial(SpecialKeys.Windows, ref structInput);

            //Execute press
            DoKey(key, ref structInput);
            // dwFlags stays KEYEVENTF_KEYUP from here on, so the DoSpecial calls below release the
            // modifiers.
            structInput.ki.dwFlags = PinvokeMethods.KEYEVENTF_KEYUP;
            //Execute depress
            DoKey(key, ref structInput);

            //Depress our modifier keys
            DoSpecial(SpecialKeys.Alt, ref structInput);
            DoSpecial(SpecialKeys.Control, ref structInput);
            DoSpecial(SpecialKeys.Shift, ref structInput);
            DoSpecial(SpecialKeys.Windows, ref structInput);

        }

        #region Send Key Methods

        private void DoSpecial(SpecialKeys specialKeys, ref PinvokeMethods.TOTALINPUT structInput)
        {
            if (IsActiveSpecialKey(specialKeys))
            {
                DoKey(SpecialKeysDictionary[specialKeys], ref structInput);
            }
        }

        private void DoSpecial(SpecialKeys specialKeys, ref PinvokeMethods.TOTALINPUT64 structInput)
        {
            if (IsActiveSpecialKey(specialKeys))
            {
                DoKey(SpecialKeysDictionary[specialKeys], ref structInput);
            }
        }

        private bool IsActiveSpecialKey(SpecialKeys key)
        {
            // True only when every bit of key is set in the requested flags.
            return (specialKeys & key) == key;
        }

        /// <summary>
        /// SendInput returns how many events it inserted. Anything but 1 is logged rather than
        /// thrown, and the remaining presses and releases still run.
        /// </summary>
        private void DoKey(ushort key, ref PinvokeMethods.TOTALINPUT structInput)
        {
            //Virtual Keycode (0 - 65535)
            structInput.ki.wVk = key;

            //Actually do an event
            uint eventsInserted = PinvokeMethods.SendInput(1, ref structInput, Marshal.SizeOf(structInput));

            //If eventsInserted is not 1 then SendInput failed
            if (eventsInserted != 1)
            {
                Logger.Instance.LogMessage("Error sending key; ERROR: {0}", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message);
            }

        }

        private void DoKey(ushort key, ref PinvokeMethods.TOTALINPUT64 structInput)
        {
            //Virtual Keycode (0 - 65535)
            structInput.ki.wVk = key;

            //Actually do an event
            uint eventsInserted = PinvokeMethods.SendInput(1, ref structInput, Marshal.SizeOf(structInput));

            //If eventsInserted is not 1 then SendInput failed
            if (eventsInserted != 1)
            {
                // log the error
                Logger.Instance.LogMessage("Error sending key; ERROR: {0}", new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message);
            }
        }

        #endregion

        /// <summary>
        /// Takes the ehshell process in this process's session, so another user's session is not
        /// targeted. If several match, the last one wins, and the result is IntPtr.Zero when none
        /// is found. Each Process is disposed after its check.
        /// </summary>
        private static IntPtr GetWindowHandle()
        {
            IntPtr processHandle = IntPtr.Zero;
            int currentSession;
            using (var currentProcess = Process.GetCurrentProcess())
            {
                currentSession = currentProcess.SessionId;
            }
            foreach (var process in Process.GetProcessesByName("ehshell"))
            {
                if (process.SessionId == currentSession)
                {
                    processHandle = process.MainWindowHandle;
                }
                process.Dispose();
            }
            return processHandle;
        }
    }

}
