/*
 * Names the modes the app can run in; ApplicationModeChangedArgs carries the previous and current
 * mode for a change.
 */
using System;
using System.Windows;
using Alrovia.Service;

namespace Alrovia.UI.Application
{
    public enum ApplicationMode
    {
        Normal,
        Shortcut,
        DeepLink,
        Reminder,
        PhoneBook,
        Recovery
    }

    public class ApplicationModeChangedArgs : EventArgs
    {
        public ApplicationMode PreviusMode { get; set; }
        public ApplicationMode CurrentMode { get; set; }
    }
}
