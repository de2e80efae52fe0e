/*
 * Shows a frm752N dialog built from io and ifOffline, then disposes it, reporting any exception
 * instead of throwing it.
 */
using System;

namespace LANNOTRA
{
    public class I752N : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                frm752N myform = new frm752N(io, ifOffline);
                if (myform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                }
                myform.Dispose();
            }
            catch (Exception exception)
            {
                // The event key is the module ID followed by the fixed text, and only the
                // exception message is passed on.
                EventCenter.Raise(io.module.ID + "Load Form Failed", exception.Message);
            }
        }       
    }

}
