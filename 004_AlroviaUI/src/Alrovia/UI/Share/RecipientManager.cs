using System;
using System.Collections.Generic;
using Alrovia.Service;

namespace Alrovia.UI.Share
{
    /// <summary>
    /// Keeps the recipients the ETA was shared with, most used first
    /// </summary>
    public class RecipientManager
    {
        private const string RECIPIENTS_FILE = "Recipients.bin";

        private static RecipientManager _instance;

        private List<Recipient> _recipients;

        private RecipientManager()
        {
            _recipients = StorageFolders.Application.ReadFile<List<Recipient>>(RECIPIENTS_FILE) as List<Recipient>;
            if (_recipients == null)
            {
                _recipients = new List<Recipient>();
            }
        }

        /// <summary>
        /// Get the one manager
        /// </summary>
        public static RecipientManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new RecipientManager();
            }
            return _instance;
        }

        /// <summary>
        /// Get the recipients, most used and latest first
        /// </summary>
        public List<Recipient> GetRecipients()
        {
            List<Recipient> recipients = new List<Recipient>(_recipients);
            recipients.Sort();
            return recipients;
        }

        /// <summary>
        /// Add a recipient, or count one more share to it
        /// </summary>
        public void AddRecipient(Recipient recipient)
        {
            int index = _recipients.IndexOf(recipient);
            if (index >= 0)
            {
                _recipients[index].Count++;
                _recipients[index].Name = recipient.Name;
                _recipients[index].TimeTicks = DateTime.Now.Ticks;
            }
            else
            {
                recipient.Count = 1;
                recipient.TimeTicks = DateTime.Now.Ticks;
                _recipients.Add(recipient);
            }
        }

        /// <summary>
        /// Remove the recipient with the same phone number
        /// </summary>
        public void RemoveRecipient(Recipient recipient)
        {
            _recipients.Remove(recipient);
            Save();
        }

        /// <summary>
        /// Save the recipients
        /// </summary>
        public void Save()
        {
            StorageFolders.Application.SaveFile<List<Recipient>>(_recipients, RECIPIENTS_FILE);
        }
    }
}
