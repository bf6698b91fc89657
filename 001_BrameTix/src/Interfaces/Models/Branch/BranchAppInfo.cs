namespace BrameTix.Interfaces.Models.Branch
{
    /// <summary>
    /// A club's look and texts for the app.
    /// </summary>
    public class BranchAppInfo
    {
        public string ExtWebTintBackColor { get; set; }

        public string ExtWebBackgroundColor { get; set; }

        public string ExtWebTextColor { get; set; }

        public string AddText { get; set; }

        public string JoinText { get; set; }

        public string RegisterText { get; set; }

        public string TitleText { get; set; }

        public AppFeature AppFeature { get; set; }

        /// <summary>
        /// True only when every flag in feature is set, so a combined feature needs all its parts;
        /// a zero feature always passes.
        /// </summary>
        public bool HasAppFeature(AppFeature feature) => (AppFeature & feature) == feature;
    }

    public class BranchSearchResult
    {
    }

    public class Iso3166Country
    {
    }
}
