// Placeholder entry point; the host helper replaces it.
internal static class Program
{
    private static void Main()
    {
    }
}
