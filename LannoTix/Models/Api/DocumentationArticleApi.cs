namespace LannoTix.Models.Api
{
    /// <summary>
    /// One tutorial video of the server's documentation.
    /// </summary>
    public class DocumentationArticleApi
    {
        public string Title { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// In seconds.
        /// </summary>
        public int Duration { get; set; }

        public string Category { get; set; }
    }
}
