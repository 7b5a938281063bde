using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit;

namespace MsgPack.Compiler
{
	#region -- VariableType --

	/// <summary>
	///		Represents variable type.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		///		Local variable.
		/// </summary>
		Local,
		
		/// <summary>
		///		An argument of target function.
		/// </summary>
		Arg
	}

	#endregion -- VariableType --
}
