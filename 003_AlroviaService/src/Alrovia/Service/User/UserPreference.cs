/*
 * Models the user's navigation preferences and categorized preference items, and routes edits and
 * language changes to local storage and the server. SetPreference finds an item across all
 * categories, updates its displayed value, and then writes the value into either the client
 * setting list or the user information, raising change flags that SaveSettingDataToLocal and
 * SaveUserInfoToLocal check before persisting. ChangeLanguage first saves pending settings, then
 * asks the server to sync resources with the new locale set only for that request. On success it
 * commits the locale and rebuilds preference data; otherwise it restores and reloads everything
 * under the old locale. Custom XML serialization covers only CategoryMap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Alrovia.Service.User
{
    /// <summary>
    /// Groups preference items under an id and name; the constructor gives an empty item list, and
    /// GetPreferenceItem searches these lists.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PreferenceCategory))]
    [XmlInclude(typeof(PreferenceCategory))]
    public class PreferenceCategory
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<PreferenceItem> Items { get; set; }

        public PreferenceCategory()
        {
            this.Id = -1000;
            this.Name = string.Empty;
            this.Items = new List<PreferenceItem>();
        }
    }

    /// <summary>
    /// Event data for LanguageChanged, carrying the locale string passed to ChangeLanguage.
    /// </summary>
    public class ChangeLanguageArgs : System.EventArgs
    {
        public string NewLanguage { get; set; }
    }

    /// <summary>
    /// Because it implements IXmlSerializable, XmlSerializer calls ReadXml and WriteXml, which
    /// handle only CategoryMap, so the flag properties are not in that XML.
    /// </summary>
    [DataContract]
    public class UserPreference : IXmlSerializable
    {
        #region Properties
        
        [DataMember]
        public bool IsNotificationEnabled { get; set; }

        [DataMember]
        public bool IsSpeedLimitEnabled { get; set; }

        [DataMember]
        public bool IsSpeedWarningEnable { get; set; }

        [DataMember]
        public bool IsLaneAssistEnabled { get; set; }

        [DataMember]
        public bool IsTrafficCameraEnabled { get; set; }

        [DataMember]
        public bool IsTrafficIncidentEnabled { get; set; }

        [DataMember]
        public bool IsAvoidTrafficEnabled { get; set; }

        [DataMember]
        public bool IsAvoidTollsEnabled { get; set; }

        [DataMember]
        public bool IsUseCarpoolLanesEnabled { get; set; }

        [DataMember]
        public bool IsSpeedTrapEnabled { get; set; }

        [DataMember]
        public MapColorMode MapColorMode { get; set; }

        [DataMember]
        public MapStyle NavigationMapStyle { get; set; }

        [DataMember]
        public MeasurementUnit DistanceUnit { get; set; }

        [DataMember]
        public Language Language { get; set; }

        [DataMember]
        public NavigationGuidance NavigationGuidance { get; set; }

        [DataMember]
        public RouteStyle RouteStyle { get; set; }

        /// <summary>
        /// Whether favorites are shown on the map; defaults to true.
        /// </summary>
        /// <value><c>true</c> if this instance is favorite on map; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool IsFavoriteOnMap { get; set; }

        /// <summary>
        /// Whether the lock screen feature is enabled.
        /// </summary>
        /// <value><c>true</c> if [disable lock screen]; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool IsLockScreenEnable { get; set; }

        [DataMember]
        public bool IsSurveyEnable { get; set; }
        #endregion

        #region Peference Categories Include Its Items
        /// <summary>
        /// Keyed by category id; item ids are looked up across all categories, and the first match
        /// in enumeration order wins.
        /// </summary>
        [DataMember]
        public Dictionary<int, PreferenceCategory> CategoryMap { get; set; }

        /// <summary>
        /// Neither property is a DataMember nor written by WriteXml, so neither serializer stores
        /// them.
        /// </summary>
        public string SelectedCarIcon { get; set; }
        public string SelectedCarModel { get; set; }

        /// <summary>
        /// Entries hold an item id as text in key; SetPreference updates them in place and
        /// SaveSettingDataToLocal copies them to storage.
        /// </summary>
        internal ClientSettingData SettingData { get; set; }

        #endregion
        /// <summary>
        /// Static, so shared by all instances: the two-argument ChangeLanguage sets it true and the
        /// one-argument overload resets it on both outcomes.
        /// </summary>
        internal static bool IsChangingLanguage { get; set; }

        /// <summary>
        /// Most toggles start off while favorites on map starts on, with auto colors, 2D map,
        /// metric units, US English, directions-and-traffic guidance and fastest routes.
        /// </summary>
        public UserPreference()
        {
            IsNotificationEnabled = false;
            IsSpeedLimitEnabled = false;
            IsLaneAssistEnabled = false;
            IsTrafficCameraEnabled = false;
            IsTrafficIncidentEnabled = false;
            IsAvoidTrafficEnabled = false;
            IsAvoidTollsEnabled = false;
            IsUseCarpoolLanesEnabled = false;
            IsSpeedTrapEnabled = false;
            IsFavoriteOnMap = true;
            MapColorMode = MapColorMode.Auto;
            NavigationMapStyle = MapStyle.MapStyle2D;
            DistanceUnit = MeasurementUnit.Metric;
            Language = Language.English_US;
            NavigationGuidance = NavigationGuidance.DirectionsAndTraffic;
            RouteStyle = RouteStyle.Fastest;
            CategoryMap = new Dictionary<int, PreferenceCategory>();
            SettingData = new ClientSettingData();
        }

        /// <summary>
        /// IXmlSerializable implementations are expected to return null here.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader on the wrapper element, whose children are item elements each with a
        /// key int and a value PreferenceCategory; entries merge into the existing map.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (this.CategoryMap == null)
            {
                this.CategoryMap = new Dictionary<int, PreferenceCategory>();
            }

            /* If the current element is an empty element,
             * read past it and return. */
            var keySerializer = new XmlSerializer(typeof(int));
            var valueSerializer = new XmlSerializer(typeof (PreferenceCategory));
            // IsEmptyElement must be read before Read moves past the start tag; an empty wrapper
            // has no end tag, so returning early avoids a ReadEndElement that would fail.
            var isEmpty = reader.IsEmptyElement;
            reader.Read();

            if (isEmpty)
            {
                return;
            }

            // MoveToContent at the bottom skips whitespace so this check sees the next item or the
            // wrapper's end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                var key = (int) keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (PreferenceCategory) valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // The indexer lets a repeated key overwrite the earlier value instead of throwing
                // as Add would.
                this.CategoryMap[key] = value;

                // Closes the item element.
                reader.ReadEndElement();
                reader.MoveToContent();
            }

            // Consumes the wrapper's end tag so the caller's reader continues after this element.
            reader.ReadEndElement();
        }


        /// <summary>
        /// Mirrors ReadXml, writing one item per entry inside the wrapper the caller opened; an
        /// empty map writes no children, which ReadXml handles through its empty-element check.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof (int));
            var valueSerializer = new XmlSerializer(typeof (PreferenceCategory));

            foreach (var pair in this.CategoryMap)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Linear scan over every item of every category, returning the first with a matching id or
        /// null, so cost grows with the total item count.
        /// </summary>
        public PreferenceItem GetPreferenceItem(int itemId)
        {
            if (CategoryMap.Values != null)
            {
                List<PreferenceCategory> categories = new List<PreferenceCategory>(CategoryMap.Values);
                for (int i = 0; i < categories.Count(); i++)
                {
                    PreferenceCategory category = categories[i];
                    for (int j = 0; j < category.Items.Count(); j++)
                    {
                        PreferenceItem item = category.Items[j];
                        if (item.Id == itemId)
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Raised by ChangeLanguage only after a successful sync, once the new locale is committed
        /// and preference data is rebuilt.
        /// </summary>
        public event System.EventHandler<ChangeLanguageArgs> LanguageChanged;

        /// <summary>
        /// Changes the language.
        /// </summary>
        /// <returns>The language.</returns>
        /// <param name="newLocale">New locale.</param>
        internal AsyncOperationResult ChangeLanguage(string newLocale)
        {
            // Pending client setting edits are written to local storage before any locale switch
            // or reload.
            if (ClientSettingData.IsChangedInClient)
            {
                User.Current.Preferences.SaveSettingDataToLocal();
            }

            string newLanguage = newLocale;
            // Captured before the sync so it can be restored if the sync fails.
            string oldLanguage = AlroviaService.UserProfile.Locale;
            // The two-argument overload sets the new locale only for the request and puts the old
            // one back before returning, so the profile still holds oldLanguage here.
            AsyncOperationResult result = ChangeLanguage(newLanguage, oldLanguage);

            if (result.IsSuccessful)
            {
                // On success the new locale is committed to storage folders and profile, saved and
                // pushed to the SDK before preference items are rebuilt and the service locator is
                // updated.
                UserPreference.IsChangingLanguage = false;
                StorageFolders.Locale = newLanguage;
                AlroviaService.UserProfile.Locale = newLanguage;
                AlroviaService.UserProfile.Save();
                AlroviaService.UpdateUserProfileToSDK();

                UserHelper.SetUserPreferenceItemData();
                UserHelper.UpdateUserPreferenceProperties();

                AlroviaService.UpdateServiceLocatorToSDK();

                var args = new ChangeLanguageArgs { NewLanguage = newLocale };
                if (LanguageChanged != null)
                {
                    LanguageChanged(this, args);
                }

                // Settings still flagged as changed are synced to the server after the switch.
                if (ClientSettingData.IsChangedInClient)
                {
                    UserHelper.SyncupClientSettingData();
                }
            }
            else
            {
                // On failure the old locale is written back and saved, and resource versions,
                // audio inventories, service locator, SDP and preferences are reloaded under it.
                UserPreference.IsChangingLanguage = false;

                AlroviaService.UserProfile.Locale = oldLanguage;
                AlroviaService.UserProfile.Save();
                AlroviaService.UpdateUserProfileToSDK();

                AlroviaService.UpdateServiceLocatorToSDK();
                StorageFolders.Locale = oldLanguage;
                ResourceVersionUtil.LoadResourceVersions();
                UserHelper.LoadAudioInventory();
                UserHelper.LoadAudioRuleInventory();
                AlroviaService.LoadServiceLocatorAndSdp();
                UserHelper.LoadPreference();
                UserHelper.LoadPreferenceData();
            }

            return result;
        }

        /// <summary>
        /// Updates the item's value and display name, then routes the value: an id found among
        /// SettingData keys is stored there, otherwise ids 25, 26, 120 and 24 update first name,
        /// last name, user name and email. Example: SetPreference(25, "Ann") with no setting keyed
        /// "25" sets UserInfo.FirstName and marks user info changed.
        /// </summary>
        public void SetPreference(int itemId, string value)
        {
            PreferenceItem item = GetPreferenceItem(itemId);
            // An unknown id leaves nothing to update here, but the routing below still runs.
            if (item != null && item.CurrentValue != value)
            {
                item.CurrentValue = value;
                // The display name comes from the first value whose Value matches; with no match
                // the old display name stays.
                for (int i = 0; i < item.Values.Count(); i++)
                {
                    if (item.CurrentValue == item.Values[i].Value)
                    {
                        item.CurrentDisplayName = item.Values[i].Name;
                        break;
                    }
                }
            }

            // Item id 9 is the only id not passed to UserHelper.UpdateProperty.
            if (itemId != 9)
            {
                UserHelper.UpdateProperty(itemId, value);
            }

            for (int i = 0; i < this.SettingData.Data.Count; i++)
            {
                int id;
                // A key that is not an integer fails TryParse and yields 0, so it matches only
                // itemId 0.
                int.TryParse(this.SettingData.Data[i].key, out id);
                if (itemId == id)
                {
                    // Only a real change sets the shared flag, so writing the same value again
                    // leaves IsChangedInClient as it was.
                    if (this.SettingData.Data[i].value != value)
                    {
                        this.SettingData.Data[i].value = value;
                        ClientSettingData.IsChangedInClient = true;
                    }

                    // Returns on the first key match even when the value is unchanged, so such ids
                    // never reach the user info switch.
                    return;
                }
            }

            UserInformation userInfo = User.Current.UserInfo;
            // Ids not listed here end with no further effect.
            switch (itemId)
            {
                case 25:
                    if (userInfo.FirstName != value)
                    {
                        userInfo.FirstName = value;
                        userInfo.IsUserInfoChangedInClient = true;
                    }
                    break;
                case 26:
                    if (userInfo.LastName != value)
                    {
                        userInfo.LastName = value;
                        userInfo.IsUserInfoChangedInClient = true;
                    }
                    break;
                case 120:
                    if (userInfo.UserName != value)
                    {
                        userInfo.UserName = value;
                        userInfo.IsUserInfoChangedInClient = true;
                    }
                    break;
                case 24:
                    if (userInfo.Email != value)
                    {
                        userInfo.Email = value;
                        userInfo.IsUserInfoChangedInClient = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Requests a resource sync for the new language covering ServerDrivenParameter,
        /// ServiceLocator and ClientSetting versions plus i18n, audio and rule versions.
        /// </summary>
        internal AsyncOperationResult ChangeLanguage(string newLanguage, string oldLanguage)
        {
            var result = new AsyncOperationResult();
            // Left true on return; the one-argument ChangeLanguage resets it.
            UserPreference.IsChangingLanguage = true;
            UserHelper.SetResourceVersionsForLangChange(oldLanguage, newLanguage);

            var parameter = new SyncResourceVersions();
            var versionTypes = new List<VersionType>();
            versionTypes.Add(VersionType.ServerDrivenParameter);
            versionTypes.Add(VersionType.ServiceLocator);
            versionTypes.Add(VersionType.ClientSetting);
            ResourceVersionUtil.AppendI18NVersions(parameter, versionTypes, User.Current.resourceVersions);
            parameter = UserHelper.AppendAudioAndRuleVersion(parameter);

            // The request is sent while the new locale is set, and the old locale is restored
            // afterwards whatever the result; committing it is the caller's job.
            StorageFolders.Locale = newLanguage;
            AlroviaService.UserProfile.Locale = newLanguage;

            result = UserHelper.SendSyncResource(parameter);

            StorageFolders.Locale = oldLanguage;
            AlroviaService.UserProfile.Locale = oldLanguage;

            return result;
        }

        /// <summary>
        /// Writes only when the shared IsChangedInClient flag is set, copying every SettingData
        /// property into a new PropertyStorage; the flag is not cleared here.
        /// </summary>
        public void SaveSettingDataToLocal()
        {
            if (ClientSettingData.IsChangedInClient)
            {
                Alrovia.Service.ProtoGens.PropertyStorage storage = new Alrovia.Service.ProtoGens.PropertyStorage();
                foreach (var item in this.SettingData.Data)
                {
                    storage.property.Add(item);
                }

                UserHelper.SavePreferenceData(storage);
            }
        }

        /// <summary>
        /// Persists User.Current.UserInfo only when its change flag is set; the flag is not cleared
        /// here.
        /// </summary>
        public void SaveUserInfoToLocal()
        {
            if (User.Current.UserInfo.IsUserInfoChangedInClient)
            {
                UserHelper.SavePreferenceUserInfoData(User.Current.UserInfo);
            }
        }
    }
}
