/*
 * Bindable name and value pair whose Name getter swaps four known raw names for Rx resource
 * values, while both setters store through SetProperty.
 */
using TransApp.Localization;

namespace TransApp.Model
{
    public class ItemModel : BindableBase
    {
        string name;
        public string Name
        {
            get
            {
                // The stored name stays raw and only reading maps it: "Gross", "Net", "Units" and
                // "Rate", matched exactly and case-sensitively, return the Rx value of
                // Tendered_Gross, Tendered_Net and so on; any other name, null included, is
                // returned as stored.
                switch (name)
                {
                    case "Gross":
                        {
                            string translated = TransportResource.Rx("Tendered_Gross");
                            return translated;
                        }

                    case "Net":
                        {
                            string translated = TransportResource.Rx("Tendered_Net");
                            return translated;
                        }
                    case "Units":
                        {
                            string translated = TransportResource.Rx("Tendered_Units");
                            return translated;
                        }

                    case "Rate":
                        {
                            string translated = TransportResource.Rx("Tendered_Rate");
                            return translated;
                        }
                    default:
                        return name;
                }
            }
            set { SetProperty(ref name, value); }

        }
        private string value;
        public string Value
        {
            get => value;
            set
            {
                SetProperty(ref this.value, value);
                // OnPropertyChanged for FormattedValue runs after every assignment, even one that
                // SetProperty treats as unchanged.
                OnPropertyChanged("FormattedValue");
            }
        }
    }
}
