// Stands in for the PC's address book under the WPF head: the app's group of contacts is the file contacts.json in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using Newtonsoft.Json;

namespace LannoTix.Host.Wpf
{
    /// <summary>
    /// One contact per patient id: the name and the phones. A desktop asks for no permission, so both always succeed.
    /// </summary>
    public class WpfContacts : IDeviceContactService
    {
        private static string FilePath => Path.Combine(GlobalSettings.DataFolder, "contacts.json");

        private static Dictionary<int, string[]> Read() => File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<int, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<int, string[]>();

        public Task<bool> SaveContacts(IEnumerable<Patient> patients)
        {
            var contacts = Read();
            foreach (var patient in patients)
            {
                contacts[patient.Id] = patient.PhoneNumbers.Select(x => x.Phone).Prepend(patient.FullName).ToArray();
            }
            Directory.CreateDirectory(GlobalSettings.DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(contacts));
            return Task.FromResult(true);
        }

        public Task<bool> DeleteContacts()
        {
            File.Delete(FilePath);
            return Task.FromResult(true);
        }
    }
}
