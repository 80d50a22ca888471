/*
 * Immutable record of a cookie's name, value, path and domain, fixed once in the constructor.
 */
namespace TransApp.Model
{
    public class PeldavikCookie
    {
        public string Name { get; }
        public string Value { get; }

        public string Path { get; }

        public string Domain { get; }

        /// <summary>
        /// Stores the arguments as given, with no checks.
        /// </summary>
        public PeldavikCookie(string name, string value, string path, string domain)
        {
            this.Name = name;
            this.Value = value;
            this.Path = path;
            this.Domain = domain;
        }
    }
}
