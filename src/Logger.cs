/*
 * Shows the logger form as a modal dialog, disposes it once closed, and raises an event with the
 * error message if that fails.
 */
namespace LANNOTRA
{
    using System;

    public class Logger : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            #region Configurate && Enter log Page 
            try
            {
                frm_Logger f = new frm_Logger();
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK) { };
                f.Dispose();
            }
            catch (Exception e)
            {
                // The event name is the module ID joined straight to the text, with no separator.
                EventCenter.Raise(io.module.ID + "Load Form Failed", e.Message);
            }
            #endregion       
        }

    }
}
