namespace LannoTix.Models.Local
{
    public class LocalFileData
    {
        public LocalFileData(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; }

        /// <summary>
        /// The full path of the cached copy.
        /// </summary>
        public string Path { get; }
    }
}
