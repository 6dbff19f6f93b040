// Stand-in for Windows.Phone.System.UserProfile, the phone's lock screen: asking to provide the
// lock screen is one line on standard output, and the user says yes (as MessageBox answers OK); the
// phone keeps the grant across the app's starts, in the app's isolated store.
using System;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;

namespace Windows.Phone.System.UserProfile
{
    public enum LockScreenRequestResult { Denied, Granted }

    public static class LockScreenManager
    {
        private const string GrantFile = "__LockScreenProvider";

        public static bool IsProvidedByCurrentApplication
        {
            get
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication()) return store.FileExists(GrantFile);
            }
        }

        public static Task<LockScreenRequestResult> RequestAccessAsync()
        {
            Console.WriteLine("lock screen: the application asks to set the lock screen background: granted");
            using (var store = IsolatedStorageFile.GetUserStoreForApplication()) store.CreateFile(GrantFile).Dispose();
            return Task.FromResult(LockScreenRequestResult.Granted);
        }
    }

    public static class LockScreen
    {
        private static Uri _imageUri;

        public static void SetImageUri(Uri uri)
        {
            if (!LockScreenManager.IsProvidedByCurrentApplication)
                throw new InvalidOperationException("The application does not provide the lock screen.");
            _imageUri = uri;
            Console.WriteLine("lock screen: background " + uri);
        }

        public static Uri GetImageUri()
        {
            return _imageUri;
        }
    }
}
