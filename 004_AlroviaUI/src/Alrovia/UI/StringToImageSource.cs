/*
 * Converts a path string for image binding. If the app's isolated storage holds a file at that
 * path, the image is decoded from its stream; otherwise the path becomes a relative or absolute
 * URI that the image loads from. Any exception, such as a non-string value or a malformed URI,
 * gives null. ConvertBack returns UnsetValue.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Alrovia.UI
{
    public class StringToImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                string path = (string)value;
                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (myIsolatedStorage.FileExists(path))
                    {
                        using (IsolatedStorageFileStream stream = myIsolatedStorage.OpenFile(path, FileMode.Open, FileAccess.Read))
                        {
                            image.SetSource(stream);
                            return image;
                        }
                    }
                }
                // Reached when no stored file exists at the path, so the string is treated as a
                // resource or web address.
                Uri uri = new Uri(path, UriKind.RelativeOrAbsolute);
                image.UriSource = uri;

                return image;

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }


}
