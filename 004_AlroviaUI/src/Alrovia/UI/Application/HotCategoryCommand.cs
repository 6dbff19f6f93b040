/*
 * Starts a search session from a hot-category entry point, but only when both Type and Parameters
 * are non-empty. Execute reports a startup record and then hands Parameters to
 * ParselAndDispatchToPage. That method works out the page name a SearchSession links to. In Scout
 * mode the parameter string is used as given. Otherwise the category id is read from the
 * navigation query, the hot category list is loaded if it is empty, and the text after the last
 * '=' in the parameter is replaced with that category's name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Alrovia.Service;
using Alrovia.UI.Search;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.Service.Logging;

namespace Alrovia.UI.Application
{
    class HotCategoryCommand : AppCommand
    {
        public string Type { get; set; }

        public string Parameters { get; set; }

        public HotCategoryCommand()
        {
            Type = string.Empty;
            Parameters = string.Empty;
        }

        /// <summary>
        /// Returns false on every path. The dispatch is an async void call that is not awaited, so
        /// Execute returns before the page name is resolved or the search starts.
        /// </summary>
        public override bool Execute()
        {
            if (!string.IsNullOrEmpty(Type) && !string.IsNullOrEmpty(Parameters))
            {
                Alrovia.Service.Logging.MISLogService.ReportStartUpInfo(
                                                        new Alrovia.Service.Logging.StartUpInfo
                                                            {
                                                                Carrier = AlroviaService.UserProfile.DeviceCarrier,
                                                                AppStartedFrom = "0",
                                                                AppStartEntryPoint = "2",
                                                                AppStartBy = "7"
                                                            });
                ParselAndDispatchToPage(Parameters);
            }
            return false;
        }

        /// <summary>
        /// Any exception thrown after the first await cannot reach Execute's caller, because this
        /// is async void.
        /// </summary>
        private async void ParselAndDispatchToPage(string param)
        {
            string obtainedPageName = string.Empty;
            string categoryId = string.Empty;

            if (AlroviaApplication.Current.IsScout)
            {
                obtainedPageName = param;
            }
            else
            {
                // The "key" query value must contain at least one '=', or the index into listTemp
                // fails. For "cat=42&x=1", the split gives ["cat", "42&x", "1"], and splitting
                // "42&x" on '&' gives the category id "42".
                string key = NavigationContext.QueryString["key"];
                string[] listTemp = key.Split(new char[] { '=' });
                string[] strActiveInfoTemp = listTemp[1].Split(new char[] { '&' });
                categoryId = strActiveInfoTemp[0];
                // The category list is loaded only when it is empty, so names are looked up in
                // whatever list was cached before.
                if (SearchService.HotCategory.Count == 0)
                {
                    await SearchService.GetHotCategoriesAsync(false);
                }

                // get categoryName by categoryId
                foreach (POICategory category in SearchService.HotCategory)
                {
                    if (category.Id == categoryId &&
                        param.LastIndexOf("=") != -1 /* equal -1 means param just like:
                                                       * "search/SpotViewPage?query=グループ6-on-search" or
                                                       * search/test123?", query is null */
                        )
                    {
                        // Everything after the last '=' is cut and the category name is appended.
                        // For "search/Page?query=abc", this yields "search/Page?query=" plus the
                        // name.
                        int index = param.LastIndexOf("=");
                        string providedUri = param.Remove(index + 1);
                        obtainedPageName = (providedUri + category.Name);
                        break;
                    }
                }
            }
            // If no category matched, obtainedPageName is still empty when it reaches the session.
            SearchSession search = new SearchSession();
            search.LinkedPageName = obtainedPageName;
            search.SearchSvr = new SearchService();
            search.SearchingPop = new SearchingPopup();
            search.IsPintoStart = true;
            search.Start();
        }
    }
}
