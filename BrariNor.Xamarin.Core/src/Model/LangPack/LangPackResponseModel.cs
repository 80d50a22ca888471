using System.Collections.Generic;

namespace BrariNor.Xamarin.Core.Model.LangPack
{
    public class LangPackResponseModel
    {
        /// <summary>
        /// Locale id of the pack.
        /// </summary>
        public string Id { get; set; }
        public List<AppLabels> AppLabels { get; set; }
    }
}
