/*
 * User personas Carrier = 0, Driver = 1, Employee = 2; the default is Carrier.
 */
namespace TransApp.Base.Enums
{
    public enum UserType
    {
        Carrier,
        Driver,
        Employee
    }
}
