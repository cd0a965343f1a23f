/*
 * Holds an application's name, registry path and size, set once by the constructor and read-only
 * afterwards.
 */
namespace LanguageSelector
{
    public class Applications
    {
        public string RegPath { get; private set; }

        public string Name { get; private set; }
        
        public long Size { get; private set; }

        public Applications(string name, string regPath, long size)
        {
            Name = name;
            RegPath = regPath;
            Size=size;
        }
    }
}
