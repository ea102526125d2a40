/*
 * A patient row for the local SQLite table and for JSON from the server; its phone numbers reach
 * the table as one JSON text column.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace LannoTix.Models.Db
{
    public class Patient
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// For example, LastName "A" and FirstName "B" give "A B"; a null part becomes empty text,
        /// so a null FirstName gives "A ".
        /// </summary>
        public string FullName => $"{LastName} {FirstName}";

        /// <summary>
        /// SQLite ignores this list while JSON carries it, and PhoneNumbersJson is the reverse, so
        /// each side sees only one form.
        /// </summary>
        [Ignore]
        public List<PhoneNumber> PhoneNumbers { get; set; } = new List<PhoneNumber>();

        /// <summary>
        /// The column that stores PhoneNumbers, since a table row holds no list.
        /// </summary>
        [JsonIgnore]
        public string PhoneNumbersJson
        {
            get => JsonConvert.SerializeObject(PhoneNumbers);
            // A null column is read as "[]", which gives an empty list instead of failing.
            set => PhoneNumbers = JsonConvert.DeserializeObject<List<PhoneNumber>>(value ?? "[]");
        }
    }
}
