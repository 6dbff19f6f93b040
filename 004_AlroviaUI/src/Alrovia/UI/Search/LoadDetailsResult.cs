/*
 * Declares an empty result type derived from the shared asynchronous operation result base.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Search
{
    public class LoadDetailsResult : Alrovia.Service.AsyncOperationResult
    {
    }
}
