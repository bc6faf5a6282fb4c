/*
 * Exception raised when the user cancels an action, carrying a Russian message.
 */
using System;

namespace MasterOpc_Gui
{
	/// <summary>
	/// Отменено пользователем
	/// </summary>
	public class DialogCancelException : Exception
	{
		public DialogCancelException()
            : base("Действие отменено")
		{}

		/// <summary>
		/// The caller's text comes first, then a space, then the cancellation phrase.
		/// </summary>
		public DialogCancelException(string message)
            : base(message + " действие отменено")
		{}
	}
}
