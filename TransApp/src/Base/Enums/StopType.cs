/*
 * Stop kinds; PickDrop = 2 and PICK_AND_DROP = 3 are distinct values, not aliases.
 */
namespace TransApp.Base.Enums
{
    public enum StopType
    {
        Pick,
        Drop,
        PickDrop,
        PICK_AND_DROP,
        DropPick,
        HubStop,
        Live_Load,
        Live_Unload
    }
}
