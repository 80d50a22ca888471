/*
 * Holds one settable Info string and no other members.
 */
namespace TransApp.Model
{
    public class BaseResponseModel
    {
        public string Info { get; set; }
    }
}
