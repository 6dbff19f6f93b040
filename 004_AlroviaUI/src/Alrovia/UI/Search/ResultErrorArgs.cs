/*
 * Wraps a single settable ErrorType value for a search result error.
 */
using System.Windows.Controls;
using Alrovia.Service.Search;
using Alrovia.UI.Controls;
using Alrovia.UI.Application;

namespace Alrovia.UI.Search
{
    public class ResultErrorArgs
    {
        public ErrorType errorType { get; set; }
    }
}
