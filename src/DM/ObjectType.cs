/*
 * Distinguishes whether an object is a category or a KPI.
 */
namespace QuavoRix.DM
{
    public enum ObjectType
    {
        Category,
        KPI
    }
}
