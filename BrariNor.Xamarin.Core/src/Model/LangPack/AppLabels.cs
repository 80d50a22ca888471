using SQLite;

namespace BrariNor.Xamarin.Core.Model.LangPack
{
    /// <summary>
    /// One translated label, stored in SQLite.
    /// </summary>
    public class AppLabels
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
