/*
 * Pairs the source that launched the app with the command to run for it. CreateDefault returns the
 * Default invoker with a HomeCommand.
 */
namespace Alrovia.UI.Application
{
    public class AppEntryPath
    {
        public enum AppInvoker
        {
            /// <summary>
            /// Default is 0, so an Invoker left unset reads as Default.
            /// </summary>
            Default = 0,
            BingMaps,
            AlroviaConnect,
            ToastNotification,
            SecondaryTile,
            VoiceCommand,
            Lockscreen,
            S4A,
            Task
        }

        public AppCommand Command { get; set; }

        public AppInvoker Invoker { get; set; }

        public static AppEntryPath CreateDefault()
        {
            return new AppEntryPath() {Invoker = AppInvoker.Default, Command = new HomeCommand()};
        }
    }
}
