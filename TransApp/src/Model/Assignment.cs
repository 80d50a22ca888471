namespace TransApp.Model
{
    /// <summary>
    /// One card of an assignment list. Lists refresh a card by calling OnPropertyChanged()
    /// after changing it.
    /// </summary>
    public partial class Assignment : BindableBase
    {
        public string EntityType { get; set; }
    }
}
