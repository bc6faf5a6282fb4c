/*
 * Decides which right-hand page types to show for a selected object. GetInfoForObject always
 * builds a CommonElementInfo, whose list of pages depends only on the core's configuration; the
 * base class offers no pages.
 */
using System;
using MasterOpc.Engine;
using MasterOpc.Configurator;

namespace MasterOpc_Gui
{
	public class RightPageInfo
	{
		public IDesignCore Core;
	}

	public class SelectedElementInfo
	{
		public virtual Type[] RightPages
		{
			get{ return new Type[0] ; }
		}

		/// <summary>
		/// e must have Core set, because RightPages reads the configuration through it on every
		/// call.
		/// </summary>
		public static SelectedElementInfo GetInfoForObject( Object obj, RightPageInfo e )
		{
			return new CommonElementInfo( obj, e  );
		}
	}

	public class CommonElementInfo:SelectedElementInfo
	{
		public CommonElementInfo(Object obj, RightPageInfo rightPageInfo)
		{
			this.rightPageInfo = rightPageInfo;
		}

		public override Type[] RightPages
		{
			get 
			{
                System.Collections.ArrayList list = new System.Collections.ArrayList();

                // Items_View is offered only when the configuration shows item values; otherwise
                // the array is empty. A new array is built on each read.
                if (rightPageInfo.Core.Config.IsShowItemValues)
                {
                    list.Add(typeof(Items_View));
                }

				return (Type[])list.ToArray( typeof(Type) );
			}
		}

		private RightPageInfo rightPageInfo;
	}
}
