// Stand-in for System.Windows.MessageBox: what the phone would show is one line on standard
// output, and the user answers OK.
namespace System.Windows
{
    public enum MessageBoxButton { OK = 0, OKCancel = 1 }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("message: " + (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
