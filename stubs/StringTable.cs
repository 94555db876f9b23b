// Stand-in for App.Text.StringTable, whose strings the program keeps hidden. Nothing is decoded:
// each entry returns its own name as a placeholder. Only the entries that the built files use are
// here.
namespace App.Text
{
    /// <summary>
    /// Placeholder string table: every entry returns its own name.
    /// </summary>
    public static class StringTable
    {
        public static string GetString9() { return nameof(GetString9); }
        public static string GetString317() { return nameof(GetString317); }
        public static string GetString318() { return nameof(GetString318); }
        public static string GetString319() { return nameof(GetString319); }
        public static string GetString320() { return nameof(GetString320); }
        public static string GetString321() { return nameof(GetString321); }
        public static string GetString322() { return nameof(GetString322); }
        public static string GetString323() { return nameof(GetString323); }
        public static string GetString324() { return nameof(GetString324); }
        public static string GetString325() { return nameof(GetString325); }
        public static string GetString326() { return nameof(GetString326); }
        public static string GetString327() { return nameof(GetString327); }
        public static string GetString328() { return nameof(GetString328); }
        public static string GetString329() { return nameof(GetString329); }
        public static string GetString330() { return nameof(GetString330); }
        public static string GetString331() { return nameof(GetString331); }
        public static string GetString332() { return nameof(GetString332); }
        public static string GetString333() { return nameof(GetString333); }
        public static string GetString334() { return nameof(GetString334); }
        public static string GetString335() { return nameof(GetString335); }
        public static string GetString336() { return nameof(GetString336); }
        public static string GetString337() { return nameof(GetString337); }
        public static string GetString338() { return nameof(GetString338); }
        public static string GetString339() { return nameof(GetString339); }
        public static string GetString340() { return nameof(GetString340); }
        public static string GetString341() { return nameof(GetString341); }
        public static string GetString343() { return nameof(GetString343); }
        public static string GetString344() { return nameof(GetString344); }
        public static string GetString345() { return nameof(GetString345); }
    }
}
