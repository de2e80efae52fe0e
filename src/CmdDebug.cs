namespace Protocol
{
    /// <summary>
    /// One command line sent to the module and the answer line it gave.
    /// </summary>
    public class CmdDebug
    {
        public string name;
        public string sendStr = "";
        public string returnStr = "";

        public CmdDebug(string name)
        {
            this.name = name;
        }
    }
}
