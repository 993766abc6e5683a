// Stand-in for I2 Localization's script API: no language source ships, so a term is its own text.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term) { return Term; }
    }
}
