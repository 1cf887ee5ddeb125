namespace SgbPatchOverlay.Example
{
    static class Program
    {
        // Does the extracting program's part: hands the data folder to the loader, which copies
        // the patch folder beside this .exe into it.
        static void Main(string[] args)
        {
            Loader.Apply(args.Length > 0 ? args[0] : "");
        }
    }
}
