/*
 * Page ids are fresh random GUIDs in each process, so compare them only within one run.
 */
using System;

namespace MasterOpc_Gui
{
    class RightPages
    {
        static public Guid Items_Page = Guid.NewGuid();
        static public Guid Messages_Page = Guid.NewGuid();
        static public Guid Frames_Page = Guid.NewGuid();
    }
}
