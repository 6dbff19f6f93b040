// Stand-in for System.Windows.Input: the event arguments of taps, keys, mouse and manipulation
// events, the keys, and input scopes. The shell raises the events; nothing is sensed.
using System.Collections.Generic;

namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Insert = 18, Delete = 19,
        D0 = 20, D1 = 21, D2 = 22, D3 = 23, D4 = 24, D5 = 25, D6 = 26, D7 = 27, D8 = 28, D9 = 29,
        A = 30, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Unknown = 255
    }

    [Flags]
    public enum ModifierKeys { None = 0, Alt = 1, Control = 2, Shift = 4, Windows = 8, Apple = 8 }

    public static class Keyboard
    {
        /// <summary>
        /// Always None in this stub; on the platform it reports the modifier keys held down.
        /// </summary>
        public static ModifierKeys Modifiers { get { return ModifierKeys.None; } }
    }

    public enum InputScopeNameValue
    {
        Default = 0, Url = 1, FullFilePath = 2, FileName = 3, EmailUserName = 4, EmailSmtpAddress = 5, LogOnName = 6,
        PersonalFullName = 7, PersonalNamePrefix = 8, PersonalGivenName = 9, PersonalMiddleName = 10, PersonalSurname = 11,
        PersonalNameSuffix = 12, PostalAddress = 13, PostalCode = 14, AddressStreet = 15, AddressStateOrProvince = 16,
        AddressCity = 17, AddressCountryName = 18, AddressCountryShortName = 19, CurrencyAmountAndSymbol = 20,
        CurrencyAmount = 21, Date = 22, DateMonth = 23, DateDay = 24, DateYear = 25, DateMonthName = 26, DateDayName = 27,
        Digits = 28, Number = 29, OneChar = 30, Password = 31, TelephoneNumber = 32, TelephoneCountryCode = 33,
        TelephoneAreaCode = 34, TelephoneLocalNumber = 35, Time = 36, TimeHour = 37, TimeMinorSec = 38, NumberFullWidth = 39,
        AlphanumericHalfWidth = 40, AlphanumericFullWidth = 41, CurrencyChinese = 42, Bopomofo = 43, Hiragana = 44,
        KatakanaHalfWidth = 45, KatakanaFullWidth = 46, Hanja = 47, Yomi = 48, Text = 49, Chat = 50, Search = 51,
        NameOrPhoneNumber = 52, EmailNameOrAddress = 53, Maps = 55
    }

    public class InputScopeName
    {
        public InputScopeName() { }

        public InputScopeName(InputScopeNameValue nameValue)
        {
            NameValue = nameValue;
        }

        public InputScopeNameValue NameValue { get; set; }
    }

    public class InputScope
    {
        private readonly List<InputScopeName> _names = new List<InputScopeName>();

        public System.Collections.IList Names { get { return _names; } }
    }

    public class MouseEventArgs : RoutedEventArgs
    {
        public Point Position { get; set; }

        /// <summary>
        /// relativeTo is ignored here and the stored position comes back as is; the platform
        /// converts the point to the given element's coordinates.
        /// </summary>
        public Point GetPosition(UIElement relativeTo)
        {
            return Position;
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get; set; }
        /// <summary>
        /// Always 1 in this stub, whereas the platform counts successive clicks.
        /// </summary>
        public int ClickCount { get { return 1; } }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    /// <summary>A tap, double tap or hold.</summary>
    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public Point Position { get; set; }

        public Point GetPosition(UIElement relativeTo)
        {
            return Position;
        }
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs() { }

        public KeyEventArgs(Key key)
        {
            Key = key;
        }

        public bool Handled { get; set; }
        public Key Key { get; set; }
        public int PlatformKeyCode { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public sealed class ManipulationDelta
    {
        public Point Translation { get; set; }
        public Point Scale { get; set; }
    }

    public sealed class ManipulationVelocities
    {
        public Point LinearVelocity { get; set; }
        public Point ExpansionVelocity { get; set; }
    }

    public sealed class PinchContactPoints
    {
        public Point PrimaryContact { get; set; }
        public Point SecondaryContact { get; set; }
    }

    public sealed class PinchManipulation
    {
        public PinchContactPoints Original { get; set; }
        public PinchContactPoints Current { get; set; }
        public double CumulativeScale { get; set; }
        public double DeltaScale { get; set; }
    }

    public sealed class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public UIElement ManipulationContainer { get; set; }
        public Point ManipulationOrigin { get; set; }

        /// <summary>
        /// Does nothing in this stub; on the platform it ends the manipulation.
        /// </summary>
        public void Complete() { }
    }

    public sealed class ManipulationDeltaEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public UIElement ManipulationContainer { get; set; }
        public Point ManipulationOrigin { get; set; }
        public ManipulationDelta DeltaManipulation { get; set; } = new ManipulationDelta();
        public ManipulationDelta CumulativeManipulation { get; set; } = new ManipulationDelta();
        public PinchManipulation PinchManipulation { get; set; }
        public bool IsInertial { get; set; }
        public ManipulationVelocities Velocities { get; set; } = new ManipulationVelocities();

        public void Complete() { }
    }

    public sealed class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public UIElement ManipulationContainer { get; set; }
        public Point ManipulationOrigin { get; set; }
        public ManipulationDelta TotalManipulation { get; set; } = new ManipulationDelta();
        public ManipulationVelocities FinalVelocities { get; set; } = new ManipulationVelocities();
        public bool IsInertial { get; set; }
    }
}
