/*
 * Stores the name/value settings sent by the server, applies known keys to static AlroviaService
 * properties, and persists them as a protobuf PropertyStorage in a local file. Save always writes
 * the whole incoming dictionary to the file, but copies it into Parameters and applies it only
 * when Parameters is empty, which happens on the first call or after a language change clears it.
 * Load reads the file back, replaces Parameters and applies each key, so values written by a later
 * Save take effect there.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Alrovia.Service.ProtoGens;
using ProtoBuf;
using System.Linq;
using Alrovia.Service.User;

namespace Alrovia.Service
{
	public class ServerDrivenParameter
	{
		public const string ServerDrivenFile = "serverdriven.bin";
		
		public Dictionary<string, string> Parameters{ get; set; }		
		public ServerDrivenParameter ()
		{
			this.Parameters = new Dictionary<string, string>();
		}

		internal void Save(Dictionary<string, string> sdpDict)
		{
			PropertyStorage ps = new PropertyStorage();
			if (UserPreference.IsChangingLanguage)
			{
				// Clearing makes firstTime true below, so the new values are applied now instead
				// of only on the next Load.
				this.Parameters.Clear();
			}

			bool firstTime = true;
			if( this.Parameters != null && this.Parameters.Count() > 0){
				firstTime = false;
			}
			// For example, with 5 stored parameters and 6 incoming ones, the file gets all 6, but
			// Parameters and AlroviaService keep the old values until Load runs.
			foreach(KeyValuePair<string, string> pair in sdpDict)
			{
				if(firstTime)
				{
					this.Parameters.Add(pair.Key, pair.Value);
					this.SetServerDrivenProperty(pair.Key, pair.Value);
				}
				Property property = new Property();
				property.key = pair.Key;
				property.value = pair.Value;
				ps.property.Add(property);
			}
			
			using(MemoryStream ms = new MemoryStream())
			{
				ProtoBuf.Serializer.Serialize<PropertyStorage>(ms, ps);
                var protoData = DataUtil.ExtractContentFromStream(ms);
                StorageFolders.CurrentLocale.SaveFile<byte[]>(protoData, ServerDrivenParameter.ServerDrivenFile);
			}
		}
		
		internal void Load()
		{
			byte[] data = StorageFolders.CurrentLocale.ReadFile<byte[]>(ServerDrivenParameter.ServerDrivenFile) as byte[];
			if(data != null && data.Count() > 0)
			{
				MemoryStream ms = new MemoryStream(data);
				try
				{
					// Any failure, including a repeated key that makes Add throw, leaves
					// Parameters empty, although properties applied before the failure stay set.
					PropertyStorage ps = Serializer.Deserialize<PropertyStorage>(ms);
					this.Parameters.Clear();
					for(int i = 0; i < ps.property.Count; i ++)
					{
						var idx = ps.property.ElementAt(i);
						string key = idx.key;
						string value = idx.value;
						this.SetServerDrivenProperty(key, value);
						this.Parameters.Add(key, value);
					}
				}catch
				{
					this.Parameters.Clear();						
				}
			}
		}
		
		private void SetServerDrivenProperty(string key, string value)
		{			
			// Keys must match exactly, including case, and unknown keys are ignored;
			// DEFAULT_GUIDE_TONE also sets StorageFolders.Tone.
			if(key == "ABOUT_TERM_URL"){
                AlroviaService.AboutTermUrl = value;
			}else if(key == "TERMS_AND_CONDITIONS_URL"){
                AlroviaService.TermsAndConditionsUrl = value;		
			}else if(key == "DEFAULT_GUIDE_TONE"){
                AlroviaService.DefaultGuideTone = value;	
				StorageFolders.Tone = AlroviaService.DefaultGuideTone;
			}else if(key == "RESUME_TRIP_KEEP_TIME"){
                AlroviaService.ResumeTripKeepTime = value;	
			}else if(key == "BILLBOARD_AD_POLLING_INTERVAL"){
                AlroviaService.BillboadAdPollInterval = value;	
			}else if(key == "PRIVACY_POLICY_URL"){
                AlroviaService.PrivacyPolicyUrl = value;	
			}else if(key == "SKINS_FOR_DRIVER_AND_ZOOM_LEVELS_URL"){
                AlroviaService.SkinsForDriverAndZoomLevelsUrl = value;
			}else if(key == "SERVICE_NUMBER"){		
                AlroviaService.ServiceNumber = value;	
			}else if(key == "SUPPORT_EMAIL"){
                AlroviaService.SupportEmail = value;	
			}else if(key == "GENERIC_NEED_COMMENTS_OPTION"){
                AlroviaService.NeedComFeedbackOption = value;	
			}
		}
	}
}
