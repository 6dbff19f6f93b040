/*
 * Prepares the state behind a login screen and requests an SMS verification code for the current
 * user. ClientInfo reads every device and app value from AlroviaService.UserProfile each time a
 * property is read, so nothing is cached. ScoutLoginViewModel fills its title, carrier-name table,
 * forgot-password link and ClientInfo in OnLoad, which must run before CarrierMapping or
 * ClientInfo are read, or they are null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Login
{
    internal class ClientInfo
    {
        public string Region
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.Region; }
        }
        public string Platform
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.Platform; }
        }
        public string BuildNumber
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.BuildNumber; }
        }
        public string DeviceCarrier
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.DeviceCarrier; }
        }
        public string Locale
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.Locale; }
        }
        /// <summary>
        /// DeviceHeight and DeviceWidth read the profile's ScreenHeight and ScreenWidth, and
        /// ProductType reads Product.
        /// </summary>
        public string DeviceHeight
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.ScreenHeight; }
        }
        public string Device
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.Device; }
        }
        public string ProgramCode
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.ProgramCode; }
        }
        public string DeviceWidth
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.ScreenWidth; }
        }
        public string GpsType
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.GpsType; }
        }
        public string ProductType
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.Product; }
        }
        public string Version
        {
            get { return Alrovia.Service.AlroviaService.UserProfile.Version; }
        }
    }

    class ScoutLoginViewModel : ViewModel
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            // Raises the change notification on every assignment, even when the value is
            // unchanged.
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private Dictionary<string, string> _carrierMapping;

        public Uri ForgotPasswordUri { get; set; }

        public ClientInfo ClientInfo { get; set; }

        public void OnLoad()
        {
            Title = AlroviaApplication.Current.ApplicationName.ToUpper();

            // Each OnLoad call builds a new table. Keys use the default case-sensitive comparer,
            // so spellings are listed one by one: "T-Mobile", "TMOBILE" and "T-mobile" all give
            // "TMOBILE", but "t-mobile" finds nothing.
            _carrierMapping = new Dictionary<string, string>();
            _carrierMapping.Add("Sprint", "SPRINT");
            _carrierMapping.Add("SPRINT", "SPRINT");
            _carrierMapping.Add("T-Mobile", "TMOBILE");
            _carrierMapping.Add("TMOBILE", "TMOBILE");
            _carrierMapping.Add("T-mobile", "TMOBILE");
            _carrierMapping.Add("Fake GSM Network", "Fake GSM Network");
            _carrierMapping.Add("Boost", "BOOST");
            _carrierMapping.Add("BOOST", "BOOST");
            _carrierMapping.Add("AT&T", "ATT");
            // "Others" maps to an empty string, not to a carrier code.
            _carrierMapping.Add("Others", "");

            // With no URL, ForgotPasswordUri keeps its earlier value, which is null on the first
            // load.
            if (AlroviaService.ForgotPasswordUrl != null)
            {
                this.ForgotPasswordUri = AlroviaService.ForgotPasswordUrl;
            }

            this.ClientInfo = new ClientInfo();
        }

        /// <summary>
        /// Any exception from the SMS request passes through to the caller.
        /// </summary>
        async public Task<GetVerificationCodeResult> GetVerificationCodeAsync()
        {
            return await User.Current.GetVerificationCodeSMSAsync();
        }

        public Dictionary<string, string> CarrierMapping
        {
            get { return _carrierMapping; }
            // A table set here is replaced by the next OnLoad call.
            set { _carrierMapping = value; }
        }
    }
}
