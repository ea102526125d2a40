using System;
using System.Collections.Generic;
using Mobile.Core.Views.Materials;
using Newtonsoft.Json;
using SQLite;

namespace LannoTix.Models.Db
{
    public class Note
    {
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Null for a note of the user's own ("Mes notes").
        /// </summary>
        public int? PatientId { get; set; }

        public string PhysicianId { get; set; }

        public DateTime Date { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public bool ShowInHome { get; set; }

        public bool ShowInAgenda { get; set; }

        /// <summary>
        /// White unless chosen, as the note card needs a palette colour.
        /// </summary>
        public MaterialColorEnum Color { get; set; } = MaterialColorEnum.White;

        /// <summary>
        /// AwesomeCharV5 numbers, as IconsSelectorView and IntToIcon read them.
        /// </summary>
        [Ignore]
        public List<int> Icons { get; set; } = new List<int>();

        /// <summary>
        /// The column that stores Icons.
        /// </summary>
        [JsonIgnore]
        public string IconsJson
        {
            get => JsonConvert.SerializeObject(Icons);
            set => Icons = JsonConvert.DeserializeObject<List<int>>(value ?? "[]");
        }
    }
}
