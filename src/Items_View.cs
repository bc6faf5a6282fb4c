/*
 * Right-hand page that lists OPC item ids for the object selected in the scheme tree. The host
 * assigns SelectedObject; the nested client reads it back through the view and supplies the server
 * ProgID from the shared AppContext together with the ids to read. A group yields the ids of its
 * items, and a plain item yields its own full name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using MasterOpc.Client;
using MasterOpc.Configurator;
using PrilaNo.Diagnostics;
using MasterOpc.Engine;

namespace MasterOpc_Gui
{
	public class Items_View : OpcClientView, IRightPage
	{
		private AppContext context;

		public Items_View( AppContext context )
		{
			this.context = context;
			OpcClient = new Items_OpcClient(this);
		}

		#region class Items_OpcClient
		public class Items_OpcClient: ActiveOpcClient
		{
			public override string OpcServerProgid
			{
				get { return view.context.OpcServerProgid; }
			}

			/// <summary>
			/// Returns null when nothing is selected, and an empty list when the selection is
			/// neither a group nor a plain item. Example: a group with no items adds nothing, then
			/// the item check skips it because IsDaGroup is true, so the list stays empty.
			/// </summary>
			public override ICollection ItemIds
			{
				get
				{
					if ( null == view.SelectedElement )
					{
						return null;
					}

					ArrayList list = new ArrayList();

					// Exceptions are traced and swallowed, so a failing element gives fewer ids
					// instead of an exception.
					try
					{
						if ( view.SelectedElement.Data.IsDaGroup )
						{
							list.AddRange( GetItemIds( view.SelectedElement.GetFullName() ));
						}
					}
					catch(Exception e)
					{
						TraceHlp.WriteArgs(e);
					}

					// Only a fallback: it runs only when the group path added nothing.
					if ( 0 == list.Count )
					{
						try
						{
							if ( (view.SelectedElement.Data.IsDaItem) &&
								(!view.SelectedElement.Data.IsDaGroup))
							{
								list.Add(view.SelectedElement.GetFullName() );
							}
						}
						catch(Exception ei)
						{
							TraceHlp.WriteException(ei);
						}
					}
					return list;
				}
			}

			#region Constructor
			public Items_OpcClient(Items_View view)
			{
				this.view = view;
			}
			#endregion

			#region private members
			private Items_View view;
			#endregion

		}//EndOf_Items_OpcClient
		#endregion
		
		#region Accessors
		/// <summary>
		/// Null when the selection is not a scheme element, which ItemIds treats the same as no
		/// selection.
		/// </summary>
		private ISchemeElement SelectedElement
		{
			get{ return SelectedObject as ISchemeElement; }
		}
		#endregion


		#region IRightPage Members
		public object SelectedObject
		{
			get{ return _SelectedObject; }
		    set{ _SelectedObject = value; }
		}

		public Guid Id
		{
			get{ return RightPages.Items_Page; }
		}

		public string HelpTopicPath
		{
			// This page has no help topic.
			get{ return null; }
		}
		
        public string PageName
        {
            get { return "Переменные"; }
        }
		#endregion

		#region Private Data Members
		private object _SelectedObject;
		#endregion

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The property is cleared before the client is disposed, so the view no longer holds a
			// disposed client.
			IDisposable idispose = OpcClient;
			if (idispose != null)
			{
				OpcClient = null;
				idispose.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion Dispose

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Items_View
			// 
			this.Name = "Items_View";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
