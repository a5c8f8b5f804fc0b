/*
 * Turns remote-control commands into keyboard shortcuts. A static map from CommandTypes to
 * SendKey, each a virtual-key code with optional Control and Shift modifiers, is built lazily on
 * first use. SendCommand looks the command up, calls Execute on the match and reports whether it
 * did.
 */
using System;
using System.Collections.Generic;
using MediaBrowserWS.Code;
using MediaBrowserWS.Service;
using MediaBrowserWS.Service.Enums;
using MediaBrowserWS.Logging;


namespace MediaBrowserWS.Service.Classes
{
    public static class SendKeyCommander
    {
        /// <summary>
        /// Values are standard Windows virtual-key codes, e.g. 13 is Enter and 96 to 105 are the
        /// numeric keypad digits.
        /// </summary>
        private enum VirtualKeys : ushort
        {
            Back = 8,
            Return = 13,
            Escape = 27,
            Left = 37,
            Up = 38,
            Right = 39,
            Down = 40,
            D3 = 51,
            A = 65,
            B = 66,
            C = 67,
            D = 68,
            F = 70,
            M = 77,
            P = 80,
            R = 82,
            S = 83,
            U = 85,
            Z = 90,
            NumPad0 = 96,
            NumPad1 = 97,
            NumPad2 = 98,
            NumPad3 = 99,
            NumPad4 = 100,
            NumPad5 = 101,
            NumPad6 = 102,
            NumPad7 = 103,
            NumPad8 = 104,
            NumPad9 = 105,
            Oemplus = 187,
            OemMinus = 189
        }

        /// <summary>
        /// Null until the first read of Keys fills it; after that it is only read.
        /// </summary>
        private static Dictionary<CommandTypes, SendKey> _keys = null;
        private static readonly object _keysLockObj = new object();
        private static Dictionary<CommandTypes, SendKey> Keys
        {
            get
            {
                // Locked so that no thread reads the map while another fills it.
                lock (_keysLockObj)
                {
                    // A second caller that waited on the lock finds the map already set and skips
                    // Initialise, so the map is built once.
                    if (_keys == null)
                    {
                        Initialise();
                    }
                }
                return _keys;
            }
        }

        /// <summary>
        /// Called only from Keys, under the lock. Dictionary.Add throws on a repeated command, so
        /// each CommandTypes value may appear once. The map holds 34 entries, and commands not
        /// listed here have no shortcut.
        /// </summary>
        private static void Initialise()
        {
            // Assigned before it is filled, which other threads cannot observe because they wait
            // on the lock until this returns.
            _keys = new Dictionary<CommandTypes, SendKey>();
            // Record, like most media commands, holds Control. The arrows, Enter, Backspace,
            // Escape and the keypad digits are sent without modifiers.
            _keys.Add(CommandTypes.Record, new SendKey((ushort)VirtualKeys.R, SpecialKeys.Control));

            //Navigation
            _keys.Add(CommandTypes.Left, new SendKey((ushort)VirtualKeys.Left));
            _keys.Add(CommandTypes.Up, new SendKey((ushort)VirtualKeys.Up));
            _keys.Add(CommandTypes.Right, new SendKey((ushort)VirtualKeys.Right));
            _keys.Add(CommandTypes.Down, new SendKey((ushort)VirtualKeys.Down));
            _keys.Add(CommandTypes.Ok, new SendKey((ushort)VirtualKeys.Return));
            _keys.Add(CommandTypes.Back, new SendKey((ushort)VirtualKeys.Back));
            _keys.Add(CommandTypes.Info, new SendKey((ushort)VirtualKeys.D, SpecialKeys.Control));

            //Controllers (MCE Remote and Buttons)
            _keys.Add(CommandTypes.ChannelUp, new SendKey((ushort)VirtualKeys.Oemplus, SpecialKeys.Control));
            _keys.Add(CommandTypes.ChannelDown, new SendKey((ushort)VirtualKeys.OemMinus, SpecialKeys.Control));
            _keys.Add(CommandTypes.DvdMenu, new SendKey((ushort)VirtualKeys.M, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.DvdAudio, new SendKey((ushort)VirtualKeys.A, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.DvdSubtitle, new SendKey((ushort)VirtualKeys.U, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.Cc, new SendKey((ushort)VirtualKeys.C, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.Pause, new SendKey((ushort)VirtualKeys.P, SpecialKeys.Control));
            // Pause and Play share the P key and differ only by Shift. SkipBack and Rewind pair
            // the same way on B, and SkipForward and FastForward on F.
            _keys.Add(CommandTypes.Play, new SendKey((ushort)VirtualKeys.P, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.Stop, new SendKey((ushort)VirtualKeys.S, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.SkipBack, new SendKey((ushort)VirtualKeys.B, SpecialKeys.Control));
            _keys.Add(CommandTypes.SkipForward, new SendKey((ushort)VirtualKeys.F, SpecialKeys.Control));
            _keys.Add(CommandTypes.Rewind, new SendKey((ushort)VirtualKeys.B, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.FastForward, new SendKey((ushort)VirtualKeys.F, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.Zoom, new SendKey((ushort)VirtualKeys.Z, SpecialKeys.Control | SpecialKeys.Shift));
            _keys.Add(CommandTypes.Num0, new SendKey((ushort)VirtualKeys.NumPad0));
            _keys.Add(CommandTypes.Num1, new SendKey((ushort)VirtualKeys.NumPad1));
            _keys.Add(CommandTypes.Num2, new SendKey((ushort)VirtualKeys.NumPad2));
            _keys.Add(CommandTypes.Num3, new SendKey((ushort)VirtualKeys.NumPad3));
            _keys.Add(CommandTypes.Num4, new SendKey((ushort)VirtualKeys.NumPad4));
            _keys.Add(CommandTypes.Num5, new SendKey((ushort)VirtualKeys.NumPad5));
            _keys.Add(CommandTypes.Num6, new SendKey((ushort)VirtualKeys.NumPad6));
            _keys.Add(CommandTypes.Num7, new SendKey((ushort)VirtualKeys.NumPad7));
            _keys.Add(CommandTypes.Num8, new SendKey((ushort)VirtualKeys.NumPad8));
            _keys.Add(CommandTypes.Num9, new SendKey((ushort)VirtualKeys.NumPad9));
            // Star is sent as Shift with the top-row 3 key, not a numeric-keypad key.
            _keys.Add(CommandTypes.Star, new SendKey((ushort)VirtualKeys.D3, SpecialKeys.Shift));
            _keys.Add(CommandTypes.Clear, new SendKey((ushort)VirtualKeys.Escape));

        }

        /// <summary>
        /// Returns true only when the command is mapped and Execute finishes without throwing. An
        /// unmapped command returns false silently, while a failure is logged with the command and
        /// its message and also returns false.
        /// </summary>
        public static bool SendCommand(CommandTypes type)
        {
            bool result = false;
            try
            {
                
                // Reading Keys here triggers the first-time build, so the first call pays for it.
                if (Keys.ContainsKey(type))
                {
                    SendKey key = Keys[type];
                    key.Execute();
                    result = true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogMessage("Error Sending command '{0}'; ERROR: {1}", type, e.Message);
            }
            return result;
        }

    }
    
}
