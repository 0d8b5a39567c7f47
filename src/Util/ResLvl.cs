/*
 * Two enums naming resolution levels and device capability classes.
 */
namespace QuavoRix.Util
{
    enum ResLvl
    {
        Normal,
        High
    }

    enum DevCapLvl
    {
        Smartphone,
        PocketPc,
        Desktop
    }
}
