/*
 * Log severity levels, ordered from Debug (-1) up to Error (2).
 */
namespace HSPI_Solnorex
{
    public enum LogType
    {
        Debug = -1,
        Normal = 0,
        Warning = 1,
        Error = 2,
    }
}
