namespace LANNOTRA
{
    /// <summary>
    /// A plug-in that the start creates by name and hands the open connection to.
    /// </summary>
    public interface IPlugin
    {
        void Execute(CIO io, bool ifOffline);
    }
}
