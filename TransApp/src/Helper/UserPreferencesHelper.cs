/*
 * Turns the user persona's date, separator and unit settings into display strings.
 * GetUserDateTimeFormat picks a base .NET custom format from the date order, then swaps in
 * separators in a fixed order; a null persona or an unknown value keeps the day-first pattern and
 * its default separators. The unit helpers append the persona's unit name after a space.
 */
namespace TransApp.Helper
{
    public static class UserPreferencesHelper
    {
        public static string GetUserDateTimeFormat()
        {
            var dateTimeFormat = string.Empty;
            switch (App.UserPersonaData?.DateFormat)     //YYYYMMDD for Year-Month-Date, YYYYDDMM  for Year-Date-Month, MMDDYYYY for Month-Date-Year, DDMMYYYY for Date-Month-Year
            {
                case "YYYYMMDD":
                    // In a .NET custom format, "/" and ":" stand for the culture's date and time
                    // separators, while ".", "-", "," and "@" are written as they are.
                    dateTimeFormat = "yyyy/MM/dd HH:mm";
                    break;

                case "YYYYDDMM":
                    dateTimeFormat = "yyyy/dd/MM HH:mm";
                    break;

                case "MMDDYYYY":
                    dateTimeFormat = "MM/dd/yyyy HH:mm";
                    break;

                case "DDMMYYYY":
                    dateTimeFormat = "dd/MM/yyyy HH:mm";
                    break;

                default:
                    // An unknown DateFormat, or a null persona, falls back to the day-first
                    // pattern.
                    dateTimeFormat = "dd/MM/yyyy HH:mm";
                    break;
            }

            switch (App.UserPersonaData?.DateFormatSeparator)   //PERIOD for "." ,  HYPHEN for "-" , SLASH for "/" , COMMA for "," 
            {
                case "PERIOD":
                    // Only "/" is rewritten here, so the time colon and the space between date and
                    // time are left for the next two switches.
                    dateTimeFormat = dateTimeFormat?.Replace('/', '.');
                    break;

                case "HYPHEN":
                    dateTimeFormat = dateTimeFormat?.Replace('/', '-');
                    break;

                default:
                    dateTimeFormat = dateTimeFormat?.Replace('/', '/');
                    break;
            }

            // Applied after the date switch, so a SLASH time separator is not rewritten again by
            // the date step.
            switch (App.UserPersonaData?.TimeFormatSeparator)   //PERIOD for "." ,  HYPHEN for "-" , SLASH for "/" , COMMA for "," , COLON for ":"
            {
                case "PERIOD":
                    dateTimeFormat = dateTimeFormat?.Replace(':', '.');
                    break;

                case "HYPHEN":
                    dateTimeFormat = dateTimeFormat?.Replace(':', '-');
                    break;

                case "SLASH":
                    dateTimeFormat = dateTimeFormat?.Replace(':', '/');
                    break;

                case "COMMA":
                    dateTimeFormat = dateTimeFormat?.Replace(':', ',');
                    break;

                default:
                    dateTimeFormat = dateTimeFormat?.Replace(':', ':');
                    break;
            }

            switch (App.UserPersonaData?.DateTimeFormatSeparator)   //PERIOD for "." ,  HYPHEN for "-" , SLASH for "/" , COLON for ":" , ATSYMBOL for "@" , SPACE for " "
            {
                case "PERIOD":
                    dateTimeFormat = dateTimeFormat?.Replace(" ", ".");
                    break;

                case "HYPHEN":
                    dateTimeFormat = dateTimeFormat?.Replace(" ", "-");
                    break;

                case "SLASH":
                    dateTimeFormat = dateTimeFormat?.Replace(" ", "/");
                    break;

                case "COLON":
                    dateTimeFormat = dateTimeFormat?.Replace(" ", ":");
                    break;

                case "ATSYMBOL":
                    dateTimeFormat = dateTimeFormat?.Replace(" ", "@");
                    break;

                default:
                    dateTimeFormat = dateTimeFormat?.Replace(' ', ' ');
                    break;
            }

            return dateTimeFormat;
        }

        public static string GetLengthUOM(string serverEntity)
        {
            // With a null persona the result still ends in a space; e.g. "500" with a unit of "kg"
            // becomes "500 kg".
            return serverEntity + " " + App.UserPersonaData?.LengthUom;
        }

        public static string GetWeightUOM(string serverEntity)
        {
            return serverEntity + " " + App.UserPersonaData?.WeightUom;
        }

        public static string GetDistanceUOM(string serverEntity)
        {
            return serverEntity + " " + App.UserPersonaData?.DistanceUom;
        }
    }
}
