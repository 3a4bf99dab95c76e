/*
 * Exception for the toolbar definition. TToolBar.GetItemInfo throws it with
 * EXC_BAR_INVALID_COMMAND_INDEX for any position other than 0. The four constructors forward to
 * EISKNError unchanged.
 */
using System;

namespace RALRARIX.ISKNView
{
	/// <summary>
	/// Chyby v nástrojové liště
	/// </summary>
	public class EToolBar : RALRARIX.ISKNLib.EISKNError 
	{
		public const string EXC_BAR_INVALID_COMMAND_INDEX = "Neplatný index příkazu nástrojové lišty."; 

		public EToolBar(System.String Message) : base(Message) {}
		public EToolBar(System.String Message, System.Exception InnerException) : base(Message, InnerException){}
		public EToolBar(System.String Message, System.String AMoreDescription) : base(Message, AMoreDescription){}
		public EToolBar(System.String Message, System.String AMoreDescription, System.Exception InnerException) : base(Message, AMoreDescription, InnerException){}
		
	}

}
