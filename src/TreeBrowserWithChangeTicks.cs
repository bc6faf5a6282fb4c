/*
 * Feeds a generic tree browser over scheme elements and adds change-tick details to each node. For
 * a change-tickable member, Childs first adds a synthetic "_Sources" node that wraps its tick
 * keeper's sources. It then adds the element's tree children or the items of an element
 * collection. A "_Sources" node's children are the sources themselves. Name labels each node with
 * its hash code, tree name, type name, raw change tick and last update marker.
 */
using System;
using System.Collections.Generic;
using MasterOpc.Configurator;
using INSATSystem.Library.GUI;
using System.Collections;

namespace MasterOpc_Gui
{
    public class TreeBrowserWithChangeTicks:ITreeBrowser
    {
        #region ITreeBrowser Members

        public ICollection Childs(object member)
        {
            if (member is SourceCollection)
            {
                return ((SourceCollection)member).sources;
            }

            ArrayList list = new ArrayList();

            if (member is IChangeTickable)
            {
                IChangeTickKeeperViewer viewer = ((IChangeTickable)member).TickKeeper as IChangeTickKeeperViewer;
                if (viewer != null && viewer.Sources != null)
                {
                    list.Add(new SourceCollection(viewer.Sources));
                }
            }

            if (member is ISchemeElement)
            {
                // The ChildElements object is added as one child, not as its separate items.
                list.Add(((ISchemeElement)member).TreeElement.ChildElements);
            }
            else if (member is IElementCollection)
            {
                // A member that is also an ISchemeElement takes the branch above, so its items are
                // not spread here.
                list.AddRange((ICollection)member);
            }
            
            return list;
        }

        class SourceCollection
        {
            public ICollection sources;
            public SourceCollection(ICollection sources)
            {
                this.sources = sources;
            }
        }

        public string Name(object member)
        {
            if (member == null)
                return "[null]";

            if (member is SourceCollection)
                return "_Sources";

            // Non-element members show "XX" as their name. The tick shows "?" when no viewer
            // supplies one, or when the raw tick is itself -1.
            string name = "XX";
            string type = member.GetType().Name;
            int hash = member.GetHashCode();
            long sourceTick = -1;

            if (member is ISchemeElement)
            {
                name = ((ISchemeElement)member).TreeElement.NameInTree;
            }

            string lastUpdateMarker = "";
            if (member is IChangeTickable)
            {
                IChangeTickKeeperViewer viewer = ((IChangeTickable)member).TickKeeper as IChangeTickKeeperViewer;
                if (viewer != null)
                {
                    sourceTick = viewer.ChangeTick_Raw;
                    lastUpdateMarker = viewer.LastUpdateMarker;
                }
            }

            // Hash 123, name Pump1, type Signal, tick 42 and marker m give
            // "[123]Pump1-Signal-42-m".
            return String.Format("[{0}]{1}-{2}-{3}-{4}", hash, name, type, sourceTick==-1?"?":sourceTick.ToString(), lastUpdateMarker);
        }

        #endregion
    }
}
