namespace TransApp.Model
{
    /// <summary>
    /// One card of an assignment list. Lists refresh a card by calling OnPropertyChanged()
    /// after changing it.
    /// </summary>
    public class Assignment : BindableBase
    {
        public string EntityType { get; set; }
    }
}
