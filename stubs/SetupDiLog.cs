// Stand-in for the SetupDiLog resource, whose log and message strings the program keeps hidden.
// Nothing is decoded: each entry is its own name as a placeholder. Only the entries that
// SetupDIObject.cs uses are here.
namespace IXVEVO.Vision.HW.SetupDI
{
    /// <summary>
    /// Placeholder log strings: every entry is its own name.
    /// </summary>
    public static class SetupDiLog
    {
        public static string SetupDiLog20 { get { return nameof(SetupDiLog20); } }
        public static string SetupDiLog21 { get { return nameof(SetupDiLog21); } }
        public static string SetupDiLog22 { get { return nameof(SetupDiLog22); } }
        public static string SetupDiLog23 { get { return nameof(SetupDiLog23); } }
        public static string SetupDiLog24 { get { return nameof(SetupDiLog24); } }
        public static string SetupDiLog25 { get { return nameof(SetupDiLog25); } }
        public static string SetupDiLog26 { get { return nameof(SetupDiLog26); } }
        public static string SetupDiLog27 { get { return nameof(SetupDiLog27); } }
        public static string SetupDiLog30 { get { return nameof(SetupDiLog30); } }
        public static string SetupDiLog31 { get { return nameof(SetupDiLog31); } }
        public static string SetupDiLog32 { get { return nameof(SetupDiLog32); } }
        public static string SetupDiLog40 { get { return nameof(SetupDiLog40); } }
        public static string SetupDiLog51 { get { return nameof(SetupDiLog51); } }
        public static string SetupDiLog52 { get { return nameof(SetupDiLog52); } }
        public static string SetupDiLog55 { get { return nameof(SetupDiLog55); } }
        public static string SetupDiLog56 { get { return nameof(SetupDiLog56); } }
        public static string SetupDiLog57 { get { return nameof(SetupDiLog57); } }
        public static string SetupDiLog58 { get { return nameof(SetupDiLog58); } }
        public static string SetupDiLog59 { get { return nameof(SetupDiLog59); } }
        public static string SetupDiLog60 { get { return nameof(SetupDiLog60); } }
        public static string SetupDiLog61 { get { return nameof(SetupDiLog61); } }
        public static string SetupDiLog62 { get { return nameof(SetupDiLog62); } }
        public static string SetupDiLog63 { get { return nameof(SetupDiLog63); } }
        public static string SetupDiLog65 { get { return nameof(SetupDiLog65); } }
        public static string SetupDiLog66 { get { return nameof(SetupDiLog66); } }
        public static string SetupDiLog67 { get { return nameof(SetupDiLog67); } }
        public static string SetupDiLog68 { get { return nameof(SetupDiLog68); } }
        public static string SetupDiLog69 { get { return nameof(SetupDiLog69); } }
        public static string SetupDiLog1567 { get { return nameof(SetupDiLog1567); } }
    }
}
