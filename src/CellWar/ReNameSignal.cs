/*
 * Shared signals the rename view raises: one carries the entered name for a rename attempt, the
 * other asks to close the dialog.
 */
using BelriLix;
using strange.extensions.signal.impl;


namespace CellWar
{
    public class ReNameSignal : Singleton<ReNameSignal>
    {
        public Signal<string> SendRenameSignal = new Signal<string>();

        public Signal CloseViewSignal = new Signal();
    }
}
